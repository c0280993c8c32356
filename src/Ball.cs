/*
 * Drives the ball through a small state machine held in the int state: held by a player, in free
 * flight after a shot, round finished, invincible flight, bomb and remote control. Other objects
 * switch states through Shoot, Catapult, MakeBomb, MakeCatapult, ToggleRemote and Reset. Trigger
 * contacts, chosen by layer, hand the ball to a player or end the round through game.Score. Update
 * runs the per-state effects and ends the round once a free ball has flown longer than the wait
 * time. shotTime is the shared clock for that timeout, and setting it far ahead keeps the timeout
 * from firing.
 */
using UnityEngine;


public class Ball : MonoBehaviour{


	public Transform shadowTransform;
	public Game game;
	public Referee referee;
	public Tutorial tutorial;
	public PowerUpManager powerUpManager;
	public Tokens tokens;

	public Material playerMaterial;
	public Material playerShootMaterial;
	public ParticleSystem particleSystem;
	public TrailRenderer trailRenderer;
	public Transform cameraTransform;
	public Transform bombTransform;
	public Transform remoteArrowTransform;
	public Transform hexagonTransform;
	public OpponentTeam opponentTeam;




	/// <summary>
	/// Renderer of the player who caught the ball last; Reset uses it without a check, so a catch
	/// must come first.
	/// </summary>
	private Renderer lastPlayerRenderer;
	private ParticleSystem.Particle particle;

	private const int TITLE_SCREEN = -1;
	private const int FREE = 0;
	private const int PLAYER = 1;
	private const int ROUND_FINISHED = 2;
	private const int INVINCIBLE = 3;
	private const int BOMB = 4;
	private const int REMOTE = 5;

	private float spin;
	private int state;
	private float shotTime;
	private Vector3 lockPosition;
	private bool isAcid;
	private bool isLaser;
	private bool activeIsSoldier = true;
	private SpringJoint springJoint;
	private float bombSize;
	private bool catapultShot;

	private Rigidbody rigidbody;

	void Start(){
		rigidbody = transform.GetComponent<Rigidbody>();
		// Low sleep thresholds keep the body awake at tiny speeds, such as the 0.01 upward
		// velocity set each frame while the ball is held.
		rigidbody.sleepVelocity = 0.0001f;
		rigidbody.sleepAngularVelocity = 0.0001f;
	}

	void Update() {

		if(state == FREE){
			float shotWaitTime = 2f;
			if(isAcid){
				shotWaitTime *= 0.5f;
			}
			// A shot at t=10 ends the round after t=12, or after t=11 with acid.
			if(Time.time - shotWaitTime > shotTime){

				game.Score(2);
				state = ROUND_FINISHED;
			}
		}else if(state == PLAYER){
			// Reapplied every frame while held; BounceBall snaps the ball back to lockPosition.
			rigidbody.velocity = Vector3.up * 0.01f;
		}else if(state == BOMB){
			bombTransform.localScale = Vector3.one * bombSize;
			// Scale starts at 1 from MakeBomb and grows 0.3 per second, so it is 1.6 after two
			// seconds.
			bombSize += Time.deltaTime * 0.3f;
		}else if(state == REMOTE){
			remoteArrowTransform.position = transform.position;
		}
		hexagonTransform.RotateAround(Vector3.up, -Time.deltaTime);
	}



	void LateUpdate(){
		// Runs after this frame's Update calls and keeps the shadow under the ball, just above the
		// ground plane.
		shadowTransform.position = new Vector3(transform.position.x, 0.001f, transform.position.z);			
	}

	public void BounceBall(){

		if(state == PLAYER){
			rigidbody.MovePosition(lockPosition);
		}
	}
	

	/// <summary>
	/// Returns -1 if the referee rejects the shot, and otherwise 1 when the ball is more than 0.9
	/// from the referee, else 0. If the ball is not held, nothing is fired, but the distance result
	/// is still returned. shotStrength and shotOriginBuffer do not affect the force.
	/// </summary>
	public int Shoot(Vector3 shootVector, float shotStrength, Vector3 shotOriginBuffer){

		var isValidShot = true;
		if(state == PLAYER){
			trailRenderer.enabled = true;
			trailRenderer.time = 0.15f;
			// Clears the held velocity first, so the impulse alone sets the flight.
			rigidbody.velocity = Vector3.zero;
			rigidbody.angularVelocity = Vector3.zero;
			// The impulse is always 4 across plus 0.7 up; (3,0,4) becomes (2.4,0.7,3.2).
			shootVector = shootVector.normalized * 4 + Vector3.up * 0.7f;
			rigidbody.AddForce(shootVector, ForceMode.Impulse);

			isValidShot = referee.BallShot(shootVector);

			shotTime = Time.time;

			if(!activeIsSoldier){
				lastPlayerRenderer.material = playerShootMaterial;
			}
				for (int i = 0; i < 10; i++)
				{
					particleSystem.Emit(transform.position, Random.onUnitSphere * 0.5f, 0.01f, 0.5f, Color.white);
				}
			spin = 100;

			state = FREE;
		}
		if(isValidShot){
			if(Vector3.Distance(referee.transform.position, transform.position) > 0.9f){
				return 1;
			}else{
				return 0;
			}
		}else{
			return -1;
		}
	}

