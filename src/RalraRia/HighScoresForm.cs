/*
 * Shows the stored high scores in a list and lets the user clear them or send the selected one to
 * an online score server. Clicking the bottom panel opens the online table in a browser. The
 * designer sets the initial layout; PostInitialize then recomputes positions from the form size,
 * fills the list from HighScores and selects the row recorded in
 * MainForm.mainForm.LastHighScoreIndex. While loaded, the form hides the form that opened it, and
 * it shows that form again when closed.
 */
using System;
using System.Net;
using System.IO;
using System.Text;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using Talvario.Utils;

namespace RalraRia
{
	public class HighScoresForm : System.Windows.Forms.Form
	{
		/// <summary>
		/// Spacing in pixels used for margins and gaps in PostInitialize and for the separator
		/// lines.
		/// </summary>
		private static readonly int GRIDSIZE = 8;
		private static readonly Pen blackPen = new Pen(SystemColors.ActiveCaption);
		
		private System.Windows.Forms.Label lbPlaying;
		private System.Windows.Forms.ColumnHeader columnHeader0;
		private System.Windows.Forms.ColumnHeader columnHeader1;
		private System.Windows.Forms.ColumnHeader columnHeader2;
		private System.Windows.Forms.ColumnHeader columnHeader3;
		private System.Windows.Forms.Button btUpload;
		private System.Windows.Forms.Button btClear;
		private System.Windows.Forms.Panel panel1;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.ListView lvScores;

		/// <summary>
		/// Form hidden while this one is open. It is null when the protected constructor is used
		/// directly.
		/// </summary>
		private Form parentForm = null;
	
