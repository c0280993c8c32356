/*
 * Runs a match in a Unity scene. A tap on the title starts a match, taps during play become shots
 * toward the tapped point on the ground plane, and each accepted Score call ends a round. After
 * six rounds, FinishMatch hands the result to Progress, the sounds and the finished pane. The
 * state field holds the phase, and most entry points do nothing unless it is STANDARD. Each player
 * layout is followed by UpdateClosestPlayers, which refreshes the neighbour table and cover
 * midpoints that Tokens receives and the getters return as the same arrays. Rounds are chained
 * through Invoke with a two-second delay, which BackToTitle cancels.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// Runs the match: lays out the players, turns taps into shots, counts the six rounds and hands
/// the result to Progress and the panes.
/// </summary>
public class Game : MonoBehaviour
{
	public const int STANDARD = 1;
	public const int TITLE_SCREEN = 2;
	public const int MATCH_FINISHED = 7;
	public const int SLIDE_OUT_PROMPT = 11;
	/// <summary>
	/// Every round adds exactly one point to one side, so the sum of the two scores always counts
	/// the rounds played.
	/// </summary>
	const int ROUNDS = 6;

	public delegate void StartMatchEvent();
	public delegate void FinishMatchEvent(bool win);
	public static event StartMatchEvent OnStartMatch;
	public static event FinishMatchEvent OnFinishMatch;

	public Transform[] playerTransform = new Transform[11];
	public Ball ball;
	public Rigidbody ballRigidbody;
	public OpponentTeam opponentTeam;
	public PowerUpManager powerUpManager;
	public Tokens tokens;
	public Tutorial tutorial;
	public GUIScript guiScript;
	public MatchFinishedPane matchFinishedPane;
	public SoundAndAnimation soundAndAnimation;
	public Snapshot snapshot;
	public Title title;
	public Material fieldMaterial;

	/// <summary>
	/// Starts at TITLE_SCREEN. AskDataSharing may switch it to SLIDE_OUT_PROMPT, and CloseDialog or
	/// HideOptions set it back.
	/// </summary>
	[HideInInspector]
	public int state = TITLE_SCREEN;

	/// <summary>
	/// Per player, the indices of the three nearest other players, with the nearest first.
	/// </summary>
	int[,] closestPlayers = new int[11, 3];
	/// <summary>
	/// Per player, the midpoints between that player and its two nearest neighbours.
	/// </summary>
	Vector3[,] coverPosition = new Vector3[11, 2];
	int playerScore, opponentScore;
	/// <summary>
	/// Index of the player the ball last arrived at. It starts at 10, the centre player where each
	/// round places the ball.
	/// </summary>
	int holder = 10;
	bool roundOver, paused, remote, catapult;
	/// <summary>
	/// Kept so that unpausing restores the time scale that was in force, not a fixed 1.
	/// </summary>
	float timeScaleBeforePause = 1;

	void Awake()
	{
		Settings.Init();
		SetupPlayers();
	}

	void Start()
	{
		StartCoroutine(AskDataSharing());
	}

	IEnumerator AskDataSharing()
	{
		// Polls once per frame until Dialog.instance is set, because the order in which components
		// start is not fixed.
		while(Dialog.instance == null)
		{
			yield return 0;
		}
		// When GetNPA returns 0, the state becomes SLIDE_OUT_PROMPT, which the title-tap check
		// rejects, and the NPA dialog is shown.
		if(Settings.GetNPA() == 0)
		{
			state = SLIDE_OUT_PROMPT;
			Dialog.instance.ShowDialog(Dialog.TYPE.NPA);
		}
	}

	void Update()
	{
		// Runs every frame, whatever the state.
		ball.BounceBall();

		// A tap over the UI is not read as a field tap, so pressing a button never also shoots.
		if(Input.GetMouseButtonDown(0) && !ScoreGUI.instance.CheckUITouched())
		{
			Vector3 point = GetFieldPoint();
			// The title only takes a tap once the intro has ended and shown it.
			if(state == TITLE_SCREEN && FindObjectOfType<Intro>() == null)
			{
				StartMatch();
			}
			else if(state == STANDARD && !paused)
			{
				if(catapult)
				{
					// Releases the frozen ball, then launches it toward the point.
					ball.MakeCatapult(false);
					// ShootCatapult is told only when Catapult reports a launch.
					if(ball.Catapult(point))
					{
						powerUpManager.ShootCatapult();
					}
				}
				else if(ball.IsShootable())
				{
					// The direction runs from the ball to the tapped point; the point itself is
					// passed as the target as well.
					ball.Shoot(point - ballRigidbody.position, 1, point);
					soundAndAnimation.PlayBallHit();
				}
			}
		}

		// Remote steering follows the held pointer on every frame, not only on the first tap.
		if(remote && state == STANDARD && !paused && Input.GetMouseButton(0))
		{
			ball.Drag(GetFieldPoint());
		}
	}

	/// <summary>
	/// The point on the field plane y = 0 under the pointer.
	/// </summary>
	Vector3 GetFieldPoint()
	{
		Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
		float distance;
		// The field is the upward-facing plane through the origin. When the ray misses it,
		// distance is 0 (parallel ray) or negative (ray pointing away), so the point returned is
		// not a true field point.
		new Plane(Vector3.up, Vector3.zero).Raycast(ray, out distance);
		return ray.GetPoint(distance);
	}

	void StartMatch()
	{
		// The level type is applied before the scores reset and before OnStartMatch listeners run.
		SwitchLevelType(Progress.instance.GetNewLevelType());
		playerScore = 0;
		opponentScore = 0;
		state = STANDARD;
		if(OnStartMatch != null)
		{
			OnStartMatch();
		}
		guiScript.StartGame(opponentTeam.GetOpponentColor());
		title.Show(false);
		soundAndAnimation.StartMusic();
		// The get-him prompt appears only when tutorial.StartMatch returns false.
		if(!tutorial.StartMatch())
		{
			guiScript.ShowGetHim();
		}
		StartRound();
	}

	void StartRound()
	{
		// Cleared first, so that Score accepts exactly one result for this round.
		roundOver = false;
		SetupPlayers();
		opponentTeam.BackToFormation(false);
		opponentTeam.Reset(false);
		opponentTeam.StartMatch();
		// The ball starts at player 10, whom SetupPlayers puts at the origin, and holder is set to
		// match.
		ball.Reset(playerTransform[10].position);
		holder = 10;
		// Placed after the new layout, so the neighbour table passed in matches the current
		// positions.
		tokens.Place(playerTransform, closestPlayers);
		powerUpManager.Reset();
		powerUpManager.Run();
		guiScript.ToggleRefereeArrow(true);
	}

	public void SwitchLevelType(int levelType)
	{
		opponentTeam.SetLevelType(fieldMaterial);
		SetupPlayers();
		opponentTeam.Reset(false);
	}

	public void ArriveAtPlayer()
	{
		// holder is updated even outside STANDARD, which keeps GetPlayersToCover and
		// GetClosestFreePlayerPosition current; the effects below run only in play.
		holder = GetClosestPlayerIndex(ballRigidbody.position);
		if(state != STANDARD)
		{
			return;
		}
		soundAndAnimation.PlayBallArrive();
		tutorial.ArriveAtPlayer();
		powerUpManager.Run();
	}

	/// <summary>
	/// Ends the round, once: code 0 the referee was hit, 1 an opponent was hit, 2 the ball was lost.
	/// </summary>
	public void Score(int code)
	{
		// A second call in the same round, or any call outside a match, is ignored.
		if(state != STANDARD || roundOver)
		{
			return;
		}
		roundOver = true;

		if(code == 0)
		{
			playerScore++;
			soundAndAnimation.PlayRefereeHit();
			tutorial.RefereeHit();
			guiScript.ShowPoints(ballRigidbody.position, 0);
		}
		else
		{
			opponentScore++;
			if(code == 1)
			{
				soundAndAnimation.PlayPlayerHit();
				soundAndAnimation.PlayOpponentMean(0.5f);
			}
			else
			{
				soundAndAnimation.PlayRoundLost(code);
			}
		}

		// A point won uses the player's colour; a point lost uses the opponent colour.
		guiScript.ShowMatchInfo(code, code == 0 ? Settings.GetColor() : ScoreGUI.instance.GetOpponentColor());
		ScoreGUI.instance.UpdateScores(playerScore, opponentScore);
		powerUpManager.Score();
		powerUpManager.RemoveAndStop();
		tokens.RemoveTokens();
		opponentTeam.BackToFormation(true);
		guiScript.ToggleRefereeArrow(false);

		// For example, at 1–2 the sum is 3, so StartRound runs in two seconds; at 4–2 the sum
		// reaches 6, so FinishMatch runs instead. Invoke finds both methods by these string names.
		Invoke(playerScore + opponentScore < ROUNDS ? "StartRound" : "FinishMatch", 2f);
	}

	void FinishMatch()
	{
		int xpAdd;
		// A 3–3 tie is not a win.
		bool win = playerScore > opponentScore;
		// Raised before Progress moves the level up, so listeners see the level that was played.
		if(OnFinishMatch != null)
		{
			OnFinishMatch(win);
		}
		bool unlocked = Progress.instance.FinishMatch(playerScore, opponentScore, out xpAdd);
		// Because a match has six rounds, this means exactly 6–0.
		if(win && opponentScore == 0)
		{
			Settings.ReportPerfectGame();
		}

		// An unlock takes precedence over the plain win sound.
		if(unlocked)
		{
			soundAndAnimation.PlayWinPlus();
		}
		else if(win)
		{
			soundAndAnimation.PlayWin();
		}
		else
		{
			soundAndAnimation.PlayLoose();
		}

		snapshot.TakeSnapshot();
		matchFinishedPane.Show(playerScore, opponentScore, unlocked, xpAdd);
		// MATCH_FINISHED rejects both the title tap and play taps until BackToTitle resets the
		// state.
		state = MATCH_FINISHED;
	}

	public void BackToTitle()
	{
		// Read before state is overwritten, so the more-games dialog can be limited to returns
		// from a finished match.
		bool afterMatch = state == MATCH_FINISHED;
		// Drops a pending StartRound or FinishMatch, so a match left mid-round does not carry on
		// at the title.
		CancelInvoke();
		state = TITLE_SCREEN;
		guiScript.ShowStartScreen();
		soundAndAnimation.TitleMusic();
		powerUpManager.RemoveAndStop();
		tutorial.Abort();
		tokens.RemoveTokens();
		guiScript.ToggleRefereeArrow(false);
		SetupPlayers();
		opponentTeam.Reset(false);

		// Shown at most once; the flag is kept by Settings.
		if(afterMatch && !Settings.GetMoreGamesDialogShown())
		{
			Settings.SetMoreGamesDialogShown();
			Dialog.instance.ShowDialog(Dialog.TYPE.MORE_GAMES);
		}
	}

	public void TogglePause()
	{
		// Pause can only be toggled during play.
		if(state != STANDARD)
		{
			return;
		}
		paused = !paused;
		if(paused)
		{
			// Saved before zeroing, so a slowed scale such as 0.5 comes back as 0.5 and not 1.
			timeScaleBeforePause = Time.timeScale;
			Time.timeScale = 0;
			Dialog.instance.ShowDialog(Dialog.TYPE.PAUSED);
		}
		else
		{
			Time.timeScale = timeScaleBeforePause;
		}
		soundAndAnimation.Pause(paused);
		tutorial.TogglePause(paused);
	}

	public void CloseDialog()
	{
		state = TITLE_SCREEN;
	}

	public void HideOptions()
	{
		state = TITLE_SCREEN;
	}

	public void ToggleTrail(bool b)
	{
		ball.trailRenderer.enabled = b;
	}

	public void ToggleRemote(bool b)
	{
		remote = b;
	}

	public void ToggleCatapult(bool b)
	{
		catapult = b;
	}

	public void OrderPowerUp()
	{
		// Preset 0 places all eleven players, including player 10, unlike SetupPlayers. The
		// neighbour table is rebuilt right after the move.
		Vector3[] p = Positions.GetPosition(0);
		for(int i = 0; i < playerTransform.Length; i++)
		{
			playerTransform[i].GetComponent<Player>().SetPosition(p[i]);
		}
		UpdateClosestPlayers();
		opponentTeam.Reset(true);
		opponentTeam.StartMatch();
	}

	public void AddWayPoint()
	{
		Debug.Log("Power-up taken at " + ballRigidbody.position);
	}

	/// <summary>
	/// Players 0 to 9 from a random preset, player 10 at the centre.
	/// </summary>
	void SetupPlayers()
	{
		// Only the first ten preset entries are used; player 10 always goes to the origin.
		Vector3[] p = Positions.GetRandomPosition();
		for(int i = 0; i < 10; i++)
		{
			playerTransform[i].GetComponent<Player>().SetPosition(p[i]);
		}
		playerTransform[10].GetComponent<Player>().SetPosition(Vector3.zero);
		UpdateClosestPlayers();
	}

	/// <summary>
	/// For each player the three nearest others, and the midpoints toward the two nearest.
	/// </summary>
	void UpdateClosestPlayers()
	{
		for(int i = 0; i < playerTransform.Length; i++)
		{
			// Each pass collects squared distances to the ten other players with their indices;
			// squaring keeps the distance order without taking a square root.
			float[] distances = new float[playerTransform.Length - 1];
			int[] index = new int[playerTransform.Length - 1];
			for(int j = 0, k = 0; j < playerTransform.Length; j++)
			{
				if(j != i)
				{
					distances[k] = Vector3.SqrMagnitude(playerTransform[j].position - playerTransform[i].position);
					index[k++] = j;
				}
			}
			// After Sorter.Sort, the first three indices are stored as the nearest, and the first
			// two give the cover midpoints.
			Sorter.Sort(ref distances, ref index);
			for(int j = 0; j < 3; j++)
			{
				closestPlayers[i, j] = index[j];
			}
			for(int j = 0; j < 2; j++)
			{
				// For example, a player at (0,0,0) whose nearest neighbour is at (0.4,0,0.2) gets
				// the cover point (0.2,0,0.1).
				coverPosition[i, j] = 0.5f * (playerTransform[i].position + playerTransform[index[j]].position);
			}
		}
	}

	public Transform[] GetPlayers()
	{
		return playerTransform;
	}

	public Renderer[] GetPlayerRenderers()
	{
		Renderer[] renderers = new Renderer[playerTransform.Length];
		for(int i = 0; i < playerTransform.Length; i++)
		{
			renderers[i] = playerTransform[i].GetComponent<Renderer>();
		}
		return renderers;
	}

	public int[,] GetClosestPlayers()
	{
		return closestPlayers;
	}

	public Vector3[,] GetCoverPositions()
	{
		return coverPosition;
	}

	public Vector3[] GetPlayersToCover()
	{
		Vector3[] p = new Vector3[3];
		for(int i = 0; i < 3; i++)
		{
			// Uses holder's row, so these are the three players nearest the one who last had the
			// ball.
			p[i] = playerTransform[closestPlayers[holder, i]].position;
		}
		return p;
	}

	public int GetClosestPlayerIndex(Vector3 position)
	{
		// The comparison is strict, so a tie keeps the lower index.
		int closest = 0;
		for(int i = 1; i < playerTransform.Length; i++)
		{
			if(Vector3.SqrMagnitude(playerTransform[i].position - position) < Vector3.SqrMagnitude(playerTransform[closest].position - position))
			{
				closest = i;
			}
		}
		return closest;
	}

	/// <summary>
	/// The player nearest the ball other than the last one who held it.
	/// </summary>
	public Vector3 GetClosestFreePlayerPosition()
	{
		// The starting candidate must differ from holder: 1 when holder is 0, otherwise 0. The
		// loop then skips holder.
		int closest = holder == 0 ? 1 : 0;
		for(int i = 0; i < playerTransform.Length; i++)
		{
			if(i != holder && Vector3.SqrMagnitude(playerTransform[i].position - ballRigidbody.position) < Vector3.SqrMagnitude(playerTransform[closest].position - ballRigidbody.position))
			{
				closest = i;
			}
		}
		return playerTransform[closest].position;
	}

	public Vector3 GetPlayerMedian()
	{
		Vector3 min, max;
		GetPlayerBounds(out min, out max);
		// The centre of the bounding box, not a statistical median. Players spanning x from −1 to
		// 1.2 give a centre x of 0.1 and an extent x of 1.1.
		return 0.5f * (min + max);
	}

	public Vector3 GetPlayerExtents()
	{
		Vector3 min, max;
		GetPlayerBounds(out min, out max);
		return 0.5f * (max - min);
	}

	void GetPlayerBounds(out Vector3 min, out Vector3 max)
	{
		// Starting from player 0 means the box is never empty; revisiting player 0 in the loop
		// changes nothing.
		min = max = playerTransform[0].position;
		foreach(Transform t in playerTransform)
		{
			min = new Vector3(Mathf.Min(min.x, t.position.x), Mathf.Min(min.y, t.position.y), Mathf.Min(min.z, t.position.z));
			max = new Vector3(Mathf.Max(max.x, t.position.x), Mathf.Max(max.y, t.position.y), Mathf.Max(max.z, t.position.z));
		}
	}
}
