/*
 * Tests Progress against saved settings. Match results turn into XP and unlocks, and difficulty
 * switching is kept within the unlocked levels.
 */
using UnityEngine;
using Xunit;

public class ProgressTests : Play
{
	[Fact]
	public void FinishMatchAddsXPByResultAndUnlocksUpToLevelNine()
	{
		Launch(Prefs());
		Progress progress = Progress.instance;
		int xp;

		Assert.True(progress.FinishMatch(3, 0, out xp));   // win to nil: double, reaches the first unlock
		Assert.Equal(20, xp);
		Assert.Equal(1, Settings.GetMaxDifficulty());
		Assert.Equal(1, progress.Difficulty);

		Assert.False(progress.FinishMatch(4, 2, out xp));  // win: base XP of level 1
		Assert.Equal(15, xp);
		Assert.False(progress.FinishMatch(3, 3, out xp));  // draw: a third
		Assert.Equal(5, xp);
		Assert.False(progress.FinishMatch(1, 5, out xp));  // loss: nothing
		Assert.Equal(0, xp);
		// The four results add up to 20 + 15 + 5 + 0 = 40 XP.
		Assert.Equal(40, PlayerPrefs.GetInt("dataXP"));

		Settings.DebugSetMaxDifficulty(9);
		Assert.False(progress.FinishMatch(6, 0, out xp));  // nothing unlocks past 9
		Assert.Equal(9, Settings.GetMaxDifficulty());
	}

	[Fact]
	public void SwitchDifficultyStaysWithinTheUnlockedLevels()
	{
		Launch(Prefs(maxDifficulty: 2));
		Progress progress = Progress.instance;

		// At level 0, switching down is refused and the level stays where it is.
		Assert.False(progress.SwitchDifficulty(false));
		Assert.Equal(0, progress.Difficulty);
		Assert.True(progress.SwitchDifficulty(true));
		Assert.True(progress.SwitchDifficulty(true));
		Assert.Equal(2, PlayerPrefs.GetInt("dataSelectedDifficulty"));
		// At the unlocked maximum of 2, switching up is refused.
		Assert.False(progress.SwitchDifficulty(true));
		Assert.Equal(2, progress.Difficulty);
	}
}
