/*
 * Owns a fixed pool of eight opponents and the referee, and turns game events into calls on both.
 * Start builds the pool, reads player data from Game and places a first formation; Reset re-places
 * opponents for a new round, and StartMatch lets UpdateAI run. UpdateAI sends free opponents to
 * cover the players Game names, while the toggles pass effects to the first opponentCount
 * opponents and the referee.
 */
using UnityEngine;

public class OpponentTeam : MonoBehaviour {

  	public Game game;
  	public Shader opponentStandardShader, opponentRandomShader;
  	public Referee referee;
  	public Rigidbody ballRigidbody;
  	public GameObject opponentPrefab;
  	public Material opponentMaterial, opponentGroundMaterial;
  	public Texture2D[] opponentTexture;
  	public Color[] randomOpponentColors, randomFieldColors;
  	Opponent[] opponent;
  	Transform[] opponentTransform;
  	Transform[] playerTransform;
  	Vector3[,] coverPosition;
  	int[,] closestPlayers;
  	/// <summary>
  	/// Indexed by Progress.instance.Difficulty from 0 to 10; every difficulty of 5 or more gives at
  	/// least 3 opponents, which the referee placement relies on.
  	/// </summary>
  	int[] levelOpponentCount = {0, 1, 2, 3, 3, 3, 4, 4, 4, 5, 5};
    int opponentCount = 4, closestPlayerNum = 3;
  	const int MAX_OPPONENTS = 8, START_OPPONENT_NUM = 4;
  	bool matchRunning, trophyActive, backToFormation;
  	Vector3 lastAIPosition = Vector3.zero;

  	void Start(){
  		opponentTransform = new Transform[MAX_OPPONENTS];
  		opponent = new Opponent[MAX_OPPONENTS];
    	for(int i = 0; i < MAX_OPPONENTS; i++){
  	  		GameObject g = Instantiate(opponentPrefab, new Vector3(110, 0, 0), Quaternion.Euler(new Vector3(270, 337.3439f, 0)));
        	opponentTransform[i] = g.transform;
    		opponentTransform[i].parent = transform;
    		opponent[i] = opponentTransform[i].GetComponent<Opponent>();
        	opponent[i].gameObject.name = "" + i;
        	// AI frames 5, 7, ..., 19 are all below 30 and distinct, so no two opponents retarget
        	// on the same frame.
        	opponent[i].Init(ballRigidbody, i * 2 + 5);
   		 }
    	playerTransform = game.GetPlayers();
    	coverPosition = game.GetCoverPositions();
    	closestPlayers = game.GetClosestPlayers();
    	PositionOpponents(false);
  	}

    public void StartMatch(){
        referee.StartMatch();
  		matchRunning = true;
    	lastAIPosition = ballRigidbody.position;
    }

  	public void ToggleCatapult(bool b){
  		referee.ToggleCatapult(b);
  	}

    public void UpdateAI(){
      	// Every active opponent is first set to IDLE; those not picked below drift back toward
      	// their start points.
      	if(!trophyActive && matchRunning){
            for(int i = 0; i < opponentCount; i++){
              opponent[i].Idle();
            }
			if(!backToFormation && opponentCount != 0){
				// Optimal assignment problem
	      		bool[] assigned = new bool[MAX_OPPONENTS + START_OPPONENT_NUM];
	      		int[] players = new int[opponentCount];
	      		float[] costs = new float[opponentCount];
	      		Vector3[] closePlayers = game.GetPlayersToCover();
	      		for(int i = 0; i < closestPlayerNum; i++){
			  		for(int j = 0; j < opponentCount; j++){
				    	// For every player after the first, the distance is taken from a point
				    	// shifted back by the ball's movement since the previous UpdateAI call.
				    	Vector3 correctionVector = i == 0 ? Vector3.zero : ballRigidbody.position - lastAIPosition;
				  		costs[j] = Vector3.SqrMagnitude(closePlayers[i] - opponentTransform[j].position - correctionVector);
				  		players[j] = j;
			  		}
			  		Sorter.Sort(ref costs, ref players);
		      		bool done = false;
		      		for(int j = 0; j < opponentCount && !done; j++){
							if(!assigned[players[j]]){
								// Cover point lies 15% of the way from the player toward the ball,
								// e.g. player at (1,0,0) and ball at the origin give (0.85,0,0).
								Vector3 p = ((1f - 0.15f) * closePlayers[i] + 0.15f * ballRigidbody.position);
								opponent[players[j]].SetPosition(p);
								assigned[players[j]] = true;
								done = true;
						}
					}
			    }
			}
		}
		// Updated on every call, even when no assignment ran, so the correction spans only one
		// call.
		lastAIPosition = ballRigidbody.position;
    }