	void OnTriggerEnter (Collider other) {
		if (state == PLAYER || state == FREE || state == REMOTE || state == INVINCIBLE){
			if (other.gameObject.layer == 9) { // player
				// A held ball that touches a player is only caught during a catapult flight.
				if ((state == FREE || state == INVINCIBLE) || catapultShot) {
					rigidbody.velocity = Vector3.zero;
					rigidbody.angularVelocity = Vector3.zero;
					rigidbody.position = other.transform.position + new Vector3(-0.03f, 0f, -0.05f);
					hexagonTransform.position = rigidbody.position + Vector3.up * 0.01f;
					// The stored position is what BounceBall returns the held ball to.
					lockPosition = rigidbody.position;
					state = PLAYER;
					other.GetComponent<Player>().GetBall();
					game.ArriveAtPlayer();

					// Reset the previous player's material
					if(lastPlayerRenderer != null && !activeIsSoldier){
						lastPlayerRenderer.material = playerMaterial;				
					}
					// Record whether the new active player is a soldier
					activeIsSoldier = other.CompareTag("soldier");
					lastPlayerRenderer = other.GetComponent<Renderer>();

					// update the AI
					opponentTeam.UpdateAI();
			
					spin = 0;
				}
			}else if (other.gameObject.layer == 10 && state != INVINCIBLE) { // opponent
				// Reverses and halves the velocity, then adds a unit impulse pointing from the
				// opponent to the ball.
				rigidbody.velocity *= -0.5f;
				Vector3 normal = transform.position - other.transform.position;
				normal.Normalize();
				rigidbody.AddForce(normal, ForceMode.Impulse);
				game.Score(1);
				state = ROUND_FINISHED;
				spin = 0;
			}else if (other.gameObject.layer == 12) { // referee
				referee.Hit();							
				rigidbody.velocity *= -0.2f;
				// Moves the ball 80% of the way to the referee: with the ball at x=1 and the
				// referee at 0, it ends at 0.2.
				rigidbody.position = 0.2f * rigidbody.position + 0.8f * other.transform.position;
				particleSystem.Emit(transform.position, -rigidbody.velocity * 0.2f + Random.onUnitSphere * 0.1f, 0.01f, 0.4f, Color.white);
				particleSystem.Emit(transform.position, -rigidbody.velocity * 0.2f + Random.onUnitSphere * 0.1f, 0.01f, 0.4f, Color.white);
				particleSystem.Emit(transform.position, -rigidbody.velocity * 0.2f + Random.onUnitSphere * 0.1f, 0.01f, 0.4f, Color.white);
				particleSystem.Emit(transform.position, -rigidbody.velocity * 0.2f + Random.onUnitSphere * 0.1f, 0.01f, 0.4f, Color.white);
				game.Score(0);
				state = ROUND_FINISHED;
				spin = 0;
			}else if (other.gameObject.layer == 14) { // powerup
				powerUpManager.PickUp();
				tutorial.PickupPowerup();
			}else if (other.gameObject.layer == 16) { // boundary
				// Steps back a tenth of the velocity before reversing, so the ball leaves the
				// boundary rather than staying inside it.
				rigidbody.position -= rigidbody.velocity * 0.1f;
				rigidbody.velocity *= -1;
				spin = 0;
			}else if (other.gameObject.layer == 18) { // token
				int tokenIndex;
				// If the name does not parse, tokenIndex is 0.
				int.TryParse(other.gameObject.name, out tokenIndex);
				tokens.Take(tokenIndex);
			}
			// Any trigger here except the referee ends a catapult flight, including layers not
			// handled above.
			if(catapultShot && other.gameObject.layer != 12){
				Debug.Log("Land catapult.");
				powerUpManager.CatapultLanded();
				catapultShot = false;
			}
		}

	}


	void OnCollisionEnter(Collision collision) {
		if (collision.collider.gameObject.layer == LayerMask.NameToLayer("FieldBoundaries")) {
			// Only impacts whose summed force exceeds 2 (squared, 4) speed the ball up by 30% and
			// play the sound.
			if (collision.impactForceSum.sqrMagnitude > 4) { // min speed for bounce sound
				rigidbody.velocity *= 1.3f;
				Sound.instance.soundAndAnimation.PlayWallBounce();
			}
		}
	}

	public bool IsShootable(){

		return state == PLAYER;
	}

