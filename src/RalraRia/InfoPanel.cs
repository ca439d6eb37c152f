/*
 * Shows the score for both sides as a face tile and a one- or two-digit disc count, with the
 * active player's row blinking. Each paint is drawn into an offscreen bitmap over the matching
 * part of the parent's background image, then copied to the screen in one call. A 750 ms timer
 * flips showActive on each tick, and the active row is drawn only while it is true. UpdateScore
 * restarts that cycle after each move and leaves the timer off once the game is over.
 * WhitePlayerFirst decides which row is drawn on top.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using RalraRia.Engine;
using Talvario.Utils;

namespace RalraRia 
{
	/// <summary>
	/// Summary description for InfoPanel.
	/// </summary>
	public class InfoPanel : Control
	{
		/// <summary>
		/// Tile strips: digits holds 10 tiles for 0 to 9, and each face strip holds 3 tiles chosen
		/// by whether that side leads, ties or trails.
		/// </summary>
		TileImage digits;
		TileImage redFace;
		TileImage blueFace;
		Image backImage;

		/// <summary>
		/// Offscreen surface the size of the panel; every OnPaint draws here first, then copies it
		/// out whole.
		/// </summary>
		Image		buffer;
		Graphics	bufferG;

		Timer timer;
		/// <summary>
		/// Blink phase: when false, the active player's row is left out for that frame.
		/// </summary>
		bool showActive;

		static readonly int OFFSET = 2;

		Engine.RevGameType game;
		public InfoPanel(MainForm mainForm, Image backImage, Engine.RevGameType game, Rectangle rect)
		{
			this.game = game;
			this.backImage = backImage;
			buffer		= new Bitmap(rect.Width, rect.Height);
			bufferG		= Graphics.FromImage(buffer);
			digits = new TileImage(MainForm.getImageFromRes("Digits"), 10);
			redFace = new TileImage(MainForm.getImageFromRes("RedFace"), 3);
			blueFace = new TileImage(MainForm.getImageFromRes("BlueFace"), 3);
			Bounds = rect;
			Parent = mainForm;

			timer = new Timer();
			timer.Interval = 750;
			timer.Tick += new EventHandler(timerTick);
			timer.Enabled = false;
		}

		/// <summary>
		/// Stops the timer before releasing the buffer so no further tick can paint into a disposed
		/// Graphics.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			timer.Enabled = false;
			timer.Dispose();
			bufferG.Dispose();
			buffer.Dispose();
			base.Dispose(disposing);
		}

		private void timerTick(object sender, EventArgs e)
		{
			showActive = !showActive;
			Repaint();
		}

		/// <summary>
		/// Stops the timer and forces the active row visible, so a new score is never hidden
		/// mid-blink. Blinking resumes only if the game is still running.
		/// </summary>
		public void UpdateScore()
		{
			timer.Enabled = false;
			showActive = true;
			Refresh();
			if (!game.getGameOver())
			{
				timer.Enabled = true;
			}
		}

		/// <summary>
		/// Paints straight onto the control without waiting for a WM_PAINT. It does nothing once
		/// the timer is off, for example after game over.
		/// </summary>
		public void Repaint()
		{
			if (!timer.Enabled)
			{
				return;
			}
			Graphics g = CreateGraphics();
			PaintEventArgs e = new PaintEventArgs(g, ClientRectangle);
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


		/// <summary>
		/// Left empty so the background is not erased before OnPaint, which covers the whole area
		/// with the buffer and so avoids flicker.
		/// </summary>
		protected override void OnPaintBackground(PaintEventArgs e)
		{
		}

		private void drawRedFace(Graphics g, int y)
		{
			int bCount = game.getBoard().getBlackCount();
			int wCount = game.getBoard().getWhiteCount();
			// Face index 0 when black leads, 1 on a tie, 2 when white leads; for example 40 to 24
			// gives 0.
			int n = (bCount > wCount) ? 0 : ((bCount == wCount) ? 1 : 2);
			int x = 0;
			redFace.Draw(g, new Rectangle(x,y,redFace.getWidth(), redFace.getHeight()), n);
			x += redFace.getWidth() + 2 * OFFSET;
			y += 2;
			// The tens digit is drawn only when nonzero, so 7 shows as "7" and 23 as "2" then "3".
			n = bCount/10;
			int n1 = bCount %10;
			if (n > 0)
			{
				digits.Draw(g, new Rectangle(x,y,digits.getWidth(), digits.getHeight()), n);
				x += digits.getWidth();
			}
			digits.Draw(g, new Rectangle(x,y,digits.getWidth(), digits.getHeight()), n1);
		}
		private void drawBlueFace(Graphics g, int y)
		{
			int bCount = game.getBoard().getBlackCount();
			int wCount = game.getBoard().getWhiteCount();
			int n = (bCount < wCount) ? 0 : ((bCount == wCount) ? 1 : 2);
			int x = 0;
			blueFace.Draw(g, new Rectangle(x,y,blueFace.getWidth(), blueFace.getHeight()), n);
			x += blueFace.getWidth() + 2 * OFFSET;
			y += 2;
			n = wCount/10;
			int n1 = wCount %10;
			if (n > 0)
			{
				digits.Draw(g, new Rectangle(x,y,digits.getWidth(), digits.getHeight()), n);
				x += digits.getWidth();
			}
			digits.Draw(g, new Rectangle(x,y,digits.getWidth(), digits.getHeight()), n1);
		}
	
		protected override void OnPaint(PaintEventArgs e)
		{
			Graphics g = bufferG;
			// Copies the region of backImage under this panel's Bounds, so the panel blends with
			// the parent.
			g.DrawImage(backImage, 0 ,0, Bounds, GraphicsUnit.Pixel);
			int y = 0;
			bool whiteFirst = game.WhitePlayerFirst;
			bool redPlayerActive = game.GetActivePlayerColor() == Board.BLACK;
			bool bluePlayerActive = !redPlayerActive;
			if (!whiteFirst)
			{
				if (!redPlayerActive || showActive)
				{
					drawRedFace(g, y);
				}
				y += redFace.getHeight();
			}
			else
			{
				if (!bluePlayerActive || showActive)
				{
					drawBlueFace(g, y);
				}
				y += blueFace.getHeight();
			}
			y += 2 * OFFSET;
			if (!whiteFirst)
			{
				if (!bluePlayerActive || showActive)
				{
					drawBlueFace(g, y);
				}
			}
			else
			{
				if (!redPlayerActive || showActive)
				{
					drawRedFace(g,y);
				}
			}
			// The buffer is copied to the screen in one call, so the screen is updated in a single
			// step.
			e.Graphics.DrawImage(buffer, 0,0);

		}
	}
}
