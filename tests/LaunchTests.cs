/*
 * Tests the app's start. A first launch with empty prefs asks the data-sharing question once and
 * saves the answer, and a later launch skips it. The GUI is fitted from an aspect of 1.5 to the
 * 16:9 screen, and language texts are read by index in upper case.
 */
using System;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using UnityStandIn;
using Xunit;

public class LaunchTests : Play
{
	[Fact]
	public void FirstLaunchReachesTheTitleAndAsksAboutDataSharingOnce()
	{
		Launch();
		Assert.False(Shown("Intro"));
		Assert.True(Shown("AudioAssets"));
		Assert.Equal(2, Find<SoundAndAnimation>().musicLoops.Length);
		Assert.True(Shown("OptionsButton"));
		Assert.Equal(1, PlayerPrefs.GetInt("dataMusicOn"));
		Assert.Equal(0, PlayerPrefs.GetInt("dataMaxDifficulty"));

		Assert.Equal(Game.SLIDE_OUT_PROMPT, Game.state);
		Assert.Equal("MAY WE SHARE DATA WITH OUR PARTNERS TO SHOW ADS THAT SUIT YOU?", Text("DialogText"));
		// A tap while the prompt slides out must not start play.
		device.Tap(0, 0);
		Assert.NotEqual(Game.STANDARD, Game.state);

		device.Press("Button2");
		Assert.Equal(2, PlayerPrefs.GetInt("dataNPA"));
		Assert.Equal(Game.TITLE_SCREEN, Game.state);
		// Splitting on a line gives one piece more than its matches, so this expects exactly two
		// ad requests with NPA setting 1 in the log.
		Assert.Equal(2, Log.Split("Loading live ad request. NPA settings 1").Length - 1);

		Launch(wait: 1.05f);
		device.Tap(0, 0);   // during the intro, before the title shows
		device.Wait(3);
		Assert.Equal(Game.TITLE_SCREEN, Game.state);
		Assert.False(Shown("DialogText"));
	}

	[Fact]
	public void ScreenFittingScalesTheLegacyGUIAndTheSafeArea()
	{
		Launch(Prefs());
		// Worked number: 1.5 / (16 / 9) = 0.84375, the x scale Indicator0 takes on the 1920 by
		// 1080 screen.
		Assert.Equal(1.5f / (16f / 9f), Get("Indicator0").localScale.x, 4);
		Assert.Equal(0.4f + 0.1f * (16f / 9f / 1.5f - 1) * 1.5f / (16f / 9f), Pos("MatchScorePlayer").x, 4);
		Assert.Equal(0.5f, Pos("TutorialText").x, 4);
		Assert.Equal(Vector2.zero, Get("ScreenRect").GetComponent<RectTransform>().sizeDelta);
	}

	[Fact]
	public void TextsComeByIndexInUpperCaseWithBracketsAsTags()
	{
		Launch(Prefs());
		Assert.Equal("YES", Language.GetText(1));
		Assert.Equal("PLEASE WAIT", Language.GetText(12));
		Assert.Equal("", Language.GetText(11));

		string file = Path.Combine(AppContext.BaseDirectory, "Resources", "Languages", "english.xml");
		string shipped = File.ReadAllText(file);
		try
		{
			File.WriteAllText(file, "<language><text>[b]Go[/b] on</text><text>x</text></language>");
			// The reload makes Language read the rewritten file. The finally block puts the
			// shipped text back so later tests see it.
			Engine.ReloadDomain(typeof(Game).Assembly);
			Assert.Equal("<B>GO</B> ON", Language.GetText(0));
			// Index 2 is past the file's two texts, and that shows as a NullReferenceException
			// rather than an out-of-range error.
			Assert.Throws<NullReferenceException>(() => Language.GetText(2));
		}
		finally
		{
			File.WriteAllText(file, shipped);
		}
	}
}
