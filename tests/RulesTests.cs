/*
 * Checks game rules in a launched game. It covers shot acceptance and the referee's dodging, and
 * the opponent count for each difficulty. It also checks Game's layout queries against brute-force
 * recomputation from the player positions, and the rules for token placement.
 */
using System.Linq;
using System.Threading.Tasks;
using UnityEngine;
using Xunit;

public class RulesTests : Play
{
	[Fact]
	public void ShotsWideOfTheRefereeAreRejectedAndCloseOnesMakeHimDodge()
	{
		Launch(Prefs());
		StartMatch();
		Referee referee = Find<Referee>();

		referee.transform.position = new Vector3(0.5f, 0, 0);
		// With the referee at x = 0.5, a shot straight forward is rejected with -1.
		Assert.Equal(-1, Ball.Shoot(Vector3.forward, 1, Vector3.zero));

		Ball.Reset(Vector3.zero);
		// A shot aimed at the nearby referee returns 0 and puts him in state 1 with a velocity,
		// which is a dodge.
		Assert.Equal(0, Ball.Shoot(Vector3.right, 1, Vector3.zero));
		Assert.Equal(1, (int)Field(referee, "state"));
		Assert.NotEqual(Vector3.zero, (Vector3)Field(referee, "velocity"));

		Ball.Reset(Vector3.zero);
		referee.transform.position = new Vector3(1.2f, 0, 0);
		SetField(referee, "state", 0);
		referee.ToggleIce(true);
		// At x = 1.2 and iced, the referee is hit and answered with 1, and he stays in state 0.
		Assert.Equal(1, Ball.Shoot(Vector3.right, 1, Vector3.zero));
		Assert.Equal(0, (int)Field(referee, "state"));

		Rigidbody ball = Find<Rigidbody>();
		Vector3 flying = ball.velocity;
		Assert.False(Ball.IsShootable());
		Assert.Equal(1, Ball.Shoot(-Vector3.right, 1, Vector3.zero));   // not held: no force, yet an answer
		Assert.Equal(flying, ball.velocity);
	}

	[Fact]
	public void TheOpponentCountFollowsTheDifficulty()
	{
		Launch(Prefs(maxDifficulty: 9));
		OpponentTeam team = Find<OpponentTeam>();
		// The index is the difficulty. Difficulty 10 lies past the highest unlock but still gives
		// 5 opponents.
		int[] expected = { 0, 1, 2, 3, 3, 3, 4, 4, 4, 5, 5 };
		for(int difficulty = 0; difficulty <= 10; difficulty++)
		{
			Progress.instance.Difficulty = difficulty;
			team.SetLevelType(Find<Game>().fieldMaterial);
			team.Reset(false);
			Assert.Equal(expected[difficulty], (int)Field(team, "opponentCount"));
			Assert.True(ActiveOpponents().Length <= expected[difficulty]);
			// Opponents beyond the count are parked at x = 100. This is also why ActiveOpponents
			// only counts those below x = 50.
			Assert.All(team.GetPositions().Skip(expected[difficulty]), t => Assert.Equal(100, t.position.x));
		}
	}

	[Fact]
	public void TheLayoutAnswersNearestPlayersCoverPointsAndTheBox()
	{
		Launch(Prefs());
		Transform[] players = Game.GetPlayers();
		Vector3[] p = players.Select(t => t.position).ToArray();
		Assert.Equal(Vector3.zero, p[10]);

		for(int i = 0; i < 11; i++)
		{
			// Brute force finds the three nearest other players by squared distance. OrderBy is
			// stable, so ties keep index order.
			int[] nearest = Enumerable.Range(0, 11).Where(j => j != i).OrderBy(j => (p[j] - p[i]).sqrMagnitude).Take(3).ToArray();
			Assert.Equal(nearest, Enumerable.Range(0, 3).Select(k => Game.GetClosestPlayers()[i, k]));
			// Cover positions are the midpoints to the nearest and the second-nearest player.
			Assert.Equal(0.5f * (p[i] + p[nearest[0]]), Game.GetCoverPositions()[i, 0]);
			Assert.Equal(0.5f * (p[i] + p[nearest[1]]), Game.GetCoverPositions()[i, 1]);
		}
		Assert.Equal(Enumerable.Range(0, 3).Select(k => p[Game.GetClosestPlayers()[10, k]]), Game.GetPlayersToCover());

		// Median and extents come from the x/z bounding box of all eleven players, with y left at
		// 0.
		Vector3 min = new Vector3(p.Min(v => v.x), 0, p.Min(v => v.z)), max = new Vector3(p.Max(v => v.x), 0, p.Max(v => v.z));
		Assert.Equal(0.5f * (min + max), Game.GetPlayerMedian());
		Assert.Equal(0.5f * (max - min), Game.GetPlayerExtents());
		// Player 10 sits at the origin and is nearest the ball, so the closest free player is
		// searched among 0 to 9.
		int nearestToBall = Enumerable.Range(0, 10).OrderBy(j => (p[j] - Pos("Ball")).sqrMagnitude).First();
		Assert.Equal(p[nearestToBall], Game.GetClosestFreePlayerPosition());
		Assert.Equal(10, Game.GetClosestPlayerIndex(Pos("Ball")));
	}

	[Fact]
	public void TokensLieBetweenNearbyPlayersApartFromPlayersAndEachOther()
	{
		Launch(Prefs());
		Tokens tokens = Find<Tokens>();
		Transform[] players = Game.GetPlayers();
		// Placement is repeated twenty times so that many different random layouts are checked.
		for(int placing = 0; placing < 20; placing++)
		{
			tokens.Place(players, Game.GetClosestPlayers());
			// Tokens at x ≥ 50 count as not placed.
			Vector3[] placed = ((Transform[])Field(tokens, "tokenTransform")).Select(t => t.position).Where(v => v.x < 50).ToArray();
			Assert.InRange(placed.Length, 0, 5);
			foreach(Vector3 token in placed)
			{
				Assert.All(players, q => Assert.True((q.position - token).sqrMagnitude >= 0.01f));
				// Each token must be the midpoint of two players between 0.1 and 0.8 apart. It
				// must also be at least 0.1 from every player and about 0.224 (√0.05) from every
				// other token.
				Assert.Contains(players, a => players.Any(b => a != b && (a.position - b.position).sqrMagnitude >= 0.01f && (a.position - b.position).sqrMagnitude <= 0.64f
					&& (0.5f * (a.position + b.position) - token).sqrMagnitude < 1e-6f));
				Assert.All(placed.Where(o => o != token), o => Assert.True((o - token).sqrMagnitude >= 0.05f));
			}
		}
		for(int placing = 0; placing < 3; placing++)   // with one player no pair fits: it gives up
		{
			// The 5000 ms limit makes a placement that never returns fail this assertion.
			Assert.True(Task.Run(() => tokens.Place(new[] { players[0] }, null)).Wait(5000));
		}
	}
}
