/*
 * Draws an 8x8 board of stones into an off-screen bitmap, copies it to the control, and turns
 * mouse and arrow-key input into a selected square that ClickBox plays for the human side. A timer
 * calls playGame so the computer side can move. Both paths end in checkGameOver, which blinks a
 * message and may ask for a name and store a qualifying high score. The shared game object from
 * RevGameType.getInstance() holds the board state, while currentBox, lastPlayed and the buffer
 * persist across paints. buffer, bufferG, backImage and the tile images must be assigned before
 * the first paint.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Collections;
using System.Windows.Forms;
using RalraRia.Engine;
using Talvario.Utils;

namespace RalraRia
{
	public partial class BoardPanel : Control
	{
		/// <summary>
		/// Pixel size of one square. Board coordinates are pixel offsets divided by these, so x =
		/// 100 gives column 100/28 = 3.
		/// </summary>
		private int BOX_WIDTH = MainForm.WINCE ? 28 : 28;
		private int BOX_HEIGHT = MainForm.WINCE ? 28 : 28;
		private int BOX_COUNT = 8;
		
		/// <summary>
		/// pressed is true between mouse down and mouse up. upon tells whether the pointer is still
		/// inside the control while dragging.
		/// </summary>
		private bool pressed = false, upon = false;

		MainForm mainForm = null;
		
		private RevGameType game = RevGameType.getInstance();

		private TileImage stonesRotate=null, stonesFade=null, stones=null, lastStones=null, selection=null, possiblePoint=null;

		/// <summary>
		/// Column and row of the highlighted square, kept within 0..7 by setCurrentBox and
		/// OnKeyDown.
		/// </summary>
		private Point currentBox = new Point(0, 0);
		private Bitmap buffer = null;
		private Graphics bufferG = null;

		private Image backImage = null;
		private TileImage gameOverImage=null, highScoreImage=null;

		private Sound newGameSound=null, selMoveSound=null, flip1Sound=null, flip2Sound=null, gameOverSound=null, highScoreSound=null;

		private Timer playGameTimer;
		Random rnd;
		/// <summary>
		/// Square and colour that OnPaint draws with the lastStones tile instead of the normal
		/// stone.
		/// </summary>
		Point lastPlayed = new Point(0, 0);
		int lastPlayedPlayer = Board.BLACK;
		
		public RevGameType GetGame{ get{return game;} }

		private Sound loadSound(string name)
		{
			// Sounds are embedded resources named Resources.Sound.<name>.wav.
			return new Sound(MainForm.getStreamFromRes("Resources.Sound."+name+".wav"));
		}

		private TileImage loadTileImage(string name, int count)
		{
			return new TileImage(MainForm.getImageFromRes(name), count);
		}
		
		protected override void Dispose(bool disposing)
		{
			bufferG.Dispose();
			buffer.Dispose();

			base.Dispose( disposing );
		}

		public void NewGame()
		{
			// A setting of 0 means a human player. Any other value selects the AlphaBeta player
			// and is passed on as its level. The black side is read from the RedPlayer setting.
			RevPlayerKind white = (AppSettings.WhitePlayer==0)?RevPlayerKind.Human:RevPlayerKind.AlphaBeta;
			int whiteLevel = AppSettings.WhitePlayer;

			RevPlayerKind black = (AppSettings.RedPlayer==0)?RevPlayerKind.Human:RevPlayerKind.AlphaBeta;
			int blackLevel = AppSettings.RedPlayer;
			
			game.NewGame(white, black, whiteLevel, blackLevel, true);
			mainForm.UpdateScore();
			Invalidate();
			newGameSound.Play();

			// The timer drives computer moves through playGame, so it is switched on only after
			// the new game is set up.
			playGameTimer.Enabled = true;
		}

		private bool setCurrentBox(int x, int y)
		{
			// Point is a struct, so this keeps a copy of the old square to compare against.
			Point point = currentBox;
			currentBox.X = x/BOX_WIDTH;
			currentBox.Y = y/BOX_HEIGHT;

			// Only the upper bound is clamped: x = 230 gives 230/28 = 8, which becomes 7.
			if(currentBox.X>7)
				currentBox.X = 7;
			if(currentBox.Y>7)
				currentBox.Y = 7;

			return currentBox!=point;
		}
		
		protected override void OnMouseDown(MouseEventArgs e)
		{
			Focus();

			pressed = true;
			upon = true;
			
			// Capturing the mouse keeps move and up events arriving after the pointer leaves the
			// control. OnPaint also reads Capture to decide whether to preview the move.
			Capture = true;

			setCurrentBox(e.X, e.Y);
			Repaint();

			base.OnMouseDown(e);
		}
		
		protected override void OnMouseUp(MouseEventArgs e)
		{
			pressed = false;
			upon = false;

			Capture = false;

			setCurrentBox(e.X, e.Y);
			// The square under the release point is the one played, so dragging to another square
			// before letting go changes the move.
			ClickBox();
			
			base.OnMouseUp(e);
		}

		protected override void OnMouseMove(MouseEventArgs e)
		{
			if(pressed&&Capture)
			{
				// Repaints only while the pointer is inside the control and has reached a new
				// square, so it does not redraw on every mouse move.
				upon = (this.ClientRectangle.Contains(e.X, e.Y));
				if(upon && setCurrentBox(e.X, e.Y))
				{
					Repaint();
				}
			}
			
			base.OnMouseMove(e);
		}

		int isOutOfBoard(int x, int y, ArrayList points)
		{
			if(x<0||y<0||x>=BOX_COUNT||y>=BOX_COUNT)
				return 1;
				
			if(game.IsPossibleMove(x, y))
				points.Add(new Point(x, y));

			return 0;
		}

		void playGame(object sender, EventArgs e)
		{
			if(game.getGameOver())
				return;

			if(!mainForm.Visible)
				return;
			
			// The timer is off while the AI moves, so a tick cannot start a second move. It is
			// switched back on even when the game has just ended, and later ticks return at the
			// game-over check.
			playGameTimer.Enabled = false;
			MakeAIMove();
			checkGameOver();
			playGameTimer.Enabled = true;
		}
		
		protected void ClickBox()
		{
			if(game.getGameOver())
				return;

			// Once a game has ended no move is played. Otherwise the human move is made and the
			// end of the game is checked at once.
			MakeHumanMove();
			checkGameOver();
		}

		protected void checkGameOver()
		{
			if(game.getGameOver())
			{
				// Without registration, the game-over message is blinked and the About dialog is
				// shown, and no high score is recorded.
				if(!AppSettings.Registered)
				{
					gameOverSound.Play();
					PaintGameOver();
					MainForm.mainForm.About_Click(null, EventArgs.Empty);
					return;
				}

				HighScores.HighScore newHigh = game.getHighScore();
				if(HighScores.getHighScores().canAdd(newHigh))
				{
					highScoreSound.Play();
					PaintHighScore();
					// LockTransition is raised while the name dialog is open and lowered again
					// after it returns.
					MainForm.mainForm.LockTransition++;
					newHigh.Name = InputForm.InputName();
					MainForm.mainForm.LockTransition--;

					// A null name means the dialog returned no name, and the score is dropped.
					if(newHigh.Name!=null)
					{
						int index = HighScores.getHighScores().Add(newHigh);
						if(index>=0)
						{
							// The stored index lets HighScoresForm select the new row when it
							// opens.
							MainForm.mainForm.LastHighScoreIndex = index;
							MainForm.mainForm.High_Scores_Click(null, EventArgs.Empty);
						}
					}
				}
				else
				{
					gameOverSound.Play();
					PaintGameOver();
				}
			}
		}
		
		protected override void OnKeyDown(KeyEventArgs e)
		{
			bool handled = true;
			switch(e.KeyData)
			{
				case Keys.Right:
					currentBox.X += 1;
					break;
				case Keys.Left:
					currentBox.X -= 1;
					break;
				case Keys.Up:
					currentBox.Y -= 1;
					break;
				case Keys.Down:
					currentBox.Y += 1;
					break;
				case Keys.Return:
					ClickBox();
					break;
				default:
					handled = false;
					break;
			}
			if(handled)
			{
				// Masking with 7 wraps around the board: moving left from column 0 gives -1 & 7 =
				// 7, and moving right from 7 gives 8 & 7 = 0.
				currentBox.X &= 7;
				currentBox.Y &= 7;
				Invalidate();
			}
			
			base.OnKeyDown(e);
		}

		public void Repaint()
		{
			// Paints at once on a new Graphics instead of waiting for the message loop as
			// Invalidate does.
			Graphics g = CreateGraphics();
			PaintEventArgs e = new PaintEventArgs(g, this.ClientRectangle);
			OnPaint(e);
			g.Dispose();
		}

		public void PaintBackgroundCustom(PaintEventArgs e)
		{
			OnPaintBackground(e);
		}

		public void PaintCustom(PaintEventArgs e)
		{
			OnPaint(e);
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			Board tempBoard = null;
			int enemyColor = 0;

			bool showOpponentMoves = AppSettings.ShowOpponentMoves;
			bool showAvailableMoves = AppSettings.ShowAvailableMoves;

			// While the mouse is held on a legal square and the preview setting is on, the move is
			// tried on a copy of the board. This marks the opponent's replies without touching the
			// real game.
			if(showOpponentMoves && Capture && game.IsPossibleMove(currentBox.X, currentBox.Y) && !game.getGameOver())
			{
				tempBoard = new Board(game.getBoard());
				tempBoard.makeMove(tempBoard.ColRowToMove(currentBox.X, currentBox.Y), game.GetActivePlayerColor());
				enemyColor = tempBoard.Enemy(game.GetActivePlayerColor());
			}
			
			ClearBuffer();
			Graphics graph = bufferG;

			ImageAttributes imgAttr = new ImageAttributes();
			imgAttr.SetColorKey(Color.Magenta, Color.Magenta);

			for(int x=0; x<BOX_COUNT; x++)
			{
				for(int y=0; y<BOX_COUNT; y++)
				{
					int piece = game.FieldColor(x, y);
					if(piece == Board.EMPTY)
					{
						// Preview replies use the opposite marker tile to the one used for the
						// active player's own moves below.
						if(tempBoard!=null && tempBoard.isValidMove(tempBoard.ColRowToMove(x, y), enemyColor))
						{
							int width = possiblePoint.getWidth();
							int height = possiblePoint.getHeight();
							Rectangle markerRect = new Rectangle(BOX_WIDTH*x, BOX_HEIGHT*y, width, height);
							// Centres the marker in the square, plus one pixel: a 10-pixel marker
							// gets an offset of (28-10)/2+1 = 10.
							markerRect.Offset((BOX_WIDTH-width)/2+1, (BOX_HEIGHT-height)/2+1);
							int index = (game.GetActivePlayerColor()==Board.BLACK)?1:0;
							possiblePoint.Draw(graph, markerRect, index);
						}
						else if(showAvailableMoves && game.IsPossibleMove(x, y) && !game.getGameOver())
						{
							int width = possiblePoint.getWidth();
							int height = possiblePoint.getHeight();
							Rectangle markerRect = new Rectangle(BOX_WIDTH*x, BOX_HEIGHT*y, width, height);
							markerRect.Offset((BOX_WIDTH-width)/2+1, (BOX_HEIGHT-height)/2+1);
							int index = (game.GetActivePlayerColor()==Board.BLACK)?0:1;
							possiblePoint.Draw(graph, markerRect, index);
						}
					}
					else
					{
						int index;
						// Black uses tile 0 and white the middle tile. With 9 tiles that is
						// (9-1)/2 = 4.
						index = (piece==Board.WHITE)?(stones.getCount()-1)/2:0;

						if(!lastPlayed.Equals(new Point(x, y)))
						{
							Rectangle stoneRect = new Rectangle(BOX_WIDTH*x+3, BOX_HEIGHT*y+3, stones.getWidth(), stones.getHeight());
							stones.Draw(graph, stoneRect, index);
						}
						else
						{
							Rectangle lastStoneRect = new Rectangle(BOX_WIDTH*x+2, BOX_HEIGHT*y+2, lastStones.getWidth(), lastStones.getHeight());
							int id = (lastPlayedPlayer==Board.WHITE)?1:0;
							lastStones.Draw(graph, lastStoneRect, id);
						}
					}
				}
			}

			// The selection frame appears only when a human is to move and the game is still
			// running.
			if(game.ActivePlayer() != null && game.ActivePlayer().Kind() == RevPlayerKind.Human && !game.getGameOver())
			{
				Rectangle rect = new Rectangle(BOX_WIDTH*currentBox.X+2, BOX_HEIGHT*currentBox.Y+2, selection.getWidth(), selection.getHeight());
				selection.Draw(graph, rect, 0);
			}

			// Everything above was drawn to the off-screen buffer, and copying it in one call
			// shows the whole frame at once.
			e.Graphics.DrawImage(buffer, 0, 0);
			imgAttr.Dispose();
		}

		private void ClearBuffer()
		{
			// Copies the part of backImage matching this.Bounds into the buffer, which erases the
			// previous frame.
			bufferG.DrawImage(backImage, 0, 0, this.Bounds, GraphicsUnit.Pixel);
		}

		private void PaintMessageWithBlink(TileImage msgImage)
		{
			// The message frame is built on a separate bitmap so that buffer still holds the board
			// to alternate with.
			Image pic = new Bitmap(this.Width, this.Height);
			Graphics gg = Graphics.FromImage(pic);

			gg.DrawImage(backImage, 0, 0, this.Bounds, GraphicsUnit.Pixel);
			// Centres the image: on a 224-pixel-wide control, a 160-pixel image starts at
			// (224-160)/2 = 32.
			int x = (this.Width-msgImage.getWidth())/2;
			int y = (this.Height-msgImage.getHeight())/2;
			Rectangle rect = new Rectangle(x, y, msgImage.getWidth(), msgImage.getHeight());
			msgImage.Draw(gg, rect, 0);
			
			gg.Dispose();
			Graphics g = CreateGraphics();
			// Three cycles of 500 ms message and 250 ms board block the UI thread for 2.25
			// seconds.
			for(int i=0; i<3; i++)
			{
				g.DrawImage(pic, 0, 0);
				System.Threading.Thread.Sleep(500);
				g.DrawImage(buffer, 0, 0);
				System.Threading.Thread.Sleep(250);
			}
			g.Dispose();
			pic.Dispose();
		}

		public void PaintHighScore()
		{
			PaintMessageWithBlink(highScoreImage);
		}

		public void PaintGameOver()
		{
			PaintMessageWithBlink(gameOverImage);
		}

		public void Undo()
		{
			game.Undo();
			Repaint();
		}

		/// <summary>
		/// Left empty because OnPaint covers the whole control from backImage, so the base
		/// background fill is not needed.
		/// </summary>
		protected override void OnPaintBackground(PaintEventArgs e)
		{
		}

		private void AnimRotateCurrent(int count)
		{
			sbyte[] tmp = new sbyte[64];
			int n = 0;
			for(int x=0; x<BOX_COUNT; x++)
			{
				for(int y=0; y<BOX_COUNT; y++)
				{
					int piece = game.FieldColor(x, y);
					if(piece != Board.EMPTY)
						tmp[n++] = (sbyte)((x+1)*10+(y+1));
				}
			}
			// Trims the 64-slot scratch array to the n occupied squares.
			sbyte[] list = new sbyte[n];
			Array.Copy(tmp, 0, list, 0, n);
			RotateStones(list, count);
		}
	}
}
