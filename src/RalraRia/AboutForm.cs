/*
 * Shows the about dialog. The constructor builds the labels and sets the name font. Loading hides
 * the parent and, unless MainForm.WINCE is set, moves onto it. Closing shows the parent again.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace RalraRia
{
	/// <summary>
	/// Names the program and the game it plays, and whether this copy is registered; it hides
	/// its parent form while open and shows it again on close.
	/// </summary>
	public class AboutForm : Form
	{
		private Form parentForm = null;

		private System.Windows.Forms.Label lbName;
		private System.Windows.Forms.Label lbGame;
		private System.Windows.Forms.Label lbRegistered;
		private System.Windows.Forms.Button btOK;

		protected AboutForm()
		{
			InitializeComponent();

			// Four points above the form's own font size, in bold.
			lbName.Font = new Font(this.Font.Name, this.Font.Size+4, FontStyle.Bold);
			lbRegistered.Visible = !AppSettings.Registered;
		}

		protected override void Dispose(bool disposing)
		{
			// The large bold font is made in the constructor.
			if(disposing)
				lbName.Font.Dispose();
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code
		private void InitializeComponent()
		{
			this.lbName = new System.Windows.Forms.Label();
			this.lbGame = new System.Windows.Forms.Label();
			this.lbRegistered = new System.Windows.Forms.Label();
			this.btOK = new System.Windows.Forms.Button();
			// 
			// lbName
			// 
			this.lbName.Location = new System.Drawing.Point(8, 40);
			this.lbName.Size = new System.Drawing.Size(224, 24);
			this.lbName.Text = "RalraRia";
			this.lbName.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// lbGame
			// 
			this.lbGame.Location = new System.Drawing.Point(8, 72);
			this.lbGame.Size = new System.Drawing.Size(224, 18);
			this.lbGame.Text = "Reversi (Othello)";
			this.lbGame.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// lbRegistered
			// 
			this.lbRegistered.ForeColor = System.Drawing.Color.Red;
			this.lbRegistered.Location = new System.Drawing.Point(8, 120);
			this.lbRegistered.Size = new System.Drawing.Size(224, 18);
			this.lbRegistered.Text = "Not registered version!";
			this.lbRegistered.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// btOK
			// 
			this.btOK.Location = new System.Drawing.Point(168, 262);
			this.btOK.Size = new System.Drawing.Size(64, 24);
			this.btOK.Text = "OK";
			this.btOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			// 
			// AboutForm
			// 
			this.ClientSize = new System.Drawing.Size(240, 294);
			this.Controls.Add(this.lbName);
			this.Controls.Add(this.lbGame);
			this.Controls.Add(this.lbRegistered);
			this.Controls.Add(this.btOK);
		}
		#endregion

		/// <summary>
		/// Callers use this constructor. The protected one leaves parentForm null, so loading and
		/// closing then leave every other form alone.
		/// </summary>
		public AboutForm(Form parentForm) : this()
		{
			this.parentForm = parentForm;
			this.Text = parentForm.Text;
		}

		protected override void OnLoad(EventArgs e)
		{
			if(parentForm!=null)
			{
				parentForm.Visible = false;
				if(!MainForm.WINCE)
					this.Location = parentForm.Location;
			}
			base.OnLoad(e);
		}

		protected override void OnClosed(EventArgs e)
		{
			if(parentForm!=null)
				parentForm.Visible = true;
			base.OnClosed(e);
		}
	}
}
