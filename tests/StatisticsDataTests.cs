/*
 * Tests per-difficulty statistics. Each StatisicsForOneDifficulty is keyed by mine count, board
 * size and direction, and it records won games into five best times, streaks and a win percentage.
 * StatisticsData holds one such entry for each preset.
 */
using System;
using Hexagonal_Minesweeper_2019;
using Xunit;
using Sfod = Hexagonal_Minesweeper_2019.StatisticsData.StatisicsForOneDifficulty;

public class StatisticsDataTests
{
    [Fact]
    public void WonGame_PutsItsTimeIntoTheBestFiveWithATieBelowTheOlderTime()
    {
        // Best times start as five entries of 999. DoGameWonInTime returns true only when the new
        // time takes first place, so 50 and 30 return true and 40 does not.
        Sfod sfod = new Sfod(15, 12, 8, false);

        Assert.True(sfod.DoGameWonInTime(50));
        Assert.True(sfod.DoGameWonInTime(30));
        Assert.False(sfod.DoGameWonInTime(40));
        Assert.Equal(new[] { 30, 40, 50, 999, 999 }, sfod.bestTimes);

        DateTime older = new DateTime(2020, 1, 2);
        sfod.dateOfBestTimes[1] = older;
        // An equal time goes below the older record: the new 40 lands at index 2 with a fresh
        // date, and the date at index 1 stays unchanged.
        Assert.False(sfod.DoGameWonInTime(40));
        Assert.Equal(new[] { 30, 40, 40, 50, 999 }, sfod.bestTimes);
        Assert.Equal(older, sfod.dateOfBestTimes[1]);
        Assert.NotEqual(older, sfod.dateOfBestTimes[2]);

        Assert.True(sfod.DoGameWonInTime(20));
        // Only five times are kept, so 60 drops off the end.
        Assert.False(sfod.DoGameWonInTime(60));
        Assert.Equal(new[] { 20, 30, 40, 40, 50 }, sfod.bestTimes);
    }

    [Fact]
    public void WonGame_EndsALosingStreakAndCountsTowardsTheWinPercentage()
    {
        Sfod sfod = new Sfod(15, 12, 8, false);
        Assert.Equal(0, sfod.WinPercentage);
        sfod.gamesPlayed = 3;
        // A negative currentStreak counts losses, so one win resets it to 1.
        sfod.currentStreak = -3;
        sfod.longestLoseStreak = 3;

        // Each win adds a played game and a won game: 1 of 4 is 25 percent, then 2 of 5 is 40.
        sfod.DoGameWonInTime(100);
        Assert.Equal(1, sfod.currentStreak);
        Assert.Equal(25, sfod.WinPercentage);

        sfod.DoGameWonInTime(100);
        Assert.Equal(2, sfod.currentStreak);
        Assert.Equal(2, sfod.longestWinStreak);
        Assert.Equal(3, sfod.longestLoseStreak);
        Assert.Equal(5, sfod.gamesPlayed);
        Assert.Equal(2, sfod.gamesWon);
        Assert.Equal(40, sfod.WinPercentage);

        sfod.gamesPlayed = 3;
        // 2 of 3 gives 66, so the percentage is truncated, not rounded.
        Assert.Equal(66, sfod.WinPercentage);
    }

    [Fact]
    public void Statistics_AreKeptPerBoardAndDirectionUnderTheDifficultyName()
    {
        StatisticsData statistics = new StatisticsData(true);

        Assert.Equal(new[] { "Beginner", "Intermediate", "Expert" }, statistics.statCollection.ConvertAll(s => s.DifficultyName));
        Assert.Same(statistics.statCollection[1], statistics.FindByDifficulty(60, 24, 16, false));
        // The collection holds only the three left-to-right presets, so a right-to-left Beginner
        // lookup finds nothing.
        Assert.Null(statistics.FindByDifficulty(15, 12, 8, true));
        Assert.Equal("Beginner (right-to-left)", new Sfod(15, 12, 8, true).DifficultyName);
        Assert.Equal("20 mines, 13x10", new Sfod(20, 13, 10, false).DifficultyName);
    }
}