	/// <summary>
	/// True freezes the ball and shows the growing bomb model in its place. False unfreezes it,
	/// restarts the shot timeout and frees the ball. With explode, it is also pushed toward the
	/// closest player with an impulse six times the offset, so farther players get a harder push.
	/// </summary>
	public void MakeBomb(bool b, bool explode){

		if(b){
			state = BOMB;
			rigidbody.constraints = RigidbodyConstraints.FreezePosition;
			rigidbody.velocity = Vector3.zero;
			GetComponent<Renderer>().enabled = false;
			bombTransform.GetComponent<Renderer>().enabled = true;
			bombTransform.position = new Vector3(transform.position.x, 0, transform.position.z);
			bombTransform.eulerAngles = new Vector3(290, 180, 0);
			bombSize = 1;
			Debug.Log("Ball to bomb.");
		}else{
			shotTime = Time.time;
			rigidbody.constraints = RigidbodyConstraints.None;
			Transform[] playerTFs = game.GetPlayers();
			Vector3 closestPlayer = playerTFs[game.GetClosestPlayerIndex(transform.position)].position;
			if(explode){
				rigidbody.AddForce((closestPlayer - transform.position) * 6, ForceMode.Impulse);	
			}
			state = FREE;
			GetComponent<Renderer>().enabled = true;
			bombTransform.GetComponent<Renderer>().enabled = false;
			Debug.Log("Ball stop bomb.");
		}
	}

	public void ShotAtClosestPlayer(){

		var freePlayerPosition = game.GetClosestFreePlayerPosition();

		// Six times the offset covers it in about a sixth of a second if nothing else acts;
		// INVINCIBLE makes opponents pass through while players still catch it.
		rigidbody.velocity = (freePlayerPosition - rigidbody.position) * 6f;

		shotTime = Time.time;
		state = INVINCIBLE;

	}



	/// <summary>
	/// True freezes the ball in INVINCIBLE so Catapult can fire. False moves shotTime 99 seconds
	/// ahead so the free-flight timeout waits.
	/// </summary>
	public void MakeCatapult(bool b){
		if(b){
			state = INVINCIBLE;
			rigidbody.constraints = RigidbodyConstraints.FreezePosition;
			rigidbody.velocity *= 0.1f;
			Debug.Log("Ball to catapult.");
		}else{
			shotTime = Time.time + 99f;
			rigidbody.constraints = RigidbodyConstraints.None;
		}
	}

	public bool Catapult(Vector3 shotOrigin){
		if(state == INVINCIBLE){
			Debug.Log("Catapulting ...");
			trailRenderer.time = 0.5f;
			rigidbody.velocity = Vector3.zero;
			rigidbody.angularVelocity = Vector3.zero;
			// The impulse grows with the distance to shotOrigin, plus a fixed upward 5.
			Vector3 t = shotOrigin - rigidbody.position;
			t += Vector3.up * 5f;
			rigidbody.AddForce(t, ForceMode.Impulse);
			for (int i = 0; i < 10; i++)
			{
				particleSystem.Emit(transform.position, Random.onUnitSphere * 0.5f, 0.01f, 0.5f, Color.white);
			}
			// The half-second offset lets a catapult flight last 2.5 seconds before timing out, or
			// 1.5 with acid.
			shotTime = Time.time + 0.5f;
			catapultShot = true;
			state = FREE;
			return true;
		}
		return false;
	}
	/// <summary>
	/// Ends the round only when the ball is held and the last catcher is tagged soldier.
	/// </summary>
	public void RemoveSoliders(){
		if(activeIsSoldier){
			if(state == PLAYER){
				game.Score(2);
				state = ROUND_FINISHED;
			}	
		}
	}
	public void ToggleRemote(bool b){
		if(b){
			rigidbody.velocity = Vector3.zero;
			remoteArrowTransform.GetComponent<Renderer>().enabled = true;
			state = REMOTE;
		}else{
			state = FREE;
			remoteArrowTransform.GetComponent<Renderer>().enabled = false;
		}
	}

	public void ToggleLaser(bool b){
		isLaser = b;
	}


	public void ToggleAcid(bool b){
		isAcid = b;
	}

	public void Drag(Vector3 v){
		// Moves a deltaTime fraction of the way toward v each call, about 1/60 per frame at 60
		// fps.
		Vector3 d = (1f - Time.deltaTime) * transform.position + Time.deltaTime * v;
		rigidbody.MovePosition(d);
		remoteArrowTransform.up = v - transform.position;
		// Keeps only the arrow's heading and sets a fixed pitch of 180.
		remoteArrowTransform.eulerAngles = new Vector3(180f, remoteArrowTransform.eulerAngles.y, 0f);
	}

	public void Reset(Vector3 origin){
		state = PLAYER;
		trailRenderer.enabled = false;
		lastPlayerRenderer.material = playerMaterial;
		// A far-future shotTime, so no timeout can fire until the next shot sets it again.
		shotTime = Time.time + 999999;
		rigidbody.velocity = Vector3.zero;
		rigidbody.angularVelocity = Vector3.zero;
		rigidbody.position = origin + new Vector3(-0.02f, 0f, -0.04f);
		hexagonTransform.position = rigidbody.position;
		lockPosition = rigidbody.position;

		catapultShot = false;
		Debug.Log("Ball reset.");
	}



}
