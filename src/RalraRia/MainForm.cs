/*
 * Runs the main window of a board game. The constructor plays a splash sequence drawn straight
 * onto the form, pumping messages as it goes, then loads the play background, builds the board and
 * info panels, lays out buttons from an embedded text script and starts a new game. Every image,
 * sound and script is read through getStreamFromRes, which prefixes the assembly name. On Windows
 * CE, each activation redraws the whole window offscreen and reveals it with a two-band
 * transition, unless LockTransition is raised or TopForm is set. A mouse press sets breakSplash,
 * which every splash step polls to cut the animation short.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Reflection;
using System.IO;
using System.Threading;

namespace RalraRia
{
	public class MainForm : System.Windows.Forms.Form{
		public static bool WINCE = Environment.OSVersion.Platform == PlatformID.WinCE;
		public static MainForm mainForm = null;
		public BoardPanel boardPanel  = null;
		private InfoPanel infoPanel  = null;
		public Image bmpPlay = null;
		/// <summary>
		/// Counter, not a flag: OnActivated repaints on CE only while it is below 1. The
		/// constructor raises it, then forces it back to 0; the dialog handlers raise it only while
		/// constructing their form.
		/// </summary>
		public int LockTransition = 0;
		/// <summary>
		/// When set, CE activation brings this form forward and returns without calling
		/// base.OnActivated or repainting.
		/// </summary>
		public Form TopForm = null;
		public int LastHighScoreIndex = -1;
		/// <summary>
		/// MainForm_Closing cancels every close while this is false, so F2 or a close request
		/// during the splash and setup is ignored.
		/// </summary>
		private bool canClose = false;
		/// <summary>
		/// Nothing here resets it, so once a click has set it every later splash check returns true
		/// and the remaining steps are skipped.
		/// </summary>
		private bool breakSplash = false;
		/// <summary>
		/// Maps a button id string to its click handler; filled by InitializeButtonsEvents before
		/// the button script is read.
		/// </summary>
		private Hashtable buttonsEvents = new Hashtable();
		private ArrayList buttons = new ArrayList();

		public MainForm(){
			canClose = false;
			this.MouseDown +=new MouseEventHandler(MainForm_MouseDown);
			this.Closing +=new System.ComponentModel.CancelEventHandler(MainForm_Closing);
			// Keeps activation events raised during the splash from calling ShowContent before
			// infoPanel and the buttons exist.
			LockTransition++;

			this.Text = "RalraRia";
			this.ClientSize = new System.Drawing.Size(240, 294);
			// The form is shown before the splash so that CreateGraphics draws on a visible
			// window.
			Visible = true;
			ShowSplash();
			bmpPlay = MainForm.getImageFromRes("BackgroundPlay");
			InitializeComponent();
			boardPanel = new BoardPanel(this, bmpPlay, new Rectangle(3,57,233,233));
			infoPanel = new InfoPanel(this, bmpPlay, boardPanel.GetGame, new Rectangle(8,8,52,44));
			infoPanel.Visible = false;
			InitializeButtons();
			LockTransition = 0;
			boardPanel.NewGame();
			// On CE with LockTransition now 0 and no TopForm, this runs ShowContent, which plays
			// the transition and shows the controls; elsewhere it only raises Activated.
			OnActivated(null);
			// On CE ShowContent already made the controls visible; other platforms do it here.
			if( !WINCE){
				ShowControls(true);
			}
			boardPanel.Focus();
			canClose = true;

			if( !WINCE) Invalidate();
		}
		protected override void OnLoad(EventArgs e){
			if( !WINCE){
				// Centres the window in the primary screen's working area, using integer division
				// on the size differences.
				this.Location = new Point( (System.Windows.Forms.Screen.PrimaryScreen.WorkingArea.Width - this.ClientSize.Width)/2,
					(System.Windows.Forms.Screen.PrimaryScreen.WorkingArea.Height - this.ClientSize.Height)/2);
			}
			base.OnLoad (e);
		}

		/// <summary>
		/// Выводит самый верхний из открытых диалоговых окон, или основное окно
		/// Если верхнее окно закрыто, то выводит следующее
		/// </summary>
		/// <param name="e"></param>
		protected override void OnActivated(EventArgs e){
			//Принудительно делаем видимым окно, если мы вернулись со свернутого состояния
			//Этим же закрываем форму, если закрылось внутреннее окно-диалог
			if( WINCE){
				//По идее не должно такого быть, что явно не задана форма, но открыты окна
				if( TopForm != null){
					TopForm.BringToFront();
					return;
				} else {
					// Skips the redraw while a dialog is being constructed or the constructor is
					// still running.
					if( LockTransition < 1){
						Graphics gr = this.CreateGraphics();
						ShowContent(gr);
						gr.Dispose();
					}
				}
			}

			base.OnActivated(e);
		}

		private bool checkBreakSplash(){
			// DoEvents lets MainForm_MouseDown run in the middle of the synchronous splash loops;
			// without it breakSplash could never change.
			Application.DoEvents();
			return breakSplash;
		}

		/// <summary>
		/// Composes the whole window into bmp: the form background and paint first, then each child
		/// painted into bmp2 at its own origin and copied to its screen position. bmp2 is reused,
		/// so each child overwrites the previous one, and only its client-sized top-left part is
		/// copied. The result is revealed on orgG, which the caller owns and disposes.
		/// </summary>
		public void ShowContent(Graphics orgG){
			if( bmpPlay == null) return;
			//Запретить перерисовку на время подстановки картинки
			infoPanel.Visible = false;
			boardPanel.Visible = false;

			foreach(Talvario.Utils.BitBtn button in buttons){
				button.Visible = false;
			}

			// Both buffers take the size of bmpPlay, not of the client area.
			Bitmap bmp = new Bitmap(bmpPlay.Width, bmpPlay.Height);
			Bitmap bmp2 = new Bitmap(bmpPlay.Width, bmpPlay.Height);
			Graphics gr = Graphics.FromImage(bmp);
			Graphics gr2 = Graphics.FromImage(bmp2);
			PaintEventArgs ppe = new PaintEventArgs(gr, this.ClientRectangle);
			PaintEventArgs ppe2 = new PaintEventArgs(gr2, this.ClientRectangle);
			this.OnPaintBackground(ppe);
			this.OnPaint(ppe);
			//info Panels
			infoPanel.PaintBackgroundCustom(ppe2);
			infoPanel.PaintCustom(ppe2);
			gr.DrawImage(bmp2, infoPanel.Left, infoPanel.Top, infoPanel.ClientRectangle, GraphicsUnit.Pixel);
			//boardPanel
			boardPanel.PaintBackgroundCustom(ppe2);
			boardPanel.PaintCustom(ppe2);
			gr.DrawImage(bmp2, boardPanel.Left, boardPanel.Top, boardPanel.ClientRectangle, GraphicsUnit.Pixel);
			//Butons events
			foreach(Talvario.Utils.BitBtn button in buttons){
				button.PaintBackgroundCustom(ppe2);
				button.PaintCustom(ppe2);
				gr.DrawImage(bmp2, button.Left, button.Top, button.ClientRectangle, GraphicsUnit.Pixel);
			}
			PaintClosingVertical(orgG, bmp);
			gr.Dispose();
			bmp.Dispose();
			gr2.Dispose();
			bmp2.Dispose();

			ShowControls(true);
		}

		private void ShowControls(bool show){
			foreach(Talvario.Utils.BitBtn button in buttons){
				button.Visible = show;
			}
			//Разрешить перерисовку на время подстановки картинки
			infoPanel.Visible = show;
			boardPanel.Visible = show;
		}

		public void UpdateScore(){
			infoPanel.UpdateScore();
		}

		public static void Run(){
			mainForm = new MainForm();
			Application.Run(mainForm);
		}

		/// <summary>
		/// See paintCustom
		/// </summary>
		/// <param name="e"></param>
		protected override void OnPaintBackground(PaintEventArgs e){
			if( bmpPlay != null){
				e.Graphics.DrawImage(bmpPlay, 0,0);
			}
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing ){
			base.Dispose( disposing );
		}

		/// <summary>
		/// Focuses the first non-label control after the focused one; if none after it accepts
		/// focus, wraps to the first non-label that does. Focus() returns whether the control took
		/// focus. When no control has focus, nothing happens.
		/// </summary>
		private void focusNextControl(){
			Control former = null;
			bool done = false;
			foreach(Control control in this.Controls){
				if( former != null){
					if( control is Label) continue;
					if( control.Focus() ){
						done = true;
						break;
					}
				} else if( control.Focused) {
					former = control;
				}
			}
			if( !done && former != null){
				foreach(Control control in this.Controls){
					if( control is Label) continue;
					if( control.Focus()) break;
				}
			}
		}

		private void MainForm_KeyUp(object sender, System.Windows.Forms.KeyEventArgs e) {
			// F1 cycles focus; F2 asks to close, which canClose may still cancel.
			if( e.KeyData == Keys.F1){
				focusNextControl();
				e.Handled = true;
			}else if(e.KeyData == Keys.F2) 
				this.Close();
		}

		public void Undo_Click(object sender, EventArgs e) {
			boardPanel.Undo();
			infoPanel.UpdateScore();
		}

		public void Options_Click(object sender, EventArgs e) {
			// Dialog handlers lower the counter before ShowDialog, so when the dialog closes and
			// this form reactivates on CE the transition plays again.
			LockTransition++;
			Form f = new OptionsForm(this);
			LockTransition--;
			f.ShowDialog();
			f.Dispose();
		}

		public void New_Click(object sender, EventArgs e) {
			boardPanel.NewGame();
		}

		public void About_Click(object sender, EventArgs e) {
			LockTransition++;
			Form f = new AboutForm(this);
			LockTransition--;
			f.ShowDialog();
			f.Dispose();
		}

		public void High_Scores_Click(object sender, EventArgs e) {
			LockTransition++;
			Form f = new HighScoresForm(this);
			LockTransition--;
			f.ShowDialog();
			f.Dispose();
		}

		public void Help_Click(object sender, EventArgs e) {
            HelpFileShow();
		}

		public void Exit_Click(object sender, EventArgs e) {
			// Close may be cancelled without an exception; Application.Exit runs only if Close
			// throws.
			try{
				this.Close();
			}catch(Exception){
				try{
					Application.Exit();
				}catch(Exception){}
			}
		}

		private int streamLineToInt(StreamReader sr){
			// Reads one line as an integer; a missing line makes Trim fail on null, and a
			// non-numeric line makes Parse throw.
			return int.Parse( sr.ReadLine().Trim());
		}

		/// <summary>
		/// Ассоциации событий кнопок с их именами
		/// </summary>
		private void InitializeButtonsEvents(){
			// Ids pair with handlers by index and must match the id lines in Buttons.txt exactly.
			// An id missing here makes the Hashtable indexer return null, and += null adds no
			// handler, so that button does nothing.
			string[] ids = new string[6]{"Undo","New","Options","Help","High Scores","About"};
			EventHandler[] evts = new EventHandler[6]{new EventHandler(Undo_Click), new EventHandler(New_Click), 
				new EventHandler(Options_Click), new EventHandler(Help_Click), 
				new EventHandler(High_Scores_Click), new EventHandler(About_Click)};
			for( int i = 0; i < ids.Length; i++){
				buttonsEvents.Add(ids[i], evts[i]);
			}
		}

		/// <summary>
		/// Создаем кнопки и помещаем их в контейнер
		/// </summary>
		private void InitializeButtons(){
			InitializeButtonsEvents();

			Talvario.Utils.TileImage tileImage = new Talvario.Utils.TileImage(getImageFromRes("Buttons"),18);
			Talvario.Utils.Sound sound = new Talvario.Utils.Sound( getStreamFromRes("Resources.Sound.button.wav") );

			//Process buttons
			using(Stream stream = getStreamFromRes("Resources.Buttons.txt")){
				using(StreamReader sr = new StreamReader(stream)){
					
					// Each record is five lines: a separator whose text is discarded, then id, x,
					// y and sprite index. The loop stops when the separator read returns null, so
					// a truncated final record throws.
					while( sr.ReadLine() != null){
						string id = sr.ReadLine().Trim();
						int x = streamLineToInt(sr);
						int y = streamLineToInt(sr);
						int numSprite = streamLineToInt(sr);
						Point pnt = new Point(x,y);
						Talvario.Utils.BitBtn b = new Talvario.Utils.BitBtn(this, pnt, id, tileImage, numSprite);
						b.BackgroundImage = bmpPlay;
						// The button draws its background from bmpPlay at its own position, so it
						// blends with the play background.
						b.BackgroundLocation = pnt;
						b.Click +=(EventHandler)buttonsEvents[id];
						b.ClickSound = sound;
						// Buttons stay hidden until ShowControls reveals them.
						b.Visible = false;
						buttons.Add(b);
					}
				}
			}
		}

		// NOTE: The following procedure is required by the Windows Forms Designer
		// It can be modified using the Windows Forms Designer.
		// Do not modify it using the code editor.
		private void InitializeComponent(){
			this.KeyPreview = true;
			this.KeyUp += new System.Windows.Forms.KeyEventHandler(this.MainForm_KeyUp);
		}

		#region resources
		public static Image getImageFromRes(string name){
			// For example "Buttons" becomes "Resources.Buttons.png", which getStreamFromRes turns
			// into "<assembly name>.Resources.Buttons.png".
			return new Bitmap( getStreamFromRes("Resources." + name + ".png") );
		}

		public static Stream getStreamFromRes(string name){
			Assembly assembly = Assembly.GetExecutingAssembly();
			// GetManifestResourceStream returns null for an unknown name, and every caller here
			// uses the stream directly.
			return assembly.GetManifestResourceStream(assembly.GetName().Name + "." + name);
		}

		#endregion

		#region splash

		/// <summary>
		/// Sequence: title image grows from the centre, title sound with the "Reversi" letter
		/// animation, 100 ms pause, "Url" animation, unregistered notice, wait, accent sound, logo
		/// blink, final 500 ms pause. An early return inside the try still disposes gr and bmp
		/// through finally, but skips the final pause; returns before the try dispose bmp
		/// themselves.
		/// </summary>
		private void ShowSplash(){
			Image bmp = MainForm.getImageFromRes("Splash.BackgroundTitle");
			if( checkBreakSplash()){ bmp.Dispose(); return;}
			PaintShowing(bmp);
			if( checkBreakSplash()){ bmp.Dispose(); return;}
			Graphics gr = this.CreateGraphics();

			try{
				AnimationClass anim;
				Talvario.Utils.Sound titleSound = new Talvario.Utils.Sound( getStreamFromRes("Resources.Sound.titleReversi.wav") );
				anim = new AnimationClass("Reversi");
				int l = Environment.TickCount;
				titleSound.Play();
				anim.Draw(this, gr);
				if( checkBreakSplash()) return;
				Thread.Sleep(100);

				anim = new AnimationClass("Url");
				anim.Draw(this, gr);
				if( checkBreakSplash()) return;
				DrawRegistered(gr);
				// The wait is measured from l, taken before the title sound, so the animation time
				// counts toward the 2500 ms; if the animations already took longer, the loop does
				// not run.
				while(Environment.TickCount - l < 2500){
					Thread.Sleep(1);
					if( checkBreakSplash()) break;
				}

				// After a break above, breakSplash stays true, so this return always follows.
				if( checkBreakSplash()) return;
				Talvario.Utils.Sound accentSound = new Talvario.Utils.Sound( getStreamFromRes("Resources.Sound.titleAccent.wav"));
				accentSound.Play();
				DrawTalvaRio(gr, bmp);
			} finally {
				gr.Dispose();
				bmp.Dispose();
				bmp = null;
			}
			Thread.Sleep(500);
		}

		/// <summary>
		/// Выводит сообщение о не зарегистрированной версии
		/// </summary>
		/// <param name="gr"></param>
		private void DrawRegistered(Graphics gr){
			if( AppSettings.Registered ) return;
			string str = "Not registered version!";
			Font font = new Font(FontFamily.GenericSerif, 10, FontStyle.Bold);
			int x = 8,y = 274;
			gr.DrawString(str, font, new SolidBrush(Color.Red), x,y);
		}

		/// <summary>
		/// The script holds name, x, y triples; only the last triple's image and position survive
		/// the loop. The logo blinks three times (333 ms shown, 166 ms erased by copying the same
		/// rectangle from back), then stays drawn. back is read at x,y, so it must line up with the
		/// form.
		/// </summary>
		private void DrawTalvaRio(Graphics gr, Image back){
			int x = 0, y = 0;
			Image img = null;
			using(Stream stream = getStreamFromRes("Resources.Splash.anim.Talvario.txt")){
				using(StreamReader sr = new StreamReader(stream)){
					string fileName;
					while(( fileName = sr.ReadLine()) != null){
						x = streamLineToInt( sr);
						y = streamLineToInt( sr);
						img = MainForm.getImageFromRes("Splash." + fileName);
					}
				}
			}
			// An empty script draws nothing.
			if( img == null) return;
			Rectangle rect = new Rectangle(x,y,img.Width, img.Height);
			for( int i = 0; i < 3; i++){
				gr.DrawImage(img, x,y);
				if( checkBreakSplash()) break;
				Thread.Sleep(333);
				gr.DrawImage(back, x,y,rect, GraphicsUnit.Pixel);
				if( checkBreakSplash()) break;
				Thread.Sleep(166);
			}
			gr.DrawImage(img, x,y);

			img.Dispose();
		}

		/// <summary>
		/// Plays letters from per-letter sprite strips, starting one more letter on each frame so
		/// the letters appear in a staggered wave.
		/// </summary>
		private class AnimationClass{
			private string resourceName;
			private ArrayList chars;
			private int currentChar = 0;

			/// <summary>
			/// Конструктор с именем ресурса
			/// </summary>
			/// <param name="fileName"></param>
			public AnimationClass(string fileName){
				resourceName = fileName;
				loadBitmaps();
			}

			public void Draw(MainForm main, Graphics gr){
				while( DrawSplash(gr)){
					if( main.checkBreakSplash()) return;
					Thread.Sleep(100);
				}
			}

			/// <summary>
			/// The script repeats four-line records: sprite name, x, y and frame count, which
			/// CharClass reads.
			/// </summary>
			private void loadBitmaps(){
				chars = new ArrayList();
				using(Stream stream = MainForm.getStreamFromRes("Resources.Splash.anim." + resourceName + ".txt")){
					using(StreamReader sr = new StreamReader(stream)){
						string line;
						while( ( line = sr.ReadLine()) != null){
							chars.Add( new CharClass( line, sr));
						}
					}
				}
			}

			/// <summary>
			/// Example with 3 letters of 4 frames: letter k draws on calls k+1 through k+4, so
			/// calls 1 to 6 draw and return true, and call 7 finds every letter exhausted and
			/// returns false, ending Draw. currentChar keeps growing, and Math.Min caps it at the
			/// letter count.
			/// </summary>
			protected bool DrawSplash(Graphics gr){
				bool result = false;
				int count = Math.Min( chars.Count, ++currentChar);
				for(int i =0; i<count;i++){
					CharClass theChar = (CharClass)chars[i];
					int next = theChar.getNext();
					if( next >= 0){
						gr.DrawImage(theChar.getImage(), theChar.x, theChar.y,
							new Rectangle(next, 0, theChar.Width, theChar.Height), GraphicsUnit.Pixel);
						result = true;
					}
				}
				return result;
			}

			private class CharClass{
				private string theChar;
				private Image bitmap = null;
				public int x, y;
				public int count;
				int current;
				int	singleWidth;
				int singleHeight;
				
				public int Width{get{return singleWidth;}}
				public int Height{get{return singleHeight;}}
				
				public CharClass(string line, StreamReader sr){
					theChar = line.Trim();
					x = int.Parse(sr.ReadLine().Trim());
					y = int.Parse(sr.ReadLine().Trim());
					count = int.Parse(sr.ReadLine().Trim());
					current = 0;
					
					bitmap = MainForm.getImageFromRes("Splash." + theChar);
					// The strip holds count equal frames side by side: a 120-pixel strip with
					// count 4 gives 30-pixel frames at offsets 0, 30, 60 and 90. A count of 0
					// throws DivideByZeroException.
					singleWidth = bitmap.Width / count;
					singleHeight = bitmap.Height;
				}

				public int getNext(){
					// Post-increment returns the current frame's offset, then advances; after the
					// last frame it returns -1 on every call.
					if( current < count) return current++ * singleWidth;
					return -1;
				}

				public Image getImage(){
					return bitmap;
				}
			}
		}


		/// <summary>
		/// Раздвигает картинку от центра до полного размера
		/// </summary>
		/// <param name="bmp"></param>
		private void PaintShowing(Image bmp){
			// For a 240 by 294 image: width2 120, height2 147, count 120, dWidth 1, dHeight 1.225.
			// At step 10 the rectangle is x 110, y 134, 20 by 24. Each step draws only the strips
			// between the previous and the new rectangle, for at most 2 seconds; the full draw at
			// the end covers anything skipped. The image must be at least 2 pixels wide, or count
			// is 0 and dividing by it throws.
			int width2 = bmp.Width/ 2;
			int height2 = bmp.Height / 2;
			int count = width2;
			int dWidth = width2/count;
			double dHeight = (double)height2 / count;
			int l = Environment.TickCount;
			
			Graphics gr = this.CreateGraphics();
			Rectangle previous = Rectangle.Empty;
			for( int step = 0; step <= count && Environment.TickCount - l < 2000; step ++){
				if( checkBreakSplash()) break;
				Rectangle rect = new Rectangle( width2-step*dWidth, (int)(height2-step*dHeight),2*step*dWidth, (int)( 2*step*dHeight));
				// The +1 on the lower and left strips overlaps by one pixel, covering gaps left by
				// truncating the fractional height steps.
				if( !previous.IsEmpty){
					//Top
					Rectangle strip = new Rectangle( previous.X, rect.Y, previous.Width, previous.Y - rect.Y);
					gr.DrawImage(bmp, strip.X, strip.Y, strip, GraphicsUnit.Pixel);
					//Right
					strip.X = previous.Right;
					strip.Width = rect.Right - strip.Left;
					strip.Height = rect.Height;
					gr.DrawImage(bmp, strip.X, strip.Y, strip, GraphicsUnit.Pixel);
					//Down
					strip.X = previous.X;
					strip.Y = previous.Bottom;
					strip.Width = previous.Width;
					strip.Height = previous.Y - rect.Y + 1;
					gr.DrawImage(bmp, strip.X, strip.Y, strip, GraphicsUnit.Pixel);
					//Left
					strip.X = rect.X;
					strip.Y = rect.Y;
					strip.Height = rect.Height;
					strip.Width = previous.X - rect.X + 1;
					gr.DrawImage(bmp, strip.X, strip.Y, strip, GraphicsUnit.Pixel);
				} else {
					gr.DrawImage(bmp, rect.X, rect.Y, rect, GraphicsUnit.Pixel);
				}
				previous = rect;
				Thread.Sleep(1);
			}
			if( !checkBreakSplash()) gr.DrawImage(bmp,0,0);
			gr.Dispose();
		}

		private void PaintShowingVertical(Graphics g, Image bmp){
			int l = Environment.TickCount;
			int height2 = bmp.Height/ 2;
			Rectangle rect1 = new Rectangle( 0, height2 - 1, bmp.Width, 2);
			Rectangle rect2 = rect1;
			rect2.Y+= 1;
			
			for( int step = 0; step < height2 && Environment.TickCount - l < 2000; step++){
				g.DrawImage(bmp, rect1.X, rect1.Y, rect1, GraphicsUnit.Pixel);
				g.DrawImage(bmp, rect2.X, rect2.Y, rect2, GraphicsUnit.Pixel);
				rect1.Y-=1;
				rect2.Y+= 1;
				Thread.Sleep(500/height2);
			}
			g.DrawImage(bmp,0,0);
		}

		/// <summary>
		/// Two 2-pixel bands start at the top and bottom edges and move toward the centre 2 pixels
		/// per step; height/4 steps make them meet in the middle. For a 294-pixel bitmap that is 73
		/// steps with a 6 ms sleep each, capped at 2 seconds, then the full image is drawn.
		/// </summary>
		private void PaintClosingVertical(Graphics g, Image bmp){
			int l = Environment.TickCount;
			int steps = bmp.Height/ 4;
			Rectangle rect1 = new Rectangle( 0, 0, bmp.Width, 2);
			Rectangle rect2 = new Rectangle( 0, bmp.Height - 2, bmp.Width, 2);
			rect2.Y+= 1;
			
			for( int step = 0; step < steps && Environment.TickCount - l < 2000; step++){
				g.DrawImage(bmp, rect1.X, rect1.Y, rect1, GraphicsUnit.Pixel);
				g.DrawImage(bmp, rect2.X, rect2.Y, rect2, GraphicsUnit.Pixel);
				rect1.Y+=2;
				rect2.Y-= 2;
				Thread.Sleep(500/steps);
			}
			g.DrawImage(bmp,0,0);
		}
		#endregion

		private void MainForm_MouseDown(object sender, MouseEventArgs e){
			// Any press on the form's own surface ends the splash early.
			breakSplash = true;
		}

		private void MainForm_Closing(object sender, System.ComponentModel.CancelEventArgs e){
			e.Cancel = !canClose;
		}

		public static void HelpFileShow(){
			// On CE CodeBase is used as it is; elsewhere it is turned into a local path.
			string path = System.Reflection.Assembly.GetExecutingAssembly().GetName().CodeBase;
			if( !WINCE){
				// Outside Windows CE CodeBase is a file URI; its local path is the plain path on
				// Windows and on Unix alike.
				path = new Uri(path).LocalPath;
			}
            	System.IO.FileInfo file = new System.IO.FileInfo(path);
				// The help page is expected next to the assembly, joined with a backslash.
				System.IO.FileInfo helpFile = new System.IO.FileInfo(file.DirectoryName + @"\RalraRia.htm");
			if( !helpFile.Exists){
				Talvario.Utils.Tools.MessageBoxShow("Cannot find help file! Please reinstall the application!", "Talvario");
				return;
			}
			Talvario.Utils.Tools.InternetExplorer.Show(helpFile.FullName);
		}

	}
}