  	public void Reset(bool orderedPowerup){
  		if(opponent != null){
  			Debug.Log(opponentCount + " opponents.");
  			coverPosition = game.GetCoverPositions();
    		closestPlayers = game.GetClosestPlayers();
    		PositionOpponents(orderedPowerup);	
    		matchRunning = false;
  		}
  	}

  	void PositionOpponents(bool orderedPowerup){
  		for(int i = 0; i < MAX_OPPONENTS; i++){
  			opponent[i].Deactivate();
  		}
      	Vector3 newPosition = Vector3.zero;
      	Vector3 fieldMedian = game.GetPlayerMedian();
      	Vector3 fieldExtents = game.GetPlayerExtents();
      	float[] distances = new float[opponentCount];
      	int[] index = new int[opponentCount];

      	// Opponents sit at equal angles around the players' median from a random start in [0, π),
      	// e.g. four get 90 degree steps. Each try scales x and z separately by 0.2 to 0.6 of the
      	// extents and is rejected within 0.4 of the origin or 0.2 of an earlier opponent or any
      	// player; up to 100 tries.
      	float angle = Random.value * Mathf.PI;
      	for(int i = 0; i < opponentCount; i++){
      		bool cancel = false;
      		for(int j = 0; j < 100 && !cancel; j++){
      			float a = i * Mathf.PI * 2 / opponentCount + angle;
		      	newPosition = fieldMedian;
		      	newPosition.x += Mathf.Cos(a) * fieldExtents.x * Random.Range(.2f, .6f);
		      	newPosition.z += Mathf.Sin(a) * fieldExtents.z * Random.Range(.2f, .6f);	
		    	cancel = true;
				if(newPosition.magnitude < 0.4f){
			  		cancel = false;
				}
		      	for(int k = 0; k < i && cancel; k++){
					if(Vector3.Distance(newPosition, opponentTransform[k].position) < .2f){
			      		cancel = false;
					}	
		      	}
		      	for(int k = 0; k < playerTransform.Length && cancel; k++){
					if(Vector3.Distance(newPosition, playerTransform[k].position) < .2f){
			      		cancel = false;
					}	
		      	}
		    }
		    if(cancel){
		      	opponentTransform[i].position = newPosition;
		      	opponent[i].Reset();
		      	distances[i] = Vector3.SqrMagnitude(newPosition);
		      	index[i] = i;
		    }
	      	else{
				Debug.LogWarning("Not enough space for opponent.");
			    distances[i] = Vector3.SqrMagnitude(newPosition);
				index[i] = i;
			}
		}

      	// distances hold squared distances from the world origin; index is reordered alongside
      	// them for the referee choice.
      	Sorter.Sort(ref distances, ref index);

  		for(int i = opponentCount; i < MAX_OPPONENTS; i++){
  			opponentTransform[i].position = new Vector3(100, 0, 0);
  		}

      	Debug.Log(opponentCount + " opponents positioned.");
      	Vector3 refPos;
      	if(orderedPowerup){
      		refPos = new Vector3(-0.78f, 0, 0.5f);
      	}
      	else if(opponentCount == 0){
      		refPos = Vector3.zero;
      	}
      	else{
  			// Below difficulty 5 the referee is placed from index[0], otherwise from index[2], at
  			// 1.5 times that opponent's position.
  			int farnessIndex = Progress.instance.Difficulty < 5 ? index[0] : index[2];
      		refPos = opponentTransform[farnessIndex].position * 1.5f;
      	}
      	referee.Reset(refPos);
  	}


