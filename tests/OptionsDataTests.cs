/*
 * Checks that a mine count, width and height name a preset only when all three match Beginner (the
 * defaults), Intermediate or Expert exactly; changing any one value by one makes the result
 * CUSTOM.
 */
using Hexagonal_Minesweeper_2019;
using Xunit;

public class OptionsDataTests
{
    [Fact]
    public void Difficulty_RecognisesThePresetsAndCallsAnythingElseCustom()
    {
        Assert.Equal(OptionsData.Difficulty.BEGINNER, new OptionsData().GetDifficulty());
        Assert.Equal(OptionsData.Difficulty.INTERMEDIATE, OptionsData.GetDifficultyFromValues(60, 24, 16));
        Assert.Equal(OptionsData.Difficulty.EXPERT, OptionsData.GetDifficultyFromValues(135, 36, 16));

        Assert.Equal(OptionsData.Difficulty.CUSTOM, OptionsData.GetDifficultyFromValues(16, 12, 8));
        Assert.Equal(OptionsData.Difficulty.CUSTOM, OptionsData.GetDifficultyFromValues(60, 24, 17));
        Assert.Equal(OptionsData.Difficulty.CUSTOM, OptionsData.GetDifficultyFromValues(135, 37, 16));
    }
}
