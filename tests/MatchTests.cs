/*
 * Plays matches through the simulated device and checks game state, saved prefs and the log. It
 * covers starting by a tap on the field, passes that stop at a player while opponents cover its
 * neighbours, and rounds ended by referee hits, opponent hits and lost balls. It also covers a
 * six-round win with XP and an unlock, taking tokens, the tutorial steps, pause, and the in-play
 * markers. Many checks count exact log lines, so they depend on the text the game writes.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class MatchTests : Play
{
	/// <summary>
	/// Splitting gives one piece more than the matches: "a x a" split on "a" yields three pieces,
	/// so the count is 2.
	/// </summary>
	static int Count(string log, string line) => log.Split(line).Length - 1;

	[Fact]
	public void TappingTheFieldStartsAMatch()
	{
		Launch(Prefs(maxDifficulty: 6, selected: 6));
		Vector3 referee = Pos("Referee");
		// Placements logged before the match are subtracted, so only this match's tokens are
		// compared with the colliders below.
		int placedBefore = Count(Log, "Place token");
		StartMatch();

		Assert.Equal(Game.STANDARD, Game.state);
		Assert.InRange(Progress.instance.levelType, 0, 7);
		Assert.Contains("OPPONENT COUNT4", Log);
		Assert.InRange(ActiveOpponents().Length, 1, 4);
		Assert.Equal(Vector3.zero, Pos("Player10"));
		Assert.NotEqual(referee, Pos("Referee"));
		Assert.True(Ball.IsShootable());
		Assert.InRange(Vector3.Distance(Pos("Ball"), Vector3.zero), 0, 0.07f);
		int placed = Count(Log, "Place token") - placedBefore;
		// Each token placed this match should match one layer-18 collider. Keeping x below 50
		// leaves out any collider parked at x 200, where a taken token goes.
		Assert.Equal(placed, UnityEngine.Object.FindObjectsOfType<Collider>().Count(c => c.gameObject.layer == 18 && c.transform.position.x < 50));
		Assert.Equal("0", Text("MeScoreText"));
		Assert.Equal("0", Text("OpponentScoreText"));
		Assert.True(Source(1).isPlaying);
		Assert.False(Shown("OptionsButton"));
	}

	[Fact]
	public void APassStopsAtThePlayerAndTheOpponentsCoverItsNeighbours()
	{
		Launch(Prefs(maxDifficulty: 3, selected: 3), seed: 2);
		StartMatch();
		Transform[] players = Game.GetPlayers();
		// The pass goes to the player nearest the centre, where the ball starts within 0.07.
		int target = Enumerable.Range(0, 10).OrderBy(i => players[i].position.sqrMagnitude).First();
		TapAt(players[target].position);
		device.Wait(0.5f);

		Assert.True(Ball.IsShootable());
		Assert.Equal(target, Game.GetClosestPlayerIndex(Pos("Ball")));
		Vector3[] toCover = Game.GetPlayersToCover();
		Assert.Equal(new[] { 0, 1, 2 }.Select(i => players[Game.GetClosestPlayers()[target, i]].position), toCover);
		Opponent[] covering = ActiveOpponents().Where(o => (int)Field(o, "state") == 2).ToArray();
		Assert.NotEmpty(covering);
		foreach(Opponent o in covering)
		{
			Vector3 aim = (Vector3)Field(o, "targetPosition");
			// Each covering opponent aims 85% of the way from the ball to a covered player. With
			// the ball at the origin and a player at (1,0,0), the aim is (0.85,0,0), allowed
			// within 0.05.
			Assert.Contains(toCover, p => Vector3.Distance(aim, 0.85f * p + 0.15f * Pos("Ball")) < 0.05f);
		}
	}

	[Fact]
	public void RoundsEndOnRefereeHitsOpponentHitsAndLostBalls()
	{
		Launch(Prefs(maxDifficulty: 3, selected: 3));
		StartMatch();
		ShootAt(Get("Referee"));
		Assert.Equal("1", Text("MeScoreText"));
		Assert.Contains(UnityEngine.Object.FindObjectsOfType<Renderer>(), r => r.name == "Points(Clone)" && r.enabled);
		device.Wait(2);
		Assert.Equal(2, Count(Log, "Ball reset."));
		Assert.True(Ball.IsShootable());

		device.Wait(0.5f);
		ShootAt(ActiveOpponents()[0].transform);
		Assert.Equal("1", Text("OpponentScoreText"));
		device.Wait(2.5f);

		// A pass to an open spot, with the ball stopped and the referee and opponents moved to x
		// 50 and 60, leaves nothing to hit.
		TapAt(new Vector3(0.5f, 0, 0.5f));
		Find<Rigidbody>().velocity = Vector3.zero;
		Get("Referee").position = new Vector3(50, 0, 0);
		foreach(Opponent o in ActiveOpponents()) o.transform.position = new Vector3(60, 0, 0);
		device.Wait(1.5f);
		// The lost ball scores for the opponent between 1.5 and 2.5 seconds after the pass.
		Assert.Equal("1", Text("OpponentScoreText"));
		device.Wait(1);
		Assert.Equal("2", Text("OpponentScoreText"));
		Assert.Equal("1", Text("MeScoreText"));
	}

	[Fact]
	public void SixRoundsEndTheMatchWithXPUnlockAndAnAd()
	{
		Launch(Prefs());
		WinMatch();

		Assert.Equal(Game.MATCH_FINISHED, Game.state);
		Assert.Equal("6", Text("PlayerScoreText"));
		Assert.Equal("0", Text("OpponentScoreText"));
		Assert.Equal("+ " + Settings.GetXP() + " XP", Text("MatchTitleText"));
		// One win at difficulty 0 gives between 20 and 50 XP and raises dataMaxDifficulty from 0
		// to 1.
		Assert.InRange(PlayerPrefs.GetInt("dataXP"), 20, 50);
		Assert.Equal(1, PlayerPrefs.GetInt("dataMaxDifficulty"));
		Assert.Contains("NEXT UNLOCK  50", Text("XPDetailText"));
		Assert.True(Shown("UnlockPowerupText"));
		Assert.Contains("Analytics event: Match finished {wins: True, difficulty: 0}", Log);

		device.Press("ContinueButton");
		device.Wait(1);
		Assert.Equal(Game.TITLE_SCREEN, Game.state);
		Assert.Contains("Interstitial ad shown", Log);
		Assert.True(Shown("OptionsButton"));
	}

	[Fact]
	public void APassThroughATokenTakesIt()
	{
		Launch(Prefs());
		StartMatch();
		Transform token = UnityEngine.Object.FindObjectsOfType<Collider>().First(c => c.gameObject.layer == 18).transform;
		ShootAt(token);

		// A taken token is parked at x 200, out of play.
		Assert.Equal(200, token.position.x);
		Assert.Contains(UnityEngine.Object.FindObjectsOfType<Renderer>(), r => r.name == "Points(Clone)" && r.enabled);
		int xp;
		// FinishMatch is called directly only to read the XP it reports, which is 1 after the
		// token.
		Progress.instance.FinishMatch(0, 1, out xp);
		Assert.Equal(1, xp);
	}

	[Fact]
	public void TheTutorialAtLevelZeroSavesEachStep()
	{
		Launch(Prefs(tutorialStep: 0));
		StartMatch();
		device.Wait(1);
		Assert.Equal("Pass to your own players", Get("TutorialText").GetComponent<GUIText>().text);
		Transform[] players = Game.GetPlayers();
		// Row 10 lists player 10's nearest team-mates. Passing to the first and back to player 10
		// at the origin completes step 1.
		int first = Game.GetClosestPlayers()[10, 0];
		TapAt(players[first].position);
		device.Wait(0.5f);
		TapAt(players[10].position);
		device.Wait(1.5f);
		Assert.Equal(1, PlayerPrefs.GetInt("dataTutorialStep"));

		ShootAt(Get("Referee"));
		Find<Tutorial>().RefereeHit();   // a second hit within the step's delay counts once
		device.Wait(2.5f);
		Assert.Equal(2, PlayerPrefs.GetInt("dataTutorialStep"));

		device.Wait(2);
		ShootAt(UnityEngine.Object.FindObjectsOfType<PowerUp>().First(p => p.GetComponent<Collider>().enabled).transform);
		device.Wait(1.5f);
		Assert.Equal(3, PlayerPrefs.GetInt("dataTutorialStep"));

		// Step 3 needs level 1. The test unlocks it, leaves the match by pause and Button2, raises
		// the difficulty in the options, and starts again.
		Settings.DebugSetMaxDifficulty(1);   // unlocked; step 3 ends by a referee hit at level 1
		device.Press("PauseButton");
		device.Press("Button2");
		device.Wait(3);
		device.Press("OptionsButton");
		device.Press("DifficultyUp");
		device.Press("OptionsCloseButton");
		device.Wait(1);
		StartMatch();
		device.Wait(1);
		ShootAt(Get("Referee"));
		device.Wait(2.5f);
		Assert.Equal(4, PlayerPrefs.GetInt("dataTutorialStep"));
		Assert.Contains("All tutorials played.", Log);
	}

	[Fact]
	public void PauseStopsTimeUntilResumedOrLeftForTheTitle()
	{
		Launch(Prefs());
		StartMatch();
		device.Press("PauseButton");
		// With timeScale 0, Time.Advance makes deltaTime 0, so nothing moves during the next
		// second.
		Assert.Equal(0, Time.timeScale);
		Assert.Equal("PAUSED", Text("DialogText"));
		Vector3 referee = Pos("Referee");
		device.Wait(1);
		Assert.Equal(referee, Pos("Referee"));

		device.Press("Button1");
		device.Wait(1);
		Assert.Equal(1, Time.timeScale);
		Assert.False(Shown("DialogText"));
		Assert.NotEqual(referee, Pos("Referee"));

		device.Press("PauseButton");
		device.Press("Button2");
		device.Wait(3);
		Assert.Equal(Game.TITLE_SCREEN, Game.state);
		Assert.True(Shown("OptionsButton"));
		Assert.False(Source(1).isPlaying);
	}

	[Fact]
	public void DuringPlayTheIndicatorsArrowAndGetHimMarkerShow()
	{
		Launch(Prefs());
		StartMatch();
		Assert.True(Get("GetHim").GetComponent<Renderer>().enabled);
		Get("Referee").position = new Vector3(1, 0, 0);
		Get("Player3").position = new Vector3(3, 0, -3);
		device.Wait(0.05f);

		Vector3 indicator = Pos("Indicator3");
		Assert.InRange(indicator.x, 0.03f, 0.96f);
		Assert.InRange(indicator.y, 0.042f, 0.95f);
		// Indicator10 sits at x 2, outside the 0 to 1 range Indicator3 keeps on screen.
		Assert.Equal(2, Pos("Indicator10").x);

		device.Wait(2);
		Assert.False(Get("GetHim").GetComponent<Renderer>().enabled);
		Get("Referee").position = new Vector3(1, 0, 0);
		device.Wait(0.05f);
		Vector3 ball = Pos("Ball"), referee = Pos("Referee");
		// The arrow is 0.2 from the ball, and the positive dot product puts it on the referee's
		// side.
		Assert.Equal(0.2f, Vector3.Distance(Pos("RefereeArrow"), ball), 3);
		Assert.True(Vector3.Dot(Pos("RefereeArrow") - ball, referee - ball) > 0);
	}
}