		protected HighScoresForm()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			PostInitialize();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Both fonts are made in PostInitialize.
			if(disposing)
			{
				lbPlaying.Font.Dispose();
				label1.Font.Dispose();
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		void InitializeComponent()
		{
			this.lbPlaying = new System.Windows.Forms.Label();
			this.lvScores = new System.Windows.Forms.ListView();
			this.columnHeader0 = new System.Windows.Forms.ColumnHeader();
			this.columnHeader1 = new System.Windows.Forms.ColumnHeader();
			this.columnHeader2 = new System.Windows.Forms.ColumnHeader();
			this.columnHeader3 = new System.Windows.Forms.ColumnHeader();
			this.btUpload = new System.Windows.Forms.Button();
			this.btClear = new System.Windows.Forms.Button();
			this.panel1 = new System.Windows.Forms.Panel();
			this.label1 = new System.Windows.Forms.Label();
			// 
			// lbPlaying
			// 
			this.lbPlaying.Location = new System.Drawing.Point(8, 8);
			this.lbPlaying.Size = new System.Drawing.Size(144, 18);
			this.lbPlaying.Text = "High Scores";
			// 
			// lvScores
			// 
			this.lvScores.Columns.Add(this.columnHeader0);
			this.lvScores.Columns.Add(this.columnHeader1);
			this.lvScores.Columns.Add(this.columnHeader2);
			this.lvScores.Columns.Add(this.columnHeader3);
			this.lvScores.Location = new System.Drawing.Point(8, 40);
			this.lvScores.Size = new System.Drawing.Size(224, 200);
			this.lvScores.View = System.Windows.Forms.View.Details;
			// 
			// columnHeader0
			// 
			this.columnHeader0.Text = "Name";
			this.columnHeader0.Width = 85;
			// 
			// columnHeader1
			// 
			this.columnHeader1.Text = "Score";
			this.columnHeader1.Width = 44;
			// 
			// columnHeader2
			// 
			this.columnHeader2.Text = "Stones";
			this.columnHeader2.Width = 52;
			// 
			// columnHeader3
			// 
			this.columnHeader3.Text = "Level";
			this.columnHeader3.Width = 40;
			// 
			// btUpload
			// 
			this.btUpload.Location = new System.Drawing.Point(8, 248);
			this.btUpload.Size = new System.Drawing.Size(152, 20);
			this.btUpload.Text = "Upload to Internet";
			this.btUpload.Click += new System.EventHandler(this.btUpload_Click);
			// 
			// btClear
			// 
			this.btClear.Location = new System.Drawing.Point(168, 248);
			this.btClear.Size = new System.Drawing.Size(64, 20);
			this.btClear.Text = "Clear";
			this.btClear.Click += new System.EventHandler(this.btClear_Click);
			// 
			// panel1
			// 
			this.panel1.Controls.Add(this.label1);
			this.panel1.Location = new System.Drawing.Point(0, 274);
			this.panel1.Size = new System.Drawing.Size(240, 22);
			// 
			// label1
			// 
			this.label1.ForeColor = System.Drawing.SystemColors.InfoText;
			this.label1.Location = new System.Drawing.Point(8, 2);
			this.label1.Size = new System.Drawing.Size(224, 20);
			this.label1.Text = "Click to see the top high scores on the web";
			// 
			// HighScoresForm
			// 
			this.ClientSize = new System.Drawing.Size(240, 295);
			this.Controls.Add(this.panel1);
			this.Controls.Add(this.lbPlaying);
			this.Controls.Add(this.lvScores);
			this.Controls.Add(this.btUpload);
			this.Controls.Add(this.btClear);
		}
		#endregion
		
		private void PostInitialize()
		{
			lbPlaying.Font = new Font(this.Font.Name, this.Font.Size, FontStyle.Bold);

			int width = 64, height = 20;
			// With the designer sizes this puts Clear at (240-64-8, 274-20-8) = (168, 246), just
			// above the bottom panel.
			btClear.Bounds = new Rectangle(ClientSize.Width-width-GRIDSIZE, panel1.Top-height-GRIDSIZE, width, height);

			width = 152;
			height = 20;
			btUpload.Bounds = new Rectangle(GRIDSIZE, btClear.Top, width, height);

			int x = GRIDSIZE, y = lbPlaying.Bounds.Bottom+GRIDSIZE;
			width = ClientSize.Width-x-GRIDSIZE;
			// Fills the space between the title and the buttons: y = 26+8 = 34, width 240-16 =
			// 224, height 274-34-16-20 = 204.
			height = panel1.Top-y-2*GRIDSIZE-btUpload.Height;
			label1.Font = new Font(label1.Font.Name, label1.Font.Size-1.5f, FontStyle.Italic);
			lvScores.Bounds = new Rectangle(x, y, width, height);
			lvScores.HeaderStyle = ColumnHeaderStyle.Nonclickable;
			lvScores.FullRowSelect = true;

			HighScoresToListView();
			// Selects the row of a newly added score. Out-of-range indexes, including -1, are
			// ignored.
			if(MainForm.mainForm.LastHighScoreIndex>=0 && MainForm.mainForm.LastHighScoreIndex<lvScores.Items.Count)
				lvScores.Items[MainForm.mainForm.LastHighScoreIndex].Selected = true;

			panel1.MouseDown += new System.Windows.Forms.MouseEventHandler(URL_MouseDown);
			label1.MouseDown += new System.Windows.Forms.MouseEventHandler(URL_MouseDown);
		}

		void URL_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			// Opens the online high-score page through the helper's browser launcher.
			Tools.InternetExplorer.Show("http://www.gamescores.example/high_scores.php?productID=7&mobile=1");
		}
		
		private void HighScoresToListView()
		{
			lvScores.BeginUpdate();
			try
			{
				// Row index matches the HighScores index, which btUpload_Click relies on.
				lvScores.Items.Clear();
				HighScores highScores = HighScores.getHighScores();
				for(int i=0; i<highScores.Count; i++)
				{
					HighScores.HighScore hs = highScores[i];
					string[] subs = new string[]
					{
						hs.Name,
						hs.Total.ToString(),
						hs.Score.ToString(),
						hs.Level.ToString()
					};
					
					lvScores.Items.Add(new ListViewItem(subs));
				}
			}
			finally
			{
				// Runs in finally, so an empty table always shows a single-cell placeholder row
				// and Clear is disabled. btUpload_Click detects the placeholder by its one
				// subitem.
				if(lvScores.Items.Count==0)
				{
					lvScores.Items.Add(new ListViewItem("No High Scores!"));
					btClear.Enabled = false;
				}
				lvScores.EndUpdate();
			}
		}

