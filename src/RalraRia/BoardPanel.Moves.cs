using System;
using System.Drawing;
using System.Windows.Forms;
using RalraRia.Engine;
using Talvario.Utils;

namespace RalraRia
{
	/// <summary>
	/// BoardPanel's construction and the moves it plays.
	/// </summary>
	public partial class BoardPanel
	{
		/// <summary>
		/// Frames drawn for one flip, and the pause after each in milliseconds.
		/// </summary>
		private const int FLIP_FRAMES = 5, FLIP_DELAY = 40;

		public BoardPanel(MainForm mainForm, Image backImage, Rectangle rect)
		{
			this.mainForm = mainForm;
			this.backImage = backImage;
			Bounds = rect;
			Parent = mainForm;
			buffer = new Bitmap(rect.Width, rect.Height);
			bufferG = Graphics.FromImage(buffer);

			stones = loadTileImage("Stones", 9);
			stonesRotate = loadTileImage("StonesRotate", 5);
			stonesFade = loadTileImage("StonesFade", 5);
			lastStones = loadTileImage("LastStones", 2);
			selection = loadTileImage("Selection", 1);
			possiblePoint = loadTileImage("PossiblePoint", 2);
			gameOverImage = loadTileImage("GameOver", 1);
			highScoreImage = loadTileImage("HighScore", 1);

			newGameSound = loadSound("newGame");
			selMoveSound = loadSound("selMove");
			flip1Sound = loadSound("flip1");
			flip2Sound = loadSound("flip2");
			gameOverSound = loadSound("gameOver");
			highScoreSound = loadSound("highScore");

			rnd = new Random();
			playGameTimer = new Timer();
			playGameTimer.Interval = 500;
			playGameTimer.Tick += new EventHandler(playGame);
			playGameTimer.Enabled = false;
		}

		/// <summary>
		/// Plays currentBox when a human is to move and it is a legal move.
		/// </summary>
		protected void MakeHumanMove()
		{
			if(game.ActivePlayer().Kind()!=RevPlayerKind.Human || !game.IsPossibleMove(currentBox.X, currentBox.Y))
				return;
			selMoveSound.Play();
			PlayMove(currentBox);
		}

		/// <summary>
		/// Plays the computer's move when the computer is to move.
		/// </summary>
		protected void MakeAIMove()
		{
			if(game.ActivePlayer().Kind()==RevPlayerKind.Human)
				return;
			PlayMove(game.GetAIMove());
		}

		/// <summary>
		/// Asks for the arrow keys, which a desktop form would otherwise take to move the focus.
		/// </summary>
		protected override bool IsInputKey(Keys keyData)
		{
			if(keyData==Keys.Left || keyData==Keys.Right || keyData==Keys.Up || keyData==Keys.Down)
				return true;
			return base.IsInputKey(keyData);
		}

		private void PlayMove(Point move)
		{
			int color = game.GetActivePlayerColor();
			sbyte[] flipped = game.MakeMove(move.X, move.Y);
			if(AppSettings.AnimatePawns)
				RotateStones(flipped, FLIP_FRAMES);
			((rnd.Next(2)==0)?flip1Sound:flip2Sound).Play();
			lastPlayed = move;
			lastPlayedPlayer = color;
			mainForm.UpdateScore();
			Repaint();
		}

		/// <summary>
		/// Draws count frames of the flip strip that AppSettings.AnimType picks on the cells in
		/// list, each given as (x+1)*10+(y+1). The strips run from the black stone to the white
		/// one, so a stone that turned black plays its strip backwards.
		/// </summary>
		private void RotateStones(sbyte[] list, int count)
		{
			TileImage strip = (AppSettings.AnimType==1)?stonesFade:stonesRotate;
			Graphics g = CreateGraphics();
			for(int i=0; i<count; i++)
			{
				int frame = i*(strip.getCount()-1)/Math.Max(count-1, 1);
				foreach(sbyte cell in list)
				{
					int x = cell/10-1, y = cell%10-1;
					Rectangle rect = new Rectangle(BOX_WIDTH*x+3, BOX_HEIGHT*y+3, strip.getWidth(), strip.getHeight());
					g.DrawImage(backImage, rect.X, rect.Y, new Rectangle(Left+rect.X, Top+rect.Y, rect.Width, rect.Height), GraphicsUnit.Pixel);
					strip.Draw(g, rect, (game.FieldColor(x, y)==Board.WHITE)?frame:strip.getCount()-1-frame);
				}
				System.Threading.Thread.Sleep(FLIP_DELAY);
			}
			g.Dispose();
		}
	}
}