  	public void ToggleIce(bool b){
  		for(int i = 0; i < opponentCount; i++){
  			opponent[i].ToggleIce(b);
  		}
  		referee.ToggleIce(b);
  	}

    public void ToggleStop(bool b){
        for (int i = 0; i < opponentCount; i++)
        {
            opponent[i].ToggleStop(b);
        }
        referee.ToggleStop(b);
    }

    public void ToggleTree(bool b){
  		for(int i = 0; i < opponentCount; i++){
  			opponent[i].ToggleTree(b);
  		}
  	}

  	public void ToggleWait(bool b){
  		for(int i = 0; i < opponentCount; i++){
  			opponent[i].ToggleWait(b);
  		}
  	}

  	/// <summary>
  	/// Returns the whole pool of eight, including inactive opponents parked at x = 100.
  	/// </summary>
  	public Transform[] GetPositions(){
  		return opponentTransform;
  	}

  	public void SetRefereeNervosity(bool b){
  		referee.SetNervosity(b);
  	}

  	public void ToggleTrophy(bool b, Vector3 center){
  		for(int i = 0; i < opponentCount; i++){
  			// Uses steps of 360/(opponentCount+1) degrees on a 0.1 circle, so one step stays
  			// empty; e.g. 3 opponents sit at 0, 90 and 180 degrees.
  			float angle = 2 * Mathf.PI * i / (opponentCount + 1);
  			float d = 0.1f;
  			Vector3 offset = new Vector3(Mathf.Cos(angle) * d, 0, Mathf.Sin(angle) * d);
  			opponent[i].ToggleTrophy(b, (center + offset));
		}
  		trophyActive = b;
  		referee.ToggleTrophy(b, center);
  		Debug.Log("Trophy " + b);
  	}

  	public void BackToFormation(bool b){
		if(b){
			// Only blocks the assignment in UpdateAI; that method still sets opponents to IDLE
			// each call.
			backToFormation = true;
			for(int i = 0; i < opponentCount; i++){
  				opponent[i].Idle();
		    }
		} else {
			backToFormation = false;
		}

  	}

  
  	public Vector3 ToggleDoppelganger(bool b){
  		return referee.ToggleDoppelganger(b);
  	}

  	public void SetLevelType(Material fieldMaterial){
  		closestPlayerNum = 3;
  		opponentMaterial.SetTexture("_MainTex", opponentTexture[Progress.instance.levelType]);
  		// Level types below 10 use the standard shader on a black field; others pick random
  		// opponent and field colours from the lists.
  		if(Progress.instance.levelType < 10){
  			opponentMaterial.shader = opponentStandardShader;
  			fieldMaterial.color = Color.black;
		} else {
			opponentMaterial.shader = opponentRandomShader;
		   	opponentMaterial.color = randomOpponentColors[Random.Range(0, randomOpponentColors.Length)];
		   	fieldMaterial.color = randomFieldColors[Random.Range(0, randomFieldColors.Length)];
		}

	  	// Limits which pool entries the toggles and UpdateAI reach and how many the next placement
	  	// positions.
	  	opponentCount = levelOpponentCount[Progress.instance.Difficulty];
	  	Debug.Log("OPPONENT COUNT" + opponentCount);
  	}



	public Color GetOpponentColor(){
		return opponentMaterial.color;
	}

    public void Bomb(){
        for(int i = 0; i < opponentCount; i++){
            if(Vector3.Distance(ballRigidbody.position, opponentTransform[i].position) < .6f){
                opponent[i].Bomb();
            }
        }
    }
}
