/*
 * Options dialog that edits the player choices and display settings kept in AppSettings. The
 * constructor builds the controls, then PostInitialize styles them, fills the player lists, lays
 * out the bottom-right buttons and loads the current settings into the controls. While open, the
 * dialog hides its parent form and shows it again on close. OK writes every control back to
 * AppSettings, offers a new game when either player changed, calls AppSettings.Update and sets
 * DialogResult. Cancel only sets DialogResult, so nothing is written.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace RalraRia
{
	public class OptionsForm : Form
	{
        /// <summary>
        /// Pixel spacing used for button margins, combo right margins and the inset of the
        /// separator lines.
        /// </summary>
        static readonly int GRIDSIZE = 8;

        /// <summary>
        /// Stays null when the form is built through the parameterless constructor alone; OnLoad
        /// and OnClosed then leave every other form alone.
        /// </summary>
        Form parentForm = null;
        /// <summary>
        /// Static and shared by all instances; it draws the three separator lines in the system
        /// active-caption colour.
        /// </summary>
        static readonly Pen blackPen = new Pen(SystemColors.ActiveCaption);

        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label lbGame;
        private System.Windows.Forms.Label lbPlaying;
        private System.Windows.Forms.Button btCancel;
        private System.Windows.Forms.Button btOK;
        private System.Windows.Forms.ComboBox RedPlayer;
        private System.Windows.Forms.ComboBox WhitePlayer;
        private System.Windows.Forms.CheckBox PlaySounds;
        private System.Windows.Forms.CheckBox AnimatePawns;
        private System.Windows.Forms.CheckBox ShowAvailableMoves;
        private System.Windows.Forms.CheckBox ShowOpponentMoves;
        private System.Windows.Forms.ComboBox AnimType;

        /// <summary>
        /// InitializeComponent must run before PostInitialize, which reads and moves the controls
        /// it creates.
        /// </summary>
        protected OptionsForm()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

            //
            // Initialize Components after c'ctor specific init code
            //
            PostInitialize();
		}

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
		{
			// lbGame and lbPlaying share the bold font made in PostInitialize.
			if (disposing) lbGame.Font.Dispose();
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this.PlaySounds = new System.Windows.Forms.CheckBox();
            this.AnimatePawns = new System.Windows.Forms.CheckBox();
            this.ShowAvailableMoves = new System.Windows.Forms.CheckBox();
            this.ShowOpponentMoves = new System.Windows.Forms.CheckBox();
            this.lbGame = new System.Windows.Forms.Label();
            this.lbPlaying = new System.Windows.Forms.Label();
            this.WhitePlayer = new System.Windows.Forms.ComboBox();
            this.RedPlayer = new System.Windows.Forms.ComboBox();
            this.label3 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.btCancel = new System.Windows.Forms.Button();
            this.btOK = new System.Windows.Forms.Button();
            this.AnimType = new System.Windows.Forms.ComboBox();
            // 
            // PlaySounds
            // 
            this.PlaySounds.Location = new System.Drawing.Point(16, 136);
            this.PlaySounds.Size = new System.Drawing.Size(168, 20);
            this.PlaySounds.Text = "Play sounds";
            // 
            // AnimatePawns
            // 
            this.AnimatePawns.Location = new System.Drawing.Point(16, 208);
            this.AnimatePawns.Size = new System.Drawing.Size(104, 20);
            this.AnimatePawns.Text = "Animate pawns";
            this.AnimatePawns.CheckStateChanged += new System.EventHandler(this.AnimatePawns_CheckStateChanged);
            // 
            // ShowAvailableMoves
            // 
            this.ShowAvailableMoves.Location = new System.Drawing.Point(16, 160);
            this.ShowAvailableMoves.Size = new System.Drawing.Size(152, 20);
            this.ShowAvailableMoves.Text = "Show available moves";
            // 
            // ShowOpponentMoves
            // 
            this.ShowOpponentMoves.Location = new System.Drawing.Point(16, 184);
            this.ShowOpponentMoves.Size = new System.Drawing.Size(152, 20);
            this.ShowOpponentMoves.Text = "Show opponent moves";
            // 
            // lbGame
            // 
            this.lbGame.Location = new System.Drawing.Point(8, 112);
            this.lbGame.Size = new System.Drawing.Size(100, 18);
            this.lbGame.Text = "Game Options";
            // 
            // lbPlaying
            // 
            this.lbPlaying.Location = new System.Drawing.Point(8, 8);
            this.lbPlaying.Size = new System.Drawing.Size(144, 18);
            this.lbPlaying.Text = "Playing Options";
            // 
            // WhitePlayer
            // 
            this.WhitePlayer.Location = new System.Drawing.Point(96, 36);
            this.WhitePlayer.Size = new System.Drawing.Size(128, 21);
            // 
            // RedPlayer
            // 
            this.RedPlayer.Location = new System.Drawing.Point(96, 60);
            this.RedPlayer.Size = new System.Drawing.Size(128, 21);
            // 
            // label3
            // 
            this.label3.Location = new System.Drawing.Point(16, 39);
            this.label3.Size = new System.Drawing.Size(72, 16);
            this.label3.Text = "White player";
            // 
            // label4
            // 
            this.label4.Location = new System.Drawing.Point(16, 63);
            this.label4.Size = new System.Drawing.Size(72, 16);
            this.label4.Text = "Red player";
            // 
            // btCancel
            // 
            this.btCancel.Location = new System.Drawing.Point(160, 272);
            this.btCancel.Size = new System.Drawing.Size(64, 20);
            this.btCancel.Text = "Cancel";
            this.btCancel.Click += new System.EventHandler(this.btCancel_Click);
            // 
            // btOK
            // 
            this.btOK.Location = new System.Drawing.Point(88, 272);
            this.btOK.Size = new System.Drawing.Size(64, 20);
            this.btOK.Text = "OK";
            this.btOK.Click += new System.EventHandler(this.btOK_Click);
            // 
            // AnimType
            // 
            this.AnimType.Items.Add("Rotation");
            this.AnimType.Items.Add("Fade out");
            this.AnimType.Location = new System.Drawing.Point(128, 208);
            this.AnimType.Size = new System.Drawing.Size(96, 21);
            // 
            // OptionsForm
            // 
            this.ClientSize = new System.Drawing.Size(240, 294);
            this.Controls.Add(this.AnimType);
            this.Controls.Add(this.PlaySounds);
            this.Controls.Add(this.AnimatePawns);
            this.Controls.Add(this.ShowAvailableMoves);
            this.Controls.Add(this.ShowOpponentMoves);
            this.Controls.Add(this.lbGame);
            this.Controls.Add(this.lbPlaying);
            this.Controls.Add(this.WhitePlayer);
            this.Controls.Add(this.RedPlayer);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.btCancel);
            this.Controls.Add(this.btOK);

        }
		#endregion


        /// <summary>
        /// With ClientSize 240x294 and 64x20 buttons, Cancel lands at (168, 266) and OK at (96,
        /// 266). The combos end 16 px from the right edge, e.g. WhitePlayer at left 96 gets width
        /// 128.
        /// </summary>
        private void PostInitialize()
        {
            // One bold font is shared by both labels; Dispose frees it once, through lbGame.
            lbGame.Font = new Font(this.Font.Name, this.Font.Size, FontStyle.Bold);
            lbPlaying.Font = lbGame.Font;

            // SelectedIndex is what gets stored in AppSettings, so the order of these entries
            // fixes what each stored number means.
            WhitePlayer.Items.Add("Human");
            WhitePlayer.Items.Add("AI Beginner");
            WhitePlayer.Items.Add("AI Advanced");
            WhitePlayer.Items.Add("AI Expert");

            // RedPlayer gets the same entries in the same order, so both sides use the same index
            // meanings.
            copyAllItems(WhitePlayer, RedPlayer);

            // move buttons to proper location
            btCancel.Location = new Point(ClientSize.Width - btCancel.Width - GRIDSIZE,
                ClientSize.Height - btCancel.Height - GRIDSIZE);
            btOK.Location = new Point(btCancel.Left - btOK.Width - GRIDSIZE, btCancel.Top);
            // resize combos to fit our space
            WhitePlayer.Width = ClientSize.Width - WhitePlayer.Left - 2 * GRIDSIZE;
            RedPlayer.Width = ClientSize.Width - RedPlayer.Left - 2 * GRIDSIZE;
            AnimType.Width = ClientSize.Width - AnimType.Left - 2 * GRIDSIZE;

            // Runs last, after the lists are filled, so the SelectedIndex assignments have entries
            // to select.
            SettingsToControls();
        }

        /// <summary>
        /// Clears the target first, so repeated calls do not duplicate entries; the item objects
        /// themselves are added to c2, not new ones.
        /// </summary>
        void copyAllItems(ComboBox c1, ComboBox c2)
        {
            c2.Items.Clear();
            foreach (object o in c1.Items) c2.Items.Add(o);
        }

        /// <summary>
        /// Chains to the parameterless constructor so the controls exist before the parent's
        /// caption is copied.
        /// </summary>
        public OptionsForm(Form parentForm) : this()
        {
            this.parentForm = parentForm;
            this.Text = parentForm.Text;
        }

        #region Form event handlers

        /// <summary>
        /// Hides the parent so the dialog appears in its place; off Windows CE it also takes the
        /// parent's screen position.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            if (this.parentForm != null)
            {
                this.parentForm.Visible = false;
                if (!MainForm.WINCE)
                {
                    this.Location = this.parentForm.Location;
                }
            }
            base.OnLoad(e);
        }

        /// <summary>
        /// Shows the parent again whichever button closed the dialog.
        /// </summary>
        protected override void OnClosed(EventArgs e)
        {
            if (this.parentForm != null) this.parentForm.Visible = true;
            base.OnClosed(e);
        }

        /// <summary>
        /// Draws three full-width lines inset by GRIDSIZE: under lbPlaying (y 26 with the designer
        /// layout), under lbGame (y 130) and GRIDSIZE above the buttons (y 258 once Cancel is at
        /// 266).
        /// </summary>
        protected override void OnPaintBackground(PaintEventArgs e)
        {
            base.OnPaintBackground (e);

            int left = GRIDSIZE, top;
            top = lbPlaying.Bounds.Bottom;
            e.Graphics.DrawLine(blackPen, left, top, ClientSize.Width - left, top);
            top = lbGame.Bounds.Bottom;
            e.Graphics.DrawLine(blackPen, left, top, ClientSize.Width - left, top);
            top = this.btCancel.Top - GRIDSIZE;
            e.Graphics.DrawLine(blackPen, left, top, ClientSize.Width - left, top);
        }
    
        #endregion Form event handlers


        /// <summary>
        /// Stored values are used directly as list indices, so each must be -1 or within the list.
        /// </summary>
        void SettingsToControls()
        {
            WhitePlayer.SelectedIndex = AppSettings.WhitePlayer;
            RedPlayer.SelectedIndex = AppSettings.RedPlayer;

            PlaySounds.Checked = AppSettings.PlaySounds;
            AnimatePawns.Checked = AppSettings.AnimatePawns;
            AnimType.SelectedIndex = AppSettings.AnimType;
            ShowAvailableMoves.Checked = AppSettings.ShowAvailableMoves;
            ShowOpponentMoves.Checked = AppSettings.ShowOpponentMoves;

            // Called directly because setting Checked to its current value raises no event, which
            // would leave AnimType's enabled state out of step.
            AnimatePawns_CheckStateChanged(this, null);
        }

        /// <summary>
        /// Returns true when players where changed.
        /// </summary>
        /// <returns></returns>
        bool ControlsToSettings()
        {
            // Compared before the assignments below overwrite the stored players.
            bool enginesChanged = 
                AppSettings.WhitePlayer != WhitePlayer.SelectedIndex ||
                AppSettings.RedPlayer != RedPlayer.SelectedIndex;

            AppSettings.WhitePlayer = WhitePlayer.SelectedIndex;
            AppSettings.RedPlayer = RedPlayer.SelectedIndex;

            AppSettings.PlaySounds = PlaySounds.Checked;
            AppSettings.AnimatePawns = this.AnimatePawns.Checked;
            AppSettings.AnimType = this.AnimType.SelectedIndex;
            AppSettings.ShowAvailableMoves = this.ShowAvailableMoves.Checked;
            AppSettings.ShowOpponentMoves = this.ShowOpponentMoves.Checked;

            return enginesChanged;
        }

        #region Control event handlers

        /// <summary>
        /// Setting DialogResult closes a form shown with ShowDialog; no settings are written on
        /// this path.
        /// </summary>
        private void btCancel_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
        }

        /// <summary>
        /// Settings are written first, so a new game started from here already sees the new
        /// players. It starts while this dialog is still open and before AppSettings.Update runs.
        /// </summary>
        private void btOK_Click(object sender, EventArgs e)
        {
            if (ControlsToSettings()) // engines were changed
            {
                if (MessageBox.Show("Do you want to start a new game?",
                    this.Text, MessageBoxButtons.YesNo, MessageBoxIcon.Question,
                    MessageBoxDefaultButton.Button1) == DialogResult.Yes)
                {
                    MainForm.mainForm.New_Click(null, EventArgs.Empty);
                }
            }
            AppSettings.Update();

            DialogResult = DialogResult.OK;
        }

        /// <summary>
        /// The animation type can only be edited while pawn animation is on.
        /// </summary>
        private void AnimatePawns_CheckStateChanged(object sender, System.EventArgs e) 
        {
            AnimType.Enabled = AnimatePawns.Checked;
        }

        #endregion Control event handlers
    }
}
