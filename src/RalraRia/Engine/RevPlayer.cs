using System;

namespace RalraRia.Engine
{
	/// <summary>
	/// One side of the game. An AlphaBeta player searches Level moves ahead with alpha-beta
	/// pruning; a Human player is moved by the board.
	/// </summary>
	public class RevPlayer
	{
		/// <summary>
		/// A corner stone can never be flipped, so it counts this much more than another stone.
		/// </summary>
		private const int CORNER_WEIGHT = 20;
		private const int WIN = 10000;

		private RevPlayerKind kind;
		private int level;

		public RevPlayer(RevPlayerKind kind, int level)
		{
			this.kind = kind;
			this.level = level;
		}

		public RevPlayerKind Kind()
		{
			return kind;
		}

		public int Level
		{
			get{return level;}
		}

		/// <summary>
		/// The best move for color, or -1 when color has none.
		/// </summary>
		public int GetMove(Board board, int color)
		{
			int best = -1, alpha = -WIN*100;
			for(int move=0; move<64; move++)
			{
				if(!board.isValidMove(move, color))
					continue;
				Board next = new Board(board);
				next.makeMove(move, color);
				int value = -Search(next, board.Enemy(color), level-1, -WIN*100, -alpha);
				if(best<0 || value>alpha)
				{
					alpha = value;
					best = move;
				}
			}
			return best;
		}

		/// <summary>
		/// Negamax with alpha-beta pruning: the value of board for color, searched depth moves
		/// ahead. A side with no move passes; when neither can move the game is decided.
		/// </summary>
		private int Search(Board board, int color, int depth, int alpha, int beta)
		{
			if(depth<=0)
				return Evaluate(board, color);
			bool moved = false;
			for(int move=0; move<64 && alpha<beta; move++)
			{
				if(!board.isValidMove(move, color))
					continue;
				moved = true;
				Board next = new Board(board);
				next.makeMove(move, color);
				alpha = Math.Max(alpha, -Search(next, board.Enemy(color), depth-1, -beta, -alpha));
			}
			if(moved)
				return alpha;
			if(!board.hasValidMove(board.Enemy(color)))
				return WIN*Math.Sign(board.getCount(color)-board.getCount(board.Enemy(color)));
			return -Search(board, board.Enemy(color), depth-1, -beta, -alpha);
		}

		/// <summary>
		/// Stone difference for color, corners weighted.
		/// </summary>
		private static int Evaluate(Board board, int color)
		{
			int value = 0;
			for(int x=0; x<8; x++)
			{
				for(int y=0; y<8; y++)
				{
					int piece = board.FieldColor(x, y);
					if(piece==Board.EMPTY)
						continue;
					int weight = ((x==0 || x==7) && (y==0 || y==7))?1+CORNER_WEIGHT:1;
					value += (piece==color)?weight:-weight;
				}
			}
			return value;
		}
	}
}
