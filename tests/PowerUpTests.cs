/*
 * Tests each power-up inside a launched match. Tests force a pick-up by writing the manager's
 * private currentPowerUp field and calling PickUp, often after moving the referee to x = 50 first.
 * The running table, indexed by type, checks the visible signs of each effect. The theory uses
 * that table for all twelve types: the effect starts on pick-up, stops after its time, and is cut
 * short when a round is scored.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

public class PowerUpTests : Play
{
	static bool Enabled(string name) => Get(name).GetComponent<Renderer>().enabled;

	/// <summary>What each power-up changes while it runs, by type.</summary>
	static readonly Func<bool>[] running =
	{
		() => Enabled("LaserBeam"),
		() => Enabled("IceField") && (float)Field(Find<Referee>(), "agility") == 1,
		() => Enabled("RemoteArrow"),
		() => Enabled("BallBomb") && !Enabled("Ball"),
		() => !Player.move && Source(1).mute,
		() => Time.timeScale == 0.2f && Source(1).pitch == 0.5f && Camera.main.replacementShader != null,
		() => Pos("Tree0").x != 450 && Find<OpponentTeam>().GetPositions()[0].gameObject.layer == 16,
		() => Camera.main.fieldOfView == 64 && Pos("CatapultModel").x != -200,
		() => Enabled("Soldier0") && Vector3.Distance((Pos("Soldier0") + Pos("Soldier2")) / 2, Game.GetPlayerMedian()) < 0.001f,
		() => Find<Order>().fieldMaterial.GetTexture("_Lines") == Find<Order>().orderedLines && Pos("Player0") == new Vector3(-1.336f, 0, -0.905f),
		() => Get("Doppelganger").GetComponent<Collider>().enabled,
		() => Enabled("TrophyModel") && Get("TrophyModel").GetComponent<ParticleSystem>().isPlaying,
	};

	[Theory]
	[InlineData(0)] [InlineData(1)] [InlineData(2)] [InlineData(3)] [InlineData(4)] [InlineData(5)]
	[InlineData(6)] [InlineData(7)] [InlineData(8)] [InlineData(9)] [InlineData(10)] [InlineData(11)]
	public void EachEffectStartsFinishesAfterItsTimeAndAbortsAtTheRoundsEnd(int type)
	{
		Launch(Prefs(maxDifficulty: 9, selected: 6));
		StartMatch();
		Get("Referee").position = new Vector3(50, 0, 0);
		PowerUpManager manager = Find<PowerUpManager>();
		PowerUp powerUp = manager.powerUp[type];

		// The power-up is placed on the ball before the forced pick-up, and again before the
		// second pick-up below.
		powerUp.Position(Pos("Ball"));
		SetField(manager, "currentPowerUp", type);
		manager.PickUp();
		Assert.True(running[type]());
		// The wait is divided by Time.timeScale so that slowed time still covers the rest of the
		// effect plus 0.1. With type 5 at 0.2 and 3 seconds remaining, it waits (3 + 0.1) / 0.2 =
		// 15.5.
		device.Wait((powerUp.GetTimeForNextAction() + 0.1f) / Time.timeScale);
		Assert.Equal(0, (int)Field(manager, "state"));
		Assert.Equal(type == 0, running[type]());   // the laser shows until the next round

		// The effect is started again and the round is scored at once, so the effect must end with
		// the round and time must run at normal speed afterwards.
		powerUp.Position(Pos("Ball"));
		manager.PickUp();
		Game.Score(0);
		device.Wait(2.2f);
		Assert.False(running[type]());
		Assert.Equal(1f, Time.timeScale);
	}

	[Fact]
	public void UnderTheCatapultATapLaunchesTheBallOverThePlayersTowardItAndLeftAloneItGoesOn()
	{
		Launch(Prefs(maxDifficulty: 9));
		StartMatch();
		Get("Referee").position = new Vector3(50, 0, 0);
		PowerUpManager manager = Find<PowerUpManager>();
		SetField(manager, "currentPowerUp", 7);
		manager.PickUp();
		// Type 7 is the catapult. The tap at (0.5, 0.3) is expected to lift the ball to a height
		// between 0.5 and 1.5 half a second later, and to land it within 0.1 of that point after
		// one second.
		device.Tap(0.5f, 0.3f);
		device.Wait(0.5f);
		Assert.InRange(Pos("Ball").y, 0.5f, 1.5f);
		Assert.Equal(Pos("CatapultOpen"), new Vector3(-0.02f, 0, -0.04f));
		device.Wait(0.5f);
		Assert.InRange(Vector3.Distance(Pos("Ball"), new Vector3(0.5f, 0, 0.3f)), 0, 0.1f);

		device.Wait(4);   // the landed ball is lost; the next round starts
		manager.PickUp();
		// The second catapult gets no tap. Once its time has passed, the ball must be shootable
		// again, no longer nearest player 10, and the game back in STANDARD.
		device.Wait(manager.catapult.GetTimeForNextAction() + 0.5f);
		Assert.True(Ball.IsShootable());
		Assert.NotEqual(10, Game.GetClosestPlayerIndex(Pos("Ball")));
		Assert.Equal(Game.STANDARD, Game.state);
	}

	[Fact]
	public void PowerUpsOfTheUnlockedLevelsSpawnVanishAndArePickedByTheBall()
	{
		// Default prefs unlock only level 0, so only power-up type 0 may spawn.
		Launch(Prefs());
		StartMatch();
		Find<Referee>().ToggleStop(true);
		device.Wait(2);
		PowerUp laser = Find<PowerUpManager>().powerUp[0];
		Assert.True(laser.GetComponent<Collider>().enabled);
		Vector3 first = laser.transform.position;
		device.Wait(6);
		// Splitting the log on the message and subtracting one counts the occurrences: two
		// appearances give three pieces, so 2.
		Assert.Equal(2, Log.Split("Power-up type 0").Length - 1);
		Assert.DoesNotContain("Power-up type 1", Log);

		ShootAt(laser.transform);
		Assert.Contains("Start Laser", Log);
		Assert.Equal("Laser", Get("PowerupText").GetComponent<UnityEngine.UI.Text>().text);
		Assert.False(laser.GetComponent<Collider>().enabled);

		device.Wait(12);   // finished, and with only the laser unlocked no second one while it shows
		Assert.Equal(2, Log.Split("Power-up type 0").Length - 1);
		Assert.False(Find<PowerUpManager>().powerUpVisible);
	}
}
