/*
 * Owner-drawn button that paints either one tile from a TileImage strip or, without one, a grey
 * box with centred text. Three consecutive tiles from TilePosition stand for normal, focused and
 * pressed. All drawing goes into an off-screen bitmap that is then copied to the screen in one
 * step. Mouse capture and the Return key drive the pressed state, and each change repaints at
 * once. A click plays the optional sound and waits ClickDelay milliseconds before raising Click.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Threading;

namespace Talvario.Utils
{
	/// <summary>
	/// Summary description for BitBtn.
	/// </summary>
	public class BitBtn : System.Windows.Forms.Control
	{
		private TileImage tileImage = null;
		/// <summary>
		/// Index of the first of the three state tiles used by this button.
		/// </summary>
		private int tilePosition = 0;

        private Image backgroundImage = null;
        /// <summary>
        /// Offset within BackgroundImage of the area copied behind the button.
        /// </summary>
        private Point backgroundLocation = Point.Empty;

        /// <summary>
        /// Milliseconds the UI thread sleeps before Click is raised; 0 or less skips the wait.
        /// </summary>
        private int clickDelay = 50;
        private Sound clickSound = null;

        /// <summary>
        /// The pressed look needs both flags: pressed means a button or key is held, upon means the
        /// pointer is inside the client area.
        /// </summary>
        private bool pressed = false;
        private bool upon = false;

        // used for double bufferring painting
        private Image buffer = null;

		/// <summary>
		/// Leaves no tile image, so painting falls back to the text look.
		/// </summary>
		public BitBtn()
		{
		}

        public BitBtn(Control parent, Point location, string text, Utils.TileImage tileImage) 
        : this(parent, location, text, tileImage, 0) {
        }
        /// <summary>
        /// tileImage must not be null here, because the control is sized to one tile of it.
        /// </summary>
        public BitBtn(Control parent, Point location, string text, Utils.TileImage tileImage, int tilePos) 
        {
            this.Parent = parent;
            this.Location = location;
            this.Text = text;

            this.tileImage = tileImage;
            this.tilePosition = tilePos;
            this.Size = new Size(tileImage.getWidth(), this.TileImage.getHeight());
        }


        #region Overrides

        /// <summary>
        /// OnPaint draws into buffer, so a buffer exists only once a resize has happened; the old
        /// bitmap is freed before being replaced.
        /// </summary>
        protected override void OnResize(System.EventArgs e) 
		{
            // (re)allocate buffer
            if (buffer != null) buffer.Dispose();
            buffer = new Bitmap(this.Width, this.Height);
			base.OnResize (e);
		}

        /// <summary>
        /// Lets outside code run this control's protected painting on a PaintEventArgs it supplies.
        /// </summary>
        public void PaintBackgroundCustom(PaintEventArgs e)
        {
            OnPaintBackground(e);
        }

        public void PaintCustom(PaintEventArgs e)
        {
            OnPaint(e);
        }
        #endregion


        #region Properties

        public Image BackgroundImage
        {
            get { return backgroundImage; }
            set { backgroundImage = value; }
        }

        public Point BackgroundLocation
        {
            get { return backgroundLocation; }
            set { backgroundLocation = value; }
        }

        public int ClickDelay
        {
            get { return clickDelay; }
            set { clickDelay = value; }
        }

        public Sound ClickSound
        {
            get { return clickSound; }
            set { clickSound = value; }
        }

        public TileImage TileImage 
        {
            get { return tileImage; }
            set 
            {
                tileImage = value;
                // Resizes the control to one tile; null clears the image but keeps the current
                // size.
                if (value != null) this.Size = new Size(value.getWidth(), value.getHeight());
            }
        }
        public int TilePosition
        {
            get { return tilePosition; }
            set { tilePosition = value; }
        }
        #endregion Properties
	

		#region Event handlers

		/// <summary>
		/// Capturing the mouse keeps MouseMove and MouseUp arriving even when the pointer leaves
		/// the button.
		/// </summary>
		protected override void OnMouseDown(MouseEventArgs e)
		{
			this.Capture = true;
			pressed = true;
			upon = true;
			Focus();
			Repaint();
			base.OnMouseDown (e);
		}

		protected override void OnMouseUp(MouseEventArgs e)
		{
			base.OnMouseUp (e);
			this.Capture = false;
			pressed = false;
			upon = false;
			Repaint();
		}

		/// <summary>
		/// While captured with a button held, this tracks whether the pointer is inside and
		/// repaints only when that changes. The local upon shadows the field until it is copied
		/// over.
		/// </summary>
		protected override void OnMouseMove(MouseEventArgs e)
		{
			if (this.Capture) 
			{
				pressed = (e.Button != MouseButtons.None);
				if (pressed) 
				{
					bool upon = ClientRectangle.Contains (e.X, e.Y);
					if (upon != this.upon) 
					{
						this.upon = upon;
						Repaint();
					}
				}
			}
			base.OnMouseMove (e);
		}

        /// <summary>
        /// Return shows the pressed look, just as a mouse press does.
        /// </summary>
        protected override void OnKeyDown(KeyEventArgs e)
        {
            if (e.KeyData == Keys.Return)
            {
                pressed = true;
                upon = true;
                Repaint();
            }
            base.OnKeyDown(e);
        }

        /// <summary>
        /// On releasing Return, the click (sound, delay, Click) runs before the state is reset, so
        /// the pressed tile stays visible during the delay.
        /// </summary>
        protected override void OnKeyUp(KeyEventArgs e)
        {
            if (e.KeyData == Keys.Return)
            {
                base.OnKeyUp(e);
                OnClick(e);
                pressed = false;
                upon = false;
                Repaint();
            }
            else base.OnKeyUp(e);
        }
		/// <summary>
		/// Thread.Sleep blocks the UI thread, 50 ms by default, before Click handlers run.
		/// </summary>
		protected override void OnClick(EventArgs e)
		{
			if (clickSound != null) clickSound.Play();
			if (clickDelay > 0) Thread.Sleep(clickDelay);
			base.OnClick (e);
		}

		/// <summary>
		/// The focused tile differs from the normal one, so focus changes repaint.
		/// </summary>
		protected override void OnGotFocus(EventArgs e)
		{
			Repaint();
			base.OnGotFocus (e);
		}

		protected override void OnLostFocus(EventArgs e)
		{
			Repaint();
			base.OnLostFocus (e);
		}

		#endregion Event handlers


		/// <summary>
		/// Paints at once through CreateGraphics rather than invalidating, so a state change shows
		/// even when the thread sleeps right after.
		/// </summary>
		public void Repaint()
		{
			Graphics g = CreateGraphics();
			try 
			{
			    PaintEventArgs e = new PaintEventArgs(g, ClientRectangle);
				OnPaint(e);
			}
			finally 
			{
				g.Dispose();
			}
		}

		/// <summary>
		/// Picks 2 for pressed with the pointer inside, 1 for focused and 0 otherwise, offset by
		/// tilePosition; e.g. tilePosition 3 and focused gives tile 4. Returns false without an
		/// image so the caller draws text instead.
		/// </summary>
		private bool PaintTile(PaintEventArgs e)
		{
			if (tileImage == null) return false;
			int pos;
			if (pressed && upon) { pos = 2; }
			else if (Focused) { pos = 1; }
			else { pos = 0; }
			pos += tilePosition;
			tileImage.Draw(e.Graphics, ClientRectangle, pos);
			return true;
		}

        /// <summary>
        /// Copies a client-sized area of the background image, starting at backgroundLocation, to
        /// (0,0); the colour-keyed tile drawn on top lets it show through.
        /// </summary>
        private void PaintBackground(PaintEventArgs e)
        {
            if (backgroundImage != null)
            {
                e.Graphics.DrawImage(backgroundImage, 0, 0, 
                    new Rectangle(backgroundLocation.X, backgroundLocation.Y, 
                        ClientRectangle.Width, ClientRectangle.Height),
                    GraphicsUnit.Pixel);
            }
        }

        /// <summary>
        /// Composes background and tile or text in the buffer, then copies it to the screen in one
        /// DrawImage to avoid flicker.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
	    {
            Graphics gBuffer = Graphics.FromImage(buffer);
            PaintEventArgs peBuffer = new PaintEventArgs(gBuffer, e.ClipRectangle);

            PaintBackground(peBuffer);

			if (!PaintTile(peBuffer))
			{
				PaintText(peBuffer);
			}
            e.Graphics.DrawImage(buffer, 0, 0);
            gBuffer.Dispose();
	    }

        /// <summary>
        /// Left empty so the default background erase cannot flash before the buffered image is
        /// drawn.
        /// </summary>
        protected override void OnPaintBackground(PaintEventArgs e)
        {
        }

		private void PaintText(PaintEventArgs e)
		{
			// Only a mouse press sets Capture, so a Return press keeps the grey fill.
			if (pressed && Capture) 
			{
				using (SolidBrush brush = new SolidBrush(Color.WhiteSmoke)) e.Graphics.FillRectangle(brush, 0, 0, Width, Height);
			}
			else 
			{
				using (SolidBrush brush = new SolidBrush(Color.DimGray)) e.Graphics.FillRectangle(brush, 0, 0, Width, Height);
			}
			// Centres the text; e.g. a 64 px wide control with 40 px of text starts it at x 12.
			if (Text.Length > 0) 
			{
				SizeF tSize = e.Graphics.MeasureString(Text, Font);
				using (SolidBrush brush = new SolidBrush(ForeColor)) e.Graphics.DrawString(Text, Font, brush, (ClientSize.Width - tSize.Width)/2, (ClientSize.Height - tSize.Height)/2);
			}
		}
    }
}
