/*
 * Unit tests for GameData run a board through its public fields and methods with no window. Each
 * test builds a board from an OptionsData object and replaces the randomly placed mines with a
 * known layout. It then sets status fields directly before calling UncoverHex, ClearAroundHex,
 * FindHex, GetNeighbors or ElapsedTime. GameData keeps the OptionsData it was built with, so
 * editing those options and calling CreateHexArrayFromOptions again rebuilds the board. The
 * default options give a 12 by 8 board, and the coordinates below rely on that.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Hexagonal_Minesweeper_2019;
using Xunit;

public class GameDataTests
{
    // A won or lost game saves statistics through MainWindow.AppDataDir, which needs WPF, so
    // these boards are laid out so that no move ends the game.
    private static GameData NewGameWithMinesAt(int numMines, params (int col, int row)[] mines)
    {
        // The mine counters come from numMines and not from the layout placed afterwards, so tests
        // keep this count equal to the mines they end up placing.
        GameData game = new GameData(new OptionsData { numMines = numMines }, new StatisticsData(true));
        game.CreateHexArrayFromOptions();
        // CreateHexArrayFromOptions places mines of its own, so every hex is reset and only the
        // listed coordinates keep a mine.
        foreach (GameData.Hex hex in AllHexes(game))
            hex.hasMine = mines.Contains((hex.Col, hex.Row));
        return game;
    }

    private static IEnumerable<GameData.Hex> AllHexes(GameData game)
    {
        // Yields the hexes column by column, covering every hex of the current board size.
        for (int c = 0; c < game.HexesWide; c++)
            for (int r = 0; r < game.HexesHigh; r++)
                yield return game.GetHex(c, r);
    }

    private static (int, int)[] Coords(IEnumerable<GameData.Hex> hexes)
    {
        // Sorting by column and then by row lets neighbour lists be compared with Assert.Equal in
        // whatever order GetNeighbors returns them.
        return hexes.Select(h => (h.Col, h.Row)).OrderBy(p => p).ToArray();
    }

    [Fact]
    public void NewGame_LaysOutTheOptionsBoardWithExactlyItsMinesAndResetsCounters()
    {
        OptionsData options = new OptionsData();
        GameData game = new GameData(options, new StatisticsData(true));
        game.CreateHexArrayFromOptions();
        // Every field the rebuild must clear is left in a non-default state, so each assertion
        // below shows a reset rather than an initial value.
        game.GetHex(0, 0).covered = GameData.HexStatus.UNCOVERED;
        game.gamePlayStatus = GameData.GamePlayStatus.RUNNING;
        game.startTime = DateTime.Now;
        game.minesLeft = 3;
        game.endTime = 5;
        game.isNewBest = true;
        game.deathHex = game.GetHex(1, 1);
        game.totalTimeNotCounted = TimeSpan.FromSeconds(9);

        // The game holds this same OptionsData object, so editing it here changes the next board:
        // 24 by 16 with 60 mines, leaving 384 - 60 = 324 safe hexes.
        options.hexesWide = 24;
        options.hexesHigh = 16;
        options.numMines = 60;
        game.CreateHexArrayFromOptions();

        Assert.Equal(24, game.HexesWide);
        Assert.Equal(16, game.HexesHigh);
        Assert.Equal(60, AllHexes(game).Count(h => h.hasMine));
        Assert.All(AllHexes(game), h => Assert.Equal(GameData.HexStatus.COVERED, h.covered));
        Assert.Equal(60, game.NumMines);
        Assert.Equal(60, game.minesLeft);
        Assert.Equal(24 * 16 - 60, game.unMinedHexesLeft);
        Assert.Equal(GameData.GamePlayStatus.NOT_STARTED, game.gamePlayStatus);
        Assert.Equal(DateTime.MinValue, game.startTime);
        Assert.Equal(TimeSpan.Zero, game.totalTimeNotCounted);
        Assert.Equal(0, game.endTime);
        Assert.False(game.isNewBest);
        Assert.Null(game.deathHex);
    }

    [Fact]
    public void FirstUncover_MovesTheMinesAwayFromTheHexAndItsNeighbours()
    {
        // Seven mines fill exactly the first hex and its six neighbours. After the move the mine
        // count must still be seven with none left in the group, and since every other hex is
        // flagged, the mines can only go under flags.
        GameData game = NewGameWithMinesAt(7);
        GameData.Hex first = game.GetHex(5, 3);
        List<GameData.Hex> group = first.GetNeighbors();
        group.Add(first);
        foreach (GameData.Hex hex in group)
            hex.hasMine = true;
        // Flags everywhere else keep the opening from reaching the whole board.
        foreach (GameData.Hex hex in AllHexes(game).Except(group))
            hex.covered = GameData.HexStatus.MARKED;

        // The game is still NOT_STARTED, so this uncover counts as the first move.
        Assert.True(game.UncoverHex(first));

        Assert.Equal(GameData.GamePlayStatus.RUNNING, game.gamePlayStatus);
        Assert.Equal(GameData.HexStatus.UNCOVERED, first.covered);
        Assert.DoesNotContain(group, h => h.hasMine);
        Assert.Equal(7, AllHexes(game).Count(h => h.hasMine));
    }

    [Fact]
    public void UncoveringAHexWithNoMinedNeighbour_OpensOutToTheNumberedHexes()
    {
        // A wall of mines down column 3.
        GameData game = NewGameWithMinesAt(8, Enumerable.Range(0, 8).Select(r => (3, r)).ToArray());

        // (0,0) has no mined neighbour, so the opening spreads until it meets the numbered hexes
        // of column 2 beside the wall. The board's 96 hexes hold 88 safe ones, and 3 columns of 8
        // open, leaving 88 - 24 = 64.
        Assert.True(game.UncoverHex(game.GetHex(0, 0)));

        Assert.All(AllHexes(game).Where(h => h.Col < 3), h => Assert.Equal(GameData.HexStatus.UNCOVERED, h.covered));
        Assert.All(AllHexes(game).Where(h => h.Col >= 3), h => Assert.Equal(GameData.HexStatus.COVERED, h.covered));
        Assert.Equal(88 - 24, game.unMinedHexesLeft);
        Assert.Equal(GameData.GamePlayStatus.RUNNING, game.gamePlayStatus);
    }

    [Fact]
    public void ClearAroundHex_OpensTheNeighboursOnlyWhenAsManyAreFlaggedAsTheNumber()
    {
        // The only mine is at (2,1), directly above (2,2), so the numbered hex shows 1 among its
        // six neighbours.
        GameData game = NewGameWithMinesAt(1, (2, 1));
        game.gamePlayStatus = GameData.GamePlayStatus.RUNNING;
        GameData.Hex number = game.GetHex(2, 2);
        GameData.Hex mine = game.GetHex(2, 1);
        number.covered = GameData.HexStatus.UNCOVERED;
        // A flag on a far safe hex keeps the board from being won.
        game.GetHex(11, 7).covered = GameData.HexStatus.MARKED;

        // With no flags around it, 0 flags do not match the number 1, so the call returns true but
        // opens nothing.
        Assert.True(game.ClearAroundHex(number));
        Assert.All(number.GetNeighbors(), h => Assert.Equal(GameData.HexStatus.COVERED, h.covered));
        Assert.Equal(6, game.NeighboringCoveredUnmarkedHexes(number).Count);

        // Flagging the mine makes one flag match the number 1, so the next call opens the other
        // five neighbours and leaves the flag in place.
        mine.covered = GameData.HexStatus.MARKED;
        Assert.Equal(5, game.NeighboringCoveredUnmarkedHexes(number).Count);
        Assert.True(game.ClearAroundHex(number));

        Assert.All(number.GetNeighbors().Where(h => h != mine), h => Assert.Equal(GameData.HexStatus.UNCOVERED, h.covered));
        Assert.Equal(GameData.HexStatus.MARKED, mine.covered);
        Assert.Equal(GameData.GamePlayStatus.RUNNING, game.gamePlayStatus);
    }

    [Fact]
    public void RightToLeft_ALeftColumnHexNotJoinedToTheRightColumnByUncoveredHexesDoesNotWin()
    {
        GameData game = NewGameWithMinesAt(1, (1, 0));
        game.Options.rightToLeft = true;
        // The game is already RUNNING, so the uncover is not a first move; a first move clears
        // mines off the hex's neighbours, which would move the mine from (1,0).
        game.gamePlayStatus = GameData.GamePlayStatus.RUNNING;

        // (0,0) borders the mine at (1,0), so only that hex opens.
        Assert.True(game.UncoverHex(game.GetHex(0, 0)));

        Assert.Equal(GameData.GamePlayStatus.RUNNING, game.gamePlayStatus);
    }

    [Fact]
    public void FindHex_MapsAPixelToTheHexUnderIt()
    {
        GameData game = NewGameWithMinesAt(0);
        foreach (GameData.Hex hex in AllHexes(game))
        {
            int x, y;
            // GetGridCoords gives each hex's drawing position, and FindHex must map that position
            // back to the same hex for every hex on the board.
            hex.GetGridCoords(out x, out y);
            // MineGrid moves the pointer 2 px left before the lookup, so a hex's centre is (x + 6, y + 8).
            Assert.Same(hex, game.FindHex(x + 6, y + 8));
        }

        // Odd columns sit half a row lower.
        Assert.Same(game.GetHex(0, 1), game.FindHex(5, 20));
        Assert.Same(game.GetHex(1, 0), game.FindHex(17, 20));
        // Points past the 12 columns of 12 px or the 8 rows of 16 px give null instead of a hex.
        Assert.Null(game.FindHex(12 * 12, 5));
        Assert.Null(game.FindHex(5, 8 * 16));
    }

    [Fact]
    public void GetNeighbors_GivesUpToSixWithOddColumnsHalfARowLower()
    {
        GameData game = NewGameWithMinesAt(0);

        // A corner hex has two neighbours. An even column's side neighbours sit at rows r-1 and r,
        // an odd column's at rows r and r+1, and (11,7) is the far corner.
        Assert.Equal(new[] { (0, 1), (1, 0) }, Coords(game.GetHex(0, 0).GetNeighbors()));
        Assert.Equal(new[] { (1, 1), (1, 2), (2, 1), (2, 3), (3, 1), (3, 2) }, Coords(game.GetHex(2, 2).GetNeighbors()));
        Assert.Equal(new[] { (0, 2), (0, 3), (1, 1), (1, 3), (2, 2), (2, 3) }, Coords(game.GetHex(1, 2).GetNeighbors()));
        Assert.Equal(new[] { (10, 7), (11, 6) }, Coords(game.GetHex(11, 7).GetNeighbors()));
    }

    [Fact]
    public void ElapsedTime_LeavesOutPausedTimeStopsAt999AndFreezesAtTheEnd()
    {
        GameData game = NewGameWithMinesAt(0);
        // The game started 100 s ago with 90 s paused, so about 10 s count; the range allows a
        // second to tick over during the test.
        game.startTime = DateTime.Now.AddSeconds(-100);
        game.totalTimeNotCounted = TimeSpan.FromSeconds(90);
        Assert.InRange(game.ElapsedTime, 10, 11);

        game.startTime = DateTime.Now.AddSeconds(-2000);
        // 2000 s elapsed is capped at 999.
        Assert.Equal(999, game.ElapsedTime);

        game.endTime = 0;
        // With the game EXPLODED, ElapsedTime returns the stored endTime instead of measuring from
        // startTime.
        game.gamePlayStatus = GameData.GamePlayStatus.EXPLODED;
        Assert.Equal(0, game.ElapsedTime);
    }
}
