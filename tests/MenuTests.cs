/*
 * Drives the title menus with the simulated device. It checks the options panel's XP, difficulty
 * letters and unlocks, and the music, sound and data toggles kept across launches. It also checks
 * reset with confirmation, paid ad removal, ad spacing, the more-games link and numbered
 * snapshots. Extra prefs are appended as key=value lines, the format the PlayerPrefs stub reads.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Xunit;

public class MenuTests : Play
{
	/// <summary>
	/// GetComponent gives null when the object lacks the component, so these helpers suit only
	/// buttons and images.
	/// </summary>
	static bool Interactable(string name) => Get(name).GetComponent<Button>().interactable;
	static bool ImageShown(string name) => Get(name).GetComponent<Image>().enabled;

	[Fact]
	public void OptionsSlideInWithXPAndLevelsAndSlideOut()
	{
		Launch(Prefs(maxDifficulty: 3, selected: 1) + "dataXP=1234\n");
		device.Press("OptionsButton");
		device.Wait(1);
		Assert.Equal(Vector2.zero, Get("OptionsPanel").GetComponent<RectTransform>().anchoredPosition);
		Assert.False(Shown("TitleLogo"));
		// XP shows as eight zero-padded digits: 1234 becomes 00001234.
		Assert.Equal("00001234", Text("XPText"));
		// Levels show as letters from A. Selected 1 shows B, and with a max of 3 the up button
		// stops at D.
		Assert.Equal("B", Text("DifficultyText"));
		Assert.Equal("NEXT UNLOCK   XP 500", Text("NextUnlockText"));
		Assert.False(ImageShown("CrownImage"));
		GameObject[] icons = (GameObject[])Field(Find<PowerupCamera>(), "powerups");
		Assert.Equal(4, icons.Count(i => i.GetComponent<Renderer>().sharedMaterial.name == "PowerupActive"));

		device.Press("DifficultyDown");
		Assert.Equal("A", Text("DifficultyText"));
		Assert.False(Interactable("DifficultyDown"));
		for(int i = 0; i < 3; i++) device.Press("DifficultyUp");
		Assert.Equal("D", Text("DifficultyText"));
		Assert.False(Interactable("DifficultyUp"));
		Assert.Equal(3, PlayerPrefs.GetInt("dataSelectedDifficulty"));
		Assert.Contains("OPPONENT COUNT3", Log);

		device.Press("OptionsCloseButton");
		device.Wait(1);
		Assert.False(Shown("OptionsPanel"));
		Assert.True(Shown("TitleLogo"));

		Settings.DebugSetMaxDifficulty(9);
		device.Press("OptionsButton");
		device.Wait(1);
		Assert.True(ImageShown("CrownImage"));
		Assert.False(Get("NextUnlockText").GetComponent<Text>().enabled);
	}

	[Fact]
	public void TogglesStoreMusicSoundAndDataSharing()
	{
		Launch();
		device.Press("Button1");   // agree at first launch
		device.Wait(1);
		device.Press("OptionsButton");
		Assert.True(Get("ShareDataToggle").GetComponent<ToggleButton>().toggleImage.enabled);
		device.Press("MusicToggle");
		Assert.Equal(0, PlayerPrefs.GetInt("dataMusicOn"));
		// Source(1) is taken as the music. It mutes when music is turned off and is still muted
		// after the relaunch below.
		Assert.True(Source(1).mute);
		Assert.False(Get("MusicToggle").GetComponent<ToggleButton>().toggleImage.enabled);
		device.Press("SFXToggle");
		Assert.Equal(0, PlayerPrefs.GetInt("dataSFXOn"));
		device.Press("ShareDataToggle");
		Assert.Equal(2, PlayerPrefs.GetInt("dataNPA"));
		Assert.Contains("Loading live ad request. NPA settings 1", Log);

		Launch();
		Assert.True(Source(1).mute);
		Assert.False(Settings.GetSFXOn());
		Assert.Equal(2, Settings.GetNPA());
	}

	[Fact]
	public void ResetAsksFirstAndKeepsThePurchaseAndTheDataAnswer()
	{
		Launch(Prefs(maxDifficulty: 2, selected: 2) + "dataXP=60\ndataRemovedAds=1\n");
		device.Press("OptionsButton");
		device.Press("ResetButton");
		device.Wait(1);
		Assert.Equal("RESET ALL PROGRESS?", Text("DialogText"));
		// Button2 declines the reset, so XP 60 stays.
		device.Press("Button2");
		device.Wait(1);
		Assert.False(Shown("DialogText"));
		Assert.Equal(60, PlayerPrefs.GetInt("dataXP"));

		device.Press("ResetButton");
		device.Wait(1);
		// Button1 confirms. Progress drops to zero, while dataRemovedAds and dataNPA keep their
		// values.
		device.Press("Button1");
		Assert.Equal("00000000", Text("XPText"));
		Assert.Equal("A", Text("DifficultyText"));
		Assert.Equal(0, PlayerPrefs.GetInt("dataXP"));
		Assert.Equal(0, PlayerPrefs.GetInt("dataMaxDifficulty"));
		Assert.Equal(1, PlayerPrefs.GetInt("dataRemovedAds"));
		Assert.Equal(1, PlayerPrefs.GetInt("dataNPA"));
	}

	[Fact]
	public void RemovingAdsFailsUnpaidAndLastsOncePaid()
	{
		Launch(Prefs());
		device.Press("OptionsButton");
		device.Press("RemoveAdsButton");
		Assert.Contains("Store: the purchase of removeads is not paid.", Log);
		device.Wait(1);
		Assert.False(Shown("DialogText"));
		Assert.Equal(0, PlayerPrefs.GetInt("dataRemovedAds"));
		Assert.True(Interactable("RemoveAdsButton"));

		// Only the purchase after PayNextPurchase is paid; the first press above fails.
		Store.PayNextPurchase();
		device.Press("RemoveAdsButton");
		Assert.Equal(1, PlayerPrefs.GetInt("dataRemovedAds"));
		Assert.False(Interactable("RemoveAdsButton"));
		Ads.instance.ShowAd();
		Assert.Contains("Skipping ad. Purchased", Log);

		Launch();
		device.Press("OptionsButton");
		Assert.False(Interactable("RemoveAdsButton"));
	}

	[Fact]
	public void AdsKeepEightySecondsApart()
	{
		Launch(Prefs());
		Ads.instance.ShowAd();
		Ads.instance.ShowAd();
		Assert.Contains("Skipping ad. Time since last", Log);
		// Ads keep 80 seconds apart. After 79 seconds the third call is still skipped; after 80.1
		// the fourth shows the second ad.
		device.Wait(79);
		Ads.instance.ShowAd();
		Assert.Equal(1, Log.Split("Interstitial ad shown").Length - 1);
		device.Wait(1.1f);
		Ads.instance.ShowAd();
		Assert.Equal(2, Log.Split("Interstitial ad shown").Length - 1);
	}

	[Fact]
	public void MoreGamesOpensTheDeveloperPageAndIsOfferedOnceAfterAMatch()
	{
		Launch(Prefs());
		device.Press("OptionsButton");
		device.Press("MoreGamesButton");
		Assert.Contains("Open URL: https://play.google.com/store/apps/dev?id=", Log);
		device.Press("OptionsCloseButton");
		device.Wait(1);

		WinMatch();
		device.Press("ContinueButton");
		device.Wait(2);
		Assert.Equal("WOULD YOU LIKE TO SEE MORE GAMES?", Text("DialogText"));
		device.Press("Button1");
		// The second link line comes from the after-match offer. The next match's offer does not
		// show again.
		Assert.Equal(2, Log.Split("Open URL:").Length - 1);
		device.Wait(1);

		WinMatch();
		device.Press("ContinueButton");
		device.Wait(2);
		Assert.False(Shown("DialogText"));
	}

	[Fact]
	public void SavingTheSnapshotWritesNumberedPictures()
	{
		Launch(Prefs());
		WinMatch();
		device.Press("SaveSnapshotButton");
		device.Press("SaveSnapshotButton");
		foreach(string name in new[] { "Snapshot1.png", "Snapshot2.png" })
		{
			byte[] png = File.ReadAllBytes(Path.Combine(dataPath, name));
			// 137 80 78 71 begins the standard PNG signature.
			Assert.Equal(new byte[] { 137, 80, 78, 71 }, png.Take(4));
		}
	}
}