		protected override void OnPaintBackground(PaintEventArgs e)
		{
			base.OnPaintBackground (e);
			
			int x = GRIDSIZE;
			int y = lbPlaying.Bounds.Bottom;

			// Draws separator lines under the title and along the top of the bottom panel.
			e.Graphics.DrawLine(blackPen, x, y, ClientSize.Width-x, y);
			
			y = panel1.Top-1;
			e.Graphics.DrawLine(blackPen, x, y, ClientSize.Width-x, y);
		}
		
		private void btClear_Click(object sender, System.EventArgs e)
		{
			if(MessageBox.Show("Do you realy want to clear your high scores?", "Clear high scores", MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1)==DialogResult.Yes)
			{
				HighScores.getHighScores().Clear();
				HighScoresToListView();
			}
		}

		private void btUpload_Click(object sender, System.EventArgs e)
		{
			// Only the first selected row is used.
			ListViewItem lvi = lvScores.SelectedIndices.Count==0?null:lvScores.Items[lvScores.SelectedIndices[0]];
			if(lvi==null || lvi.SubItems.Count==1)
			{
				Tools.MessageBoxShow("Please click a score in order to upload it!");
				return;
			}

			HighScores.HighScore hs = HighScores.getHighScores()[lvi.Index];
				
			string result = null, caption="Web Server Message";
			Cursor.Current = Cursors.WaitCursor;
			try
			{
				StringBuilder data = new StringBuilder();
				// The placeholders map to the URL-encoded name, then Total, Score and Level as v1
				// to v3, then the check code from OnlineCode.
				data.AppendFormat(null, "short=1&game=reversi%20(Othello)&v1={1}&v2={2}&v3={3}&name={0}&show_hidden=1&userID={4}", Tools.URLEncode.Encode(hs.Name, Encoding.UTF8), hs.Total, hs.Score, hs.Level, hs.OnlineCode);

				HttpWebRequest httpWebRequest = (HttpWebRequest)WebRequest.Create("http://www.gamescores.example/__post_gamehs.php");

				// ASCII encoding gives one byte per character, so the character count equals the
				// body length in bytes.
				httpWebRequest.ContentLength = data.Length;
				httpWebRequest.Method = "POST";
				httpWebRequest.ContentType = "application/x-www-form-urlencoded";
				// Waits at most 15 seconds for the server.
				httpWebRequest.Timeout = 15000;
				
				Stream requestStream = httpWebRequest.GetRequestStream();
				try
				{
					byte[] buf = Encoding.ASCII.GetBytes(data.ToString());
					requestStream.Write(buf, 0, buf.Length);
				}
				finally
				{
					requestStream.Close();
				}

				HttpWebResponse httpWebResponse = (HttpWebResponse)httpWebRequest.GetResponse();
				StreamReader streamReader = new StreamReader(httpWebResponse.GetResponseStream(), Encoding.UTF8);
				try
				{
					result = streamReader.ReadToEnd();
				}
				finally
				{
					streamReader.Close();
				}
				httpWebResponse.Close();
			}
			catch(Exception ex)
			{
				result = ex.Message + " Please check your internet connection!";
				if(ex is WebException)
					result += " Status: " + ((WebException)ex).Status.ToString();
				caption = "System Exception";
			}
			finally
			{
				// Always restores the cursor and shows either the server's reply text or the
				// error.
				Cursor.Current = Cursors.Default;
				Tools.MessageBoxShow(result, caption);
			}
		}
		
		/// <summary>
		/// Public entry point: runs the layout constructor, then takes the window title from the
		/// parent form.
		/// </summary>
		public HighScoresForm(Form parentForm) : this()
		{
			this.parentForm = parentForm;
			this.Text = parentForm.Text;
		}

		protected override void OnLoad(EventArgs e)
		{
			if(parentForm!=null)
			{
				parentForm.Visible=false;
				// When MainForm.WINCE is false the form opens where the parent was; otherwise its
				// position is left unchanged.
				if(!MainForm.WINCE)
					this.Location = parentForm.Location;
			}
			
			base.OnLoad (e);
		}

		protected override void OnClosed(EventArgs e)
		{
			// Shows the parent again however this form was closed.
			if(parentForm!=null)
				parentForm.Visible=true;
			
			base.OnClosed (e);
		}
	}
}
