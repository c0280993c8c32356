/*
 * Checks audio and sprite animation. Music comes from the AudioAssets loops and moves the texture
 * offsets of the animation materials. Tap and hit sounds must stop once SFX are toggled off.
 */
using UnityEngine;
using Xunit;

public class SoundTests : Play
{
	static Vector2 Sheet(int material) => Find<SoundAndAnimation>().animationMaterials[material].GetTextureOffset("_MainTex");

	[Fact]
	public void MusicFromAudioAssetsDrivesTheSpritesAndEffectsFollowTheSettings()
	{
		Launch(Prefs());
		StartMatch();
		Assert.Contains(Source(1).clip, Find<AudioAssets>().loops);
		// Over 0.25 seconds the sheet offset moves along x, while y stays on row 0.
		Vector2 before = Sheet(0);
		device.Wait(0.25f);
		Assert.NotEqual(before.x, Sheet(0).x);
		Assert.Equal(0, Sheet(0).y);

		Transform[] players = Game.GetPlayers();
		TapAt(players[Game.GetClosestPlayers()[10, 0]].position);
		Assert.True(Source(2).isPlaying);
		device.Wait(1);

		ShootAt(Get("Referee"));
		device.Wait(0.3f);
		// After the referee is hit, the REFEREE_WINNING material moves to row -0.25 × LOOP.
		Assert.Equal(-0.25f * SoundAndAnimation.LOOP, Sheet(SoundAndAnimation.REFEREE_WINNING).y);
		Assert.True(Source(0).isPlaying);

		device.Wait(3);
		// The prefs saved SFX as on, so this toggle turns them off.
		Settings.ToggleSFXOn();
		TapAt(players[Game.GetClosestPlayers()[10, 0]].position);
		Assert.False(Source(2).isPlaying);
		Assert.False(Source(0).isPlaying);
	}
}
