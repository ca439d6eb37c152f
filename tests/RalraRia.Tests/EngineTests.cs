/*
 * Drives the shared game singleton through whole move sequences. It checks stone counts, cell
 * colours, whose turn it is, passing, the end of the game, undo, high scores and the computer's
 * choice of move. Each test starts with NewGame on the same instance, so no test depends on what
 * an earlier one left behind. Moves are given as x, y pairs.
 */
using System.Drawing;
using RalraRia.Engine;
using Xunit;

namespace RalraRia.Tests
{
	/// <summary>
	/// The rules, through the game that BoardPanel plays (on the UI thread, beside its timer).
	/// </summary>
	public class EngineTests
	{
		static RevGameType game = RevGameType.getInstance();

		/// <summary>
		/// Takes flat x, y pairs and fails the test at the first move that MakeMove refuses with
		/// null.
		/// </summary>
		static void Play(params int[] cells)
		{
			for(int i=0; i<cells.Length; i+=2)
				Assert.NotNull(game.MakeMove(cells[i], cells[i+1]));
		}

		[Fact]
		public void StartPositionOffersFourMoves()
		{
			Ui.Do(delegate
			{
				game.NewGame(RevPlayerKind.Human, RevPlayerKind.Human, 0, 0, true);
				Assert.Equal(2, game.getBoard().getWhiteCount());
				Assert.Equal(2, game.getBoard().getBlackCount());
				Assert.Equal(Board.WHITE, game.FieldColor(3, 3));
				Assert.Equal(Board.BLACK, game.FieldColor(4, 3));
				Assert.Equal(Board.WHITE, game.GetActivePlayerColor());
				int n = 0;
				for(int x=0; x<8; x++)
					for(int y=0; y<8; y++)
						if(game.IsPossibleMove(x, y))
							n++;
				// White, the side to move, has exactly the four usual opening moves, which the
				// next line lists.
				Assert.Equal(4, n);
				Assert.True(game.IsPossibleMove(4, 2) && game.IsPossibleMove(5, 3) && game.IsPossibleMove(2, 4) && game.IsPossibleMove(3, 5));
			});
		}

		[Fact]
		public void MoveFlipsInTwoDirectionsAndIllegalCellsAreRefused()
		{
			Ui.Do(delegate
			{
				game.NewGame(RevPlayerKind.Human, RevPlayerKind.Human, 0, 0, true);
				// An empty corner with nothing to flip, an occupied cell and an off-board cell are
				// all refused. None of them places a stone or passes the turn.
				Assert.Null(game.MakeMove(0, 0));
				Assert.Null(game.MakeMove(3, 3));
				Assert.Null(game.MakeMove(-1, 2));
				Assert.Equal(4, game.getBoard().getWhiteCount()+game.getBoard().getBlackCount());
				Assert.Equal(Board.WHITE, game.GetActivePlayerColor());

				Play(2, 4, 4, 5, 5, 4);
				Assert.Equal(Board.BLACK, game.GetActivePlayerColor());
				// A legal move returns a non-null array. Here the move at (2,3) turns both (3,3)
				// and (3,4) black.
				Assert.Equal(new sbyte[]{44, 45}, game.MakeMove(2, 3));
				Assert.Equal(Board.BLACK, game.FieldColor(3, 3));
				Assert.Equal(Board.BLACK, game.FieldColor(3, 4));
				Assert.Equal(Board.WHITE, game.GetActivePlayerColor());
			});
		}

		[Fact]
		public void SideWithoutMovePassesAndGameEndsWhenNeitherCanMove()
		{
			Ui.Do(delegate
			{
				game.NewGame(RevPlayerKind.Human, RevPlayerKind.Human, 0, 0, true);
				Play(5, 3, 5, 2, 2, 4, 6, 3, 7, 3, 7, 4, 6, 1, 7, 2);
				// White has no move left, so red moves again.
				Assert.False(game.getBoard().hasValidMove(Board.WHITE));
				Assert.Equal(Board.BLACK, game.GetActivePlayerColor());
				Assert.False(game.getGameOver());

				game.NewGame(RevPlayerKind.Human, RevPlayerKind.Human, 0, 0, true);
				// These nine moves leave black with no stones, which ends the game. After that
				// every move is refused.
				Play(2, 4, 2, 5, 2, 6, 5, 4, 5, 3, 6, 2, 6, 4, 3, 5, 7, 1);
				Assert.True(game.getGameOver());
				Assert.Equal(13, game.getBoard().getWhiteCount());
				Assert.Equal(0, game.getBoard().getBlackCount());
				Assert.Null(game.MakeMove(0, 0));
			});
		}

		[Fact]
		public void UndoGoesBackToTheHumansTurn()
		{
			Ui.Do(delegate
			{
				game.NewGame(RevPlayerKind.Human, RevPlayerKind.AlphaBeta, 0, 1, true);
				// Undo on a fresh game leaves the four starting stones.
				game.Undo();
				Assert.Equal(4, game.getBoard().getWhiteCount()+game.getBoard().getBlackCount());

				Play(4, 2);
				Point reply = game.GetAIMove();
				Play(reply.X, reply.Y);
				Play(2, 4);
				// One undo takes back only the last human move and leaves the computer's reply on
				// the board.
				game.Undo();
				Assert.Equal(Board.WHITE, game.GetActivePlayerColor());
				Assert.Equal(Board.EMPTY, game.FieldColor(2, 4));
				Assert.Equal(Board.BLACK, game.FieldColor(reply.X, reply.Y));
				// The computer's reply goes too, or the computer would play again at once.
				game.Undo();
				Assert.Equal(Board.WHITE, game.GetActivePlayerColor());
				Assert.Equal(Board.EMPTY, game.FieldColor(4, 2));
				Assert.Equal(Board.EMPTY, game.FieldColor(reply.X, reply.Y));
			});
		}

		[Fact]
		public void HighScoreOnlyForHumanAgainstComputer()
		{
			Ui.Do(delegate
			{
				game.NewGame(RevPlayerKind.Human, RevPlayerKind.Human, 0, 0, true);
				Assert.Null(game.getHighScore());
				game.NewGame(RevPlayerKind.AlphaBeta, RevPlayerKind.AlphaBeta, 1, 2, true);
				Assert.Null(game.getHighScore());
				Assert.False(HighScores.getHighScores().canAdd(game.getHighScore()));

				game.NewGame(RevPlayerKind.AlphaBeta, RevPlayerKind.Human, 3, 0, true);
				Play(4, 2);
				HighScores.HighScore hs = game.getHighScore();
				// With the computer as white at level 3 and a human as black, a score exists after
				// one move and carries the computer's level.
				Assert.Equal(1, hs.Score);
				Assert.Equal(3, hs.Level);
			});
		}

		[Fact]
		public void ComputerAtLevelOneTakesTheCorner()
		{
			Ui.Do(delegate
			{
				game.NewGame(RevPlayerKind.AlphaBeta, RevPlayerKind.Human, 1, 0, true);
				Play(5, 3, 3, 2, 2, 2, 5, 4, 5, 5, 2, 3, 4, 2, 1, 1, 3, 5, 4, 1);
				// (1,2) would flip more stones; the corner can never be taken back.
				Assert.True(game.IsPossibleMove(1, 2));
				Assert.Equal(new Point(0, 0), game.GetAIMove());
			});
		}
	}
}
