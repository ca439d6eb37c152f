using System;
using System.Linq;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;
using RalraRia.Engine;
using Talvario.Utils;
using Xunit;

namespace RalraRia.Tests
{
	/// <summary>
	/// The board, the buttons and the keys of the main window, as MainForm.Run makes them.
	/// </summary>
	public class GameTests
	{
		static RevGameType game = RevGameType.getInstance();

		/// <summary>
		/// Sets the players as Options does and starts a new game through the New button's handler.
		/// </summary>
		internal static void NewGame(int white, int red)
		{
			AppSettings.WhitePlayer = white;
			AppSettings.RedPlayer = red;
			AppSettings.AnimatePawns = false;
			Ui.Main.New_Click(null, EventArgs.Empty);
		}

		/// <summary>
		/// Presses and releases the stylus on a cell of the board.
		/// </summary>
		internal static void Click(int x, int y)
		{
			MouseEventArgs e = new MouseEventArgs(MouseButtons.Left, 1, x*28+14, y*28+14, 0);
			Ui.Call(Ui.Main.boardPanel, "OnMouseDown", e);
			Ui.Call(Ui.Main.boardPanel, "OnMouseUp", e);
		}

		static int Stones()
		{
			return game.getBoard().getWhiteCount()+game.getBoard().getBlackCount();
		}

		/// <summary>
		/// Waits up to ten seconds for the board's timer to play a move on a board of stones.
		/// </summary>
		static int WaitForMove(int stones)
		{
			int now = stones;
			for(int i=0; i<100 && now==stones; i++)
			{
				Thread.Sleep(100);
				Ui.Do(delegate{now = Stones();});
			}
			return now;
		}

		[Fact]
		public void StartShowsBoardScoreAndSixButtons()
		{
			Ui.Do(delegate
			{
				Assert.True(Ui.Main.Visible);
				Assert.Equal(new Size(240, 294), Ui.Main.ClientSize);
				Assert.Equal(new Rectangle(3, 57, 233, 233), Ui.Main.boardPanel.Bounds);
				Assert.True(Ui.Main.Controls.Contains(Ui.Main.boardPanel));
				Assert.Contains(Ui.Main.Controls.Cast<Control>(), c => c is InfoPanel && c.Bounds==new Rectangle(8, 8, 52, 44));
				string[] ids = Ui.Main.Controls.OfType<BitBtn>().Select(b => b.Text).ToArray();
				Assert.Equal(new string[]{"Undo", "New", "Options", "Help", "High Scores", "About"}, ids);
			});
		}

		[Fact]
		public void ClickOnLegalCellPlaysAndIllegalCellChangesNothing()
		{
			Ui.Do(delegate
			{
				NewGame(0, 0);
				Click(0, 0);
				Assert.Equal(4, Stones());
				Assert.Equal(Board.WHITE, game.GetActivePlayerColor());

				AppSettings.AnimatePawns = true;
				Click(4, 2);
				Assert.Equal(Board.WHITE, game.FieldColor(4, 2));
				Assert.Equal(Board.WHITE, game.FieldColor(4, 3));
				Assert.Equal(Board.BLACK, game.GetActivePlayerColor());

				// The keys: Left from (4,2) to (3,2), Return plays it for red. The arrow goes
				// through PreProcessMessage as the message loop sends it, and stays on the board.
				Ui.Main.boardPanel.Focus();
				Message left = Message.Create(Ui.Main.boardPanel.Handle, 0x0100, (IntPtr)Keys.Left, IntPtr.Zero);
				Assert.False(Ui.Main.boardPanel.PreProcessMessage(ref left));
				Assert.True(Ui.Main.boardPanel.Focused);
				Ui.Call(Ui.Main.boardPanel, "OnKeyDown", new KeyEventArgs(Keys.Left));
				Ui.Call(Ui.Main.boardPanel, "OnKeyDown", new KeyEventArgs(Keys.Return));
				Assert.Equal(Board.BLACK, game.FieldColor(3, 2));
				Assert.Equal(Board.WHITE, game.GetActivePlayerColor());
			});
		}

		[Fact]
		public void ComputerPlaysOnTheTimer()
		{
			Ui.Do(delegate{NewGame(1, 0);});
			WaitForMove(4);
			Ui.Do(delegate
			{
				Assert.Equal(4, game.getBoard().getWhiteCount());
				Assert.Equal(Board.BLACK, game.GetActivePlayerColor());
			});
		}

		[Fact]
		public void UndoTakesBackTheComputersReplyAndNewStartsAfresh()
		{
			Ui.Do(delegate{NewGame(0, 3); Click(4, 2);});
			Assert.Equal(6, WaitForMove(5));
			Ui.Do(delegate
			{
				Ui.Main.Undo_Click(null, EventArgs.Empty);
				Assert.Equal(4, Stones());
				Assert.Equal(Board.EMPTY, game.FieldColor(4, 2));
				Assert.Equal(Board.WHITE, game.GetActivePlayerColor());

				Click(5, 3);
				NewGame(2, 0);
				Assert.Equal(4, Stones());
				Assert.Equal(Board.EMPTY, game.FieldColor(5, 3));
				Assert.Equal(RevPlayerKind.AlphaBeta, game.ActivePlayer().Kind());
				Assert.Equal(2, game.ActivePlayer().Level);
				NewGame(0, 0);
			});
		}

		[Fact]
		public void F1MovesFocusAndF2Closes()
		{
			Ui.Do(delegate
			{
				bool closing = false;
				System.ComponentModel.CancelEventHandler keepOpen = delegate(object s, System.ComponentModel.CancelEventArgs e){closing = true; e.Cancel = true;};
				Ui.Main.boardPanel.Focus();
				Ui.Call(Ui.Main.boardPanel, "ProcessKeyPreview", new object[]{Message.Create(Ui.Main.boardPanel.Handle, 0x0101, (IntPtr)Keys.F1, IntPtr.Zero)});
				Assert.False(Ui.Main.boardPanel.Focused);

				Ui.Main.Closing += keepOpen;
				Ui.Call(Ui.Main.boardPanel, "ProcessKeyPreview", new object[]{Message.Create(Ui.Main.boardPanel.Handle, 0x0101, (IntPtr)Keys.F2, IntPtr.Zero)});
				Ui.Main.Closing -= keepOpen;
				Assert.True(closing);
			});
		}
	}
}
