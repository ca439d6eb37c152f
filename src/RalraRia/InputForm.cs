/*
 * Borderless modal dialog that asks for one line of text under a caption bar. ShowForm builds it,
 * sets the caption and returns the typed text after OK, or null after Cancel. On load it sizes and
 * places itself, makes the caption bold and, on Windows CE, shows a soft input panel through a
 * one-shot 50 ms timer. While open, it is registered as MainForm.mainForm.TopForm.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using static Talvario.Utils.Tools;
using Microsoft.WindowsCE.Forms;

namespace RalraRia
{
	public class InputForm : Form
	{
		static Pen blackPen = new Pen(SystemColors.WindowFrame);
		private TextBox textBox1;
		private System.Windows.Forms.Panel panel1;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Button btCancel;
		private System.Windows.Forms.Button btOK;
		CustomInputPanel inputPanel = null;

		public InputForm()
		{
			Text = MainForm.mainForm.Text;
			MinimizeBox = false;
			FormBorderStyle = FormBorderStyle.None;
			InitializeComponent();
		}

		private void btCancel_Click(object sender, EventArgs e)
		{
			DialogResult = DialogResult.Cancel;		
		}

		private void btOK_Click(object sender, EventArgs e)
		{
			DialogResult = DialogResult.OK;
		}

		protected override void OnPaintBackground(PaintEventArgs e)
		{
			base.OnPaintBackground (e);
			Rectangle rect = ClientRectangle;
			// DrawRectangle draws one pixel past the given width and height, so shrinking by one
			// keeps the frame inside the client area.
			rect.Width--;
			rect.Height--;
			e.Graphics.DrawRectangle(blackPen, rect);
		}

		private void OnPaintPanelBackground(object o, PaintEventArgs e)
		{
			Rectangle rect = panel1.ClientRectangle;
			rect.Width--;
			rect.Height--;
			e.Graphics.DrawRectangle(blackPen, rect);
			// Redraws the panel's bottom frame edge in its own back color, leaving the caption bar
			// open toward the text box.
			using (Pen pen = new Pen(panel1.BackColor)) e.Graphics.DrawLine(pen, 1, rect.Height, rect.Width - 1, rect.Height);
		}

		protected override void Dispose( bool disposing )
		{
			// The bold font is made in InputForm_Load, so the form owns it.
			if (disposing) label1.Font.Dispose();
			base.Dispose( disposing );
		}

		private void InitializeComponent()
		{
			this.textBox1 = new System.Windows.Forms.TextBox();
			this.panel1 = new System.Windows.Forms.Panel();
			this.label1 = new System.Windows.Forms.Label();
			this.btOK = new System.Windows.Forms.Button();
			this.btCancel = new System.Windows.Forms.Button();
			this.textBox1.Location = new System.Drawing.Point(12, 34);
			this.textBox1.Size = new System.Drawing.Size(196, 20);
			this.textBox1.Text = "";
			this.textBox1.TextChanged += new System.EventHandler(this.textChanged);
			this.panel1.BackColor = System.Drawing.SystemColors.ActiveCaption;
			this.panel1.Controls.Add(this.label1);
			this.panel1.Size = new System.Drawing.Size(218, 24);
			this.label1.ForeColor = System.Drawing.SystemColors.ActiveCaptionText;
			this.label1.Location = new System.Drawing.Point(8, 4);
			this.label1.Size = new System.Drawing.Size(190, 16);
			this.btOK.Enabled = false;
			this.btOK.Location = new System.Drawing.Point(53, 64);
			this.btOK.Text = "OK";
			this.btOK.Click += new System.EventHandler(this.btOK_Click);
			this.btCancel.Location = new System.Drawing.Point(136, 64);
			this.btCancel.Text = "Cancel";
			this.btCancel.Click += new System.EventHandler(this.btCancel_Click);
			this.Controls.Add(this.btCancel);
			this.Controls.Add(this.btOK);
			this.Controls.Add(this.panel1);
			this.Controls.Add(this.textBox1);
			this.Load += new System.EventHandler(this.InputForm_Load);
		}

		private void InputForm_Load(object sender, System.EventArgs e)
		{
			int wid = 218;
			int hei = 94;
			// Centers horizontally in the working area and sits 90 px below the main form's top; a
			// 240 px wide area gives x = (240 - 218) / 2 = 11.
			Bounds = new Rectangle((Screen.PrimaryScreen.WorkingArea.Width-wid)/2, MainForm.mainForm.Top + 90, wid, hei);
			label1.Font = new Font(label1.Font.Name, label1.Font.Size, FontStyle.Bold);
			textBox1.Focus();
			this.panel1.Paint += new PaintEventHandler(OnPaintPanelBackground); 
			
			if (MainForm.WINCE)
			{
				inputPanel = new CustomInputPanel(this);
			}
			Timer timer = new Timer();
			timer.Tick +=new EventHandler(showInputPanel);
			timer.Interval = 50;
			timer.Enabled = true;

		}
		private void textChanged(object sender, System.EventArgs e)
		{
			// OK is enabled only for non-empty text, so ShowForm never returns an empty string
			// after OK.
			btOK.Enabled = ((TextBox)sender).Text.Length > 0;
		}
		/// <summary>
		/// Runs once: the timer disposes itself after its first tick, showing the input panel after
		/// the form has appeared.
		/// </summary>
		private void showInputPanel(object sender, EventArgs e)
		{
			ControlBox = false;
			if (inputPanel != null)
			{
				inputPanel.Show();
			}
			((Timer)sender).Dispose();
		}
		protected override void OnClosing(CancelEventArgs e)
		{
			if (inputPanel != null)
			{
				inputPanel.Hide();
			}

			MainForm.mainForm.TopForm = null;
			base.OnClosing(e);
		}
		protected override void OnLoad(EventArgs e)
		{
			MainForm.mainForm.TopForm = this;
			base.OnLoad (e);
		}

		static public string ShowForm(string caption)
		{
			// LockTransition is raised only while the form is built and captioned, and is lowered
			// again before the modal loop starts.
			MainForm.mainForm.LockTransition++;
			InputForm form = new InputForm();
			form.label1.Text = caption;
			string s = null;
			MainForm.mainForm.LockTransition--;
			// s stays null on Cancel or any other close.
			if (form.ShowDialog() == DialogResult.OK)
			{
				s = form.textBox1.Text;
			}
			form.Dispose();
			return s;
		}

		static public string InputName()
		{
			return ShowForm("Input your name");
		}

		static public string InputEmail()
		{
			return ShowForm("Input yout email");
		}
	}
}
