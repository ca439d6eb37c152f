/*
 * Opens the options, high-scores, name-input and about forms as the main form's handlers do, and
 * checks what each one saves, shows and hides. Settings and high scores are shared statics, so
 * tests reset them first or put them back afterwards. Reload clears the cached high-score list
 * through reflection, so the stored data is read again.
 */
using System;
using System.Collections;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

namespace RalraRia.Tests
{
	/// <summary>
	/// Options, high scores, the end of a game and About, as the buttons open them.
	/// </summary>
	public class SettingsTests
	{
		static readonly string settingsFile = Path.Combine(Path.GetDirectoryName(typeof(AppSettings).Assembly.Location), "RalraRia.settings");

		/// <summary>
		/// Forgets the loaded high scores, so the next use reads AppSettings.HighScores again.
		/// </summary>
		internal static HighScores Reload()
		{
			typeof(HighScores).GetField("m_highScores", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
			return HighScores.getHighScores();
		}

		static Button FindButton(Form f, string text)
		{
			return f.Controls.OfType<Button>().First(b => b.Text==text);
		}

		[Fact]
		public void OptionsOkSavesAndOffersNewGameWhenPlayersChange()
		{
			ArrayList seen = null;
			Ui.Do(delegate
			{
				GameTests.NewGame(0, 1);
				seen = Ui.Do(delegate{Ui.Main.Options_Click(null, EventArgs.Empty);}, delegate(Form f)
				{
					if(f is OptionsForm)
					{
						((ComboBox)Ui.Field(f, "WhitePlayer")).SelectedIndex = 2;
						((CheckBox)Ui.Field(f, "ShowOpponentMoves")).Checked = false;
						// Changing the white player makes OK ask whether to start a new game.
						// Answering No keeps the current game, but the options are still saved to
						// the settings file.
						FindButton(f, "OK").PerformClick();
					}
					else
						f.DialogResult = DialogResult.No;
				});
			});
			Assert.Equal(2, seen.Count);
			Assert.Equal("Do you want to start a new game?", Ui.Field(seen[1], "msgbox_text"));
			Assert.Equal(2, AppSettings.WhitePlayer);
			string[] lines = File.ReadAllLines(settingsFile);
			Assert.Contains("WhitePlayer=2", lines);
			Assert.Contains("ShowOpponentMoves=False", lines);

			seen = Ui.Do(delegate{Ui.Main.Options_Click(null, EventArgs.Empty);}, delegate(Form f)
			{
				((ComboBox)Ui.Field(f, "WhitePlayer")).SelectedIndex = 0;
				// Cancel discards the changed combo box, so WhitePlayer stays 2 and the main form
				// is shown again.
				FindButton(f, "Cancel").PerformClick();
			});
			Assert.Single(seen);
			Assert.Equal(2, AppSettings.WhitePlayer);
			Assert.True(Ui.Main.Visible);
			// Puts back the values the first half changed, for the tests that follow.
			AppSettings.WhitePlayer = 0;
			AppSettings.ShowOpponentMoves = true;
		}

		[Fact]
		public void HighScoresAreOrderedCappedAndStored()
		{
			AppSettings.HighScores = "";
			HighScores scores = Reload();
			Assert.Equal(0, scores.Count);
			// Scores 5, 10, and so on up to 50 go in. Afterwards p10 leads and p2, with 10, is at
			// index 8.
			for(byte i=1; i<=10; i++)
				scores.Add(new HighScores.HighScore("p"+i, (byte)(i*5), 1));
			Assert.Equal(HighScores.MAX_HIGHSCORES, scores.Count);
			Assert.Equal("p10", scores[0].Name);
			Assert.Equal("p2", scores[8].Name);
			// A 10 only ties the lowest kept score and would rank after it, so a full list has no
			// room for it.
			Assert.False(scores.canAdd(new HighScores.HighScore("low", 10, 1)));
			// An equal total goes after the existing ones.
			Assert.Equal(1, scores.Add(new HighScores.HighScore("again", 50, 1)));
			Assert.Equal("p10", scores[0].Name);

			// Reading back from AppSettings.HighScores shows the list was stored, with the tied
			// score in second place.
			scores = Reload();
			Assert.Equal(HighScores.MAX_HIGHSCORES, scores.Count);
			Assert.Equal("again", scores[1].Name);
			Assert.Equal(50, scores[1].Score);

			char[] stored = AppSettings.HighScores.ToCharArray();
			// Changing one character of the stored text makes the whole list load as empty.
			stored[12] = (stored[12]=='A')?'B':'A';
			AppSettings.HighScores = new string(stored);
			Assert.Equal(0, Reload().Count);
		}

		[Fact]
		public void OnlineCodeNeverHoldsOOrZero()
		{
			for(int score=0; score<=64; score++)
			{
				for(byte level=0; level<=4; level++)
				{
					// Covers every score from 0 to 64 with levels 0 to 4 and names of 0 to 11
					// characters.
					string code = new HighScores.HighScore(new string('n', score%12), (byte)score, level).OnlineCode;
					Assert.DoesNotContain("O", code);
					Assert.DoesNotContain("0", code);
				}
			}
		}

		[Fact]
		public void UnregisteredGameEndShowsAbout()
		{
			ArrayList seen = null;
			Ui.Do(delegate
			{
				GameTests.NewGame(0, 0);
				// This is the same sequence that wipes out black in EngineTests, and the last
				// click ends the game.
				int[] moves = new int[]{2, 4, 2, 5, 2, 6, 5, 4, 5, 3, 6, 2, 6, 4, 3, 5};
				for(int i=0; i<moves.Length; i+=2)
					GameTests.Click(moves[i], moves[i+1]);
				seen = Ui.Do(delegate{GameTests.Click(7, 1);}, delegate(Form f){f.Close();});
			});
			Assert.Single(seen);
			Assert.IsType<AboutForm>(seen[0]);
		}

		[Fact]
		public void NamedHighScoreIsStoredAndShownSelected()
		{
			AppSettings.HighScores = "";
			Reload();
			ArrayList seen = null;
			ListView list = null;
			Ui.Do(delegate
			{
				string name = null;
				Ui.Do(delegate{name = InputForm.InputName();}, delegate(Form f)
				{
					((TextBox)Ui.Field(f, "textBox1")).Text = "Ann";
					FindButton(f, "OK").PerformClick();
				});
				Assert.Equal("Ann", name);
				HighScores.getHighScores().Add(new HighScores.HighScore(name, 40, 2));
				// The 50 ranks above the 40, so Add returns index 0, which the dialog shows
				// selected.
				Ui.Main.LastHighScoreIndex = HighScores.getHighScores().Add(new HighScores.HighScore("Bob", 50, 2));
				seen = Ui.Do(delegate{Ui.Main.High_Scores_Click(null, EventArgs.Empty);}, delegate(Form f)
				{
					list = (ListView)Ui.Field(f, "lvScores");
					f.Close();
				});
			});
			Assert.Equal(2, Reload().Count);
			Assert.Equal(new string[]{"Bob", "Ann"}, list.Items.Cast<ListViewItem>().Select(i => i.Text).ToArray());
			Assert.Equal(0, list.SelectedIndices[0]);
			Assert.Equal("707", list.Items[0].SubItems[1].Text);
		}

		[Fact]
		public void AboutNamesTheGameAndOkCloses()
		{
			string[] texts = null;
			bool mainShown = true;
			ArrayList seen = Ui.Do(delegate{Ui.Main.About_Click(null, EventArgs.Empty);}, delegate(Form f)
			{
				// Read while About is open: the main form must be hidden then and visible again
				// after OK.
				mainShown = Ui.Main.Visible;
				texts = f.Controls.Cast<Control>().Where(c => c.Visible).Select(c => c.Text).ToArray();
				FindButton(f, "OK").PerformClick();
			});
			Assert.Single(seen);
			Assert.False(mainShown);
			Assert.Equal(new string[]{"RalraRia", "Reversi (Othello)", "Not registered version!", "OK"}, texts);
			Assert.True(Ui.Main.Visible);
		}
	}
}
