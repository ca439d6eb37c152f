using System.Collections;
using System.Drawing;

namespace RalraRia.Engine
{
	/// <summary>
	/// The one running game, shared by BoardPanel and InfoPanel: the board, both players, the
	/// side to move and the positions to undo to.
	/// </summary>
	public class RevGameType
	{
		private static RevGameType instance = null;

		private Board board = new Board();
		private RevPlayer white = null, black = null;
		private int activeColor = Board.WHITE;
		private bool whiteFirst = true;
		private bool gameOver = false;
		// Each entry is the board and the side to move before a move was made.
		private ArrayList history = new ArrayList();

		private RevGameType(){}

		public static RevGameType getInstance()
		{
			if(instance==null)
				instance = new RevGameType();
			return instance;
		}

		public bool WhitePlayerFirst
		{
			get{return whiteFirst;}
		}

		public void NewGame(RevPlayerKind white, RevPlayerKind black, int whiteLevel, int blackLevel, bool whiteFirst)
		{
			board = new Board();
			this.white = new RevPlayer(white, whiteLevel);
			this.black = new RevPlayer(black, blackLevel);
			this.whiteFirst = whiteFirst;
			activeColor = whiteFirst?Board.WHITE:Board.BLACK;
			gameOver = false;
			history.Clear();
		}

		public int FieldColor(int x, int y)
		{
			return board.FieldColor(x, y);
		}

		public Board getBoard()
		{
			return board;
		}

		public int GetActivePlayerColor()
		{
			return activeColor;
		}

		private RevPlayer Player(int color)
		{
			return (color==Board.WHITE)?white:black;
		}

		public RevPlayer ActivePlayer()
		{
			return Player(activeColor);
		}

		public bool IsPossibleMove(int x, int y)
		{
			return x>=0 && y>=0 && x<8 && y<8 && board.isValidMove(board.ColRowToMove(x, y), activeColor);
		}

		public bool getGameOver()
		{
			return gameOver;
		}

		/// <summary>
		/// Plays (x, y) for the side to move and hands the turn over: a side with no move passes,
		/// and the game is over when neither can move. Returns the flipped cells as (x+1)*10+(y+1),
		/// or null when the move is not legal.
		/// </summary>
		public sbyte[] MakeMove(int x, int y)
		{
			if(gameOver || !IsPossibleMove(x, y))
				return null;
			Board before = board;
			history.Add(new object[]{before, activeColor});
			board = new Board(before);
			board.makeMove(board.ColRowToMove(x, y), activeColor);

			ArrayList flipped = new ArrayList();
			for(int i=0; i<8; i++)
			{
				for(int j=0; j<8; j++)
				{
					if(before.FieldColor(i, j)!=Board.EMPTY && before.FieldColor(i, j)!=board.FieldColor(i, j))
						flipped.Add((sbyte)((i+1)*10+(j+1)));
				}
			}

			if(board.hasValidMove(board.Enemy(activeColor)))
				activeColor = board.Enemy(activeColor);
			else if(!board.hasValidMove(activeColor))
				gameOver = true;
			return (sbyte[])flipped.ToArray(typeof(sbyte));
		}

		/// <summary>
		/// The move the side to move's computer player picks.
		/// </summary>
		public Point GetAIMove()
		{
			int move = ActivePlayer().GetMove(board, activeColor);
			return new Point(move%8, move/8);
		}

		/// <summary>
		/// Goes back to the last position in which a human was to move; nothing when there is
		/// none.
		/// </summary>
		public void Undo()
		{
			for(int i=history.Count-1; i>=0; i--)
			{
				object[] entry = (object[])history[i];
				if(Player((int)entry[1]).Kind()==RevPlayerKind.Human)
				{
					board = (Board)entry[0];
					activeColor = (int)entry[1];
					history.RemoveRange(i, history.Count-i);
					gameOver = false;
					return;
				}
			}
		}

		/// <summary>
		/// For a human against the computer, the human's stones and the computer's level; null
		/// for any other game.
		/// </summary>
		public HighScores.HighScore getHighScore()
		{
			if(white.Kind()==black.Kind())
				return null;
			int human = (white.Kind()==RevPlayerKind.Human)?Board.WHITE:Board.BLACK;
			return new HighScores.HighScore((byte)board.getCount(human), (byte)Player(board.Enemy(human)).Level);
		}
	}
}
