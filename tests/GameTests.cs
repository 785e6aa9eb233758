using System;
using System.Linq;
using UnityEngine;
using Xunit;

// The engine stand-in's scene is one for the whole process, as Unity's is.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class GameTests
{
    /// <summary>
    /// A new game, and the letter (R or B) of the player who moves first.
    /// </summary>
    internal static Host Start(out char first)
    {
        var host = new Host();
        // The turn text starts with Red or Blue, so its first letter is R or B.
        first = host.play.whosturn.text[0];
        return host;
    }

    /// <summary>
    /// Each character is typed as a line of its own.
    /// </summary>
    internal static void Play(Host host, string lines)
    {
        foreach (char line in lines)
        {
            // A space becomes a blank line, which only lets time pass.
            host.Handle(line.ToString());
        }
    }

    /// <summary>
    /// The board as the screen shows it, with x for the first player's pieces and o for the other's.
    /// </summary>
    internal static string[] Board(Host host, char first)
    {
        // The board is the last six lines Show prints.
        return host.Show().Split('\n', StringSplitOptions.RemoveEmptyEntries)[^6..]
            .Select(row => new string(row.Select(c => c == '.' ? '.' : c == first ? 'x' : 'o').ToArray())).ToArray();
    }

    [Fact]
    public void PiecesStackFromTheBottomInAlternatingColoursAndTheTurnPasses()
    {
        Host host = Start(out char first);
        string firstTurn = host.play.whosturn.text;
        string secondTurn = first == 'R' ? "Blue Players turn" : "Red Players turn";
        host.Handle("4");
        Assert.Equal(secondTurn, host.play.whosturn.text);
        host.Handle("4");
        Assert.Equal(firstTurn, host.play.whosturn.text);
        host.Handle("3");
        Assert.Equal(secondTurn, host.play.whosturn.text);
        // Index 3 is column 4: the first player's pieces fill columns 3 and 4 of the bottom row,
        // and the second's sits on column 4.
        Assert.Equal(new[] { ".......", ".......", ".......", ".......", "...o...", "..xx..." }, Board(host, first));
    }

    [Fact]
    public void AFullColumnIgnoresItsKey()
    {
        Host host = Start(out char first);
        // Six pieces fill column 1, leaving the first player to move.
        Play(host, "111111");
        string turn = host.play.whosturn.text;
        host.Handle("1");
        Assert.Equal(turn, host.play.whosturn.text);
        host.Handle("2");
        Assert.Equal(new[] { "o......", "x......", "o......", "x......", "o......", "xx....." }, Board(host, first));
    }

    /// <summary>
    /// The moves give the first player four down column 4, along the bottom row, and up each
    /// diagonal.
    /// </summary>
    [Theory]
    [InlineData("4343434")]
    [InlineData("1122334")]
    [InlineData("12233434474")]
    [InlineData("76654554414")]
    public void FourInARowInEachDirectionWinsOnceAndEndsTheGame(string moves)
    {
        Host host = Start(out char first);
        Play(host, moves);
        string[] board = Board(host, first);
        Assert.Equal("CONGRATULATIONS!", host.play.whosturn.text);
        Assert.Contains((first == 'R' ? "Red" : "Blue") + " Player Wins!\nbuttons: new quit\n", host.Show());
        // A key after the win and a blank line: the board stays and the score counts the win once.
        Play(host, "1 ");
        Assert.Equal(board, Board(host, first));
        Assert.Equal(first == 'R' ? "R: 1 B: 0" : "R: 0 B: 1", host.play.score.text);
    }

    [Fact]
    public void AFullBoardWithNoFourIsATie()
    {
        Host host = Start(out char first);
        // This order fills all 42 cells without four in a line for either player.
        Play(host, "111111222222333333544444455555666666777777");
        Assert.Equal("Better luck next time", host.play.whosturn.text);
        Assert.Contains("It's a tie!\nbuttons: new quit\n", host.Show());
        host.Handle("u");
        Assert.DoesNotContain("It's a tie!", host.Show());
    }

    [Fact]
    public void PauseRefusesKeysUntilResume()
    {
        Host host = Start(out char first);
        host.Handle("p");
        host.Handle("4");
        Assert.Contains("Paused\nbuttons: resume new quit\n", host.Show());
        Assert.All(Board(host, first), row => Assert.Equal(".......", row));
        host.Handle("resume");
        host.Handle("4");
        Assert.DoesNotContain("Paused", host.Show());
        Assert.Contains("buttons:\n", host.Show());
        Assert.Equal("...x...", Board(host, first)[5]);
    }

    [Fact]
    public void EscTogglesFullscreen()
    {
        // Screen.fullScreen is static and outlives each Host, so it is compared with its value
        // before.
        Host host = Start(out _);
        bool before = Screen.fullScreen;
        host.Handle("esc");
        Assert.Equal(!before, Screen.fullScreen);
        host.Handle("esc");
        Assert.Equal(before, Screen.fullScreen);
    }

    [Fact]
    public void QuitEndsTheProgramOnlyWhileItsButtonIsShown()
    {
        Host host = Start(out _);
        host.Handle("quit");
        Assert.False(host.quit);
        host.Handle("p");
        host.Handle("quit");
        Assert.True(host.quit);
    }

    [Fact]
    public void UndoTakesBackTheLastPieceAndHandsBackTheTurn()
    {
        Host host = Start(out char first);
        string firstTurn = host.play.whosturn.text;
        host.Handle("u");
        Assert.Equal(firstTurn, host.play.whosturn.text);
        host.Handle("4");
        host.Handle("u");
        Assert.Equal(firstTurn, host.play.whosturn.text);
        Assert.All(Board(host, first), row => Assert.Equal(".......", row));
        host.Handle("4");
        Assert.Equal("...x...", Board(host, first)[5]);
    }

    [Fact]
    public void UndoAfterTheTopLeftCellIsFilledTakesBackTheLastMovesInOrder()
    {
        Host host = Start(out char first);
        Play(host, "1111112u");
        // The piece in column 2 is taken back first.
        Assert.Equal(new[] { "o......", "x......", "o......", "x......", "o......", "x......" }, Board(host, first));
        host.Handle("u");
        Assert.Equal(new[] { ".......", "x......", "o......", "x......", "o......", "x......" }, Board(host, first));
        host.Handle("u");
        Assert.Equal(new[] { ".......", ".......", "o......", "x......", "o......", "x......" }, Board(host, first));
        Play(host, "11");
        Assert.Equal(new[] { "o......", "x......", "o......", "x......", "o......", "x......" }, Board(host, first));
    }

    [Fact]
    public void UndoOfTheWinningPieceTakesBackTheWinSoTheNextWinScores()
    {
        Host host = Start(out char first);
        Play(host, "4343434u");
        Assert.DoesNotContain("Player Wins!", host.Show());
        Assert.Equal("R: 0 B: 0", host.play.score.text);
        // Column 3 already holds three of the second player's pieces from the earlier moves, so
        // their next piece there wins.
        Play(host, "13");
        Assert.Contains((first == 'R' ? "Blue" : "Red") + " Player Wins!", host.Show());
        Assert.Equal(first == 'R' ? "R: 0 B: 1" : "R: 1 B: 0", host.play.score.text);
    }
}
