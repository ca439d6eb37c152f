/*
 * Exercises the help command and the high-scores dialog's link, clear and upload buttons. It
 * counts the forms each action opens and reads their message texts. WithHighScores gives every
 * scores test the same starting list of one stored score.
 */
using System;
using System.Collections;
using System.IO;
using System.Windows.Forms;
using Xunit;

namespace RalraRia.Tests
{
	/// <summary>
	/// Help, the scores link and the upload, which end in the coredll and score-server stand-ins.
	/// </summary>
	public class HostTests
	{
		[Fact]
		public void HelpOpensTheFileBesideTheProgramOrSaysItIsMissing()
		{
			ArrayList seen = Ui.Do(MainForm.HelpFileShow, delegate(Form f){f.Close();});
			Assert.Empty(seen);

			string help = Path.Combine(Path.GetDirectoryName(typeof(MainForm).Assembly.Location), "RalraRia.htm");
			// The help file is moved aside so that it is missing. The finally block moves it back
			// even if the call throws, so later tests still find it.
			File.Move(help, help+".away");
			try
			{
				seen = Ui.Do(MainForm.HelpFileShow, delegate(Form f){f.Close();});
			}
			finally
			{
				File.Move(help+".away", help);
			}
			// Only the run with the file missing opens a form.
			Assert.Single(seen);
			Assert.Equal("Cannot find help file! Please reinstall the application!", Ui.Field(seen[0], "msgbox_text"));
		}

		/// <summary>
		/// Opens High Scores with one stored score and lets scores act on the open form.
		/// </summary>
		static ArrayList WithHighScores(Action<Form> scores)
		{
			AppSettings.HighScores = "";
			SettingsTests.Reload().Add(new HighScores.HighScore("Eve & Co", 33, 3));
			ArrayList seen = null;
			Ui.Do(delegate
			{
				// No row is preselected, so the first upload click in the upload test finds no
				// selection.
				Ui.Main.LastHighScoreIndex = -1;
				seen = Ui.Do(delegate{Ui.Main.High_Scores_Click(null, EventArgs.Empty);}, delegate(Form f)
				{
					if(f is HighScoresForm)
					{
						scores(f);
						f.Close();
					}
					else
						f.DialogResult = DialogResult.Yes;
				});
			});
			return seen;
		}

		[Fact]
		public void ScoresLinkOpensThePage()
		{
			Assert.Single(WithHighScores(delegate(Form f){Ui.Call(f, "URL_MouseDown", null, null);}));
		}

		[Fact]
		public void ClearEmptiesTheListAfterYes()
		{
			ListView list = null;
			ArrayList seen = WithHighScores(delegate(Form f)
			{
				Ui.Call(f, "btClear_Click", null, EventArgs.Empty);
				list = (ListView)Ui.Field(f, "lvScores");
			});
			// The scores form and the confirmation.
			Assert.Equal(2, seen.Count);
			Assert.Equal(0, HighScores.getHighScores().Count);
			Assert.Equal("No High Scores!", list.Items[0].Text);
			Assert.Single(list.Items);
		}

		[Fact]
		public void UploadPostsTheSelectedScoreAndShowsTheAnswer()
		{
			ArrayList seen = WithHighScores(delegate(Form f)
			{
				Ui.Call(f, "btUpload_Click", null, EventArgs.Empty);
				((ListView)Ui.Field(f, "lvScores")).Items[0].Selected = true;
				Ui.Call(f, "btUpload_Click", null, EventArgs.Empty);
			});
			// The scores form, the prompt to select a score, then the server's answer.
			Assert.Equal(3, seen.Count);
			Assert.Equal("Please click a score in order to upload it!", Ui.Field(seen[1], "msgbox_text"));
			Assert.Matches("^Eve & Co, your score 493 is number [0-9]+ of [0-9]+\\.$", (string)Ui.Field(seen[2], "msgbox_text"));
			Assert.Equal("Web Server Message", ((Form)seen[2]).Text);
		}
	}
}
