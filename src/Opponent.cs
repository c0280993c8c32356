/*
 * Drives one opponent as a state machine: Update eases velocity toward targetVelocity each frame,
 * while targetVelocity is recomputed only on frames matching AIframe. GetBall, Idle and
 * SetPosition are ignored while inactive, on ice or bombed, so those states end only through the
 * toggles, Deactivate, Reset or Init. Deactivate parks it off-field with renderer and collider
 * off; Reset brings it back in START with a difficulty-based speed.
 */
using UnityEngine;

public class Opponent : MonoBehaviour {

		public Mesh[] opponentSkinTypes;
    	public Material standardOpponentMaterial;

    	/// <summary>
    	/// START has no branch in Update and falls through to the steering code, where no target is
    	/// set for it, so after Reset zeroes targetVelocity the opponent slows to rest.
    	/// </summary>
    	const int START = -1, INACTIVE = -2, IDLE = 0, GET_BALL = 1, GET_PLAYER = 2, TROPHY = 3, ICE = 4, BOMBED = 5;
    	const float STANDARD_SPEED = 0.12f, STANDARD_AGILITY = 10;
    	Rigidbody ballRigidbody;
    	Vector3 velocity = Vector3.zero, targetVelocity = Vector3.zero;
    	Vector3 startPosition, targetPosition;
    	Transform targetTransform;
      /// <summary>
      /// Compared with Time.frameCount % 30, so retargeting happens once every 30 frames; values of
      /// 30 or more never match.
      /// </summary>
      int AIframe;
    	int state = START;
    	float speed = STANDARD_SPEED, agility = STANDARD_AGILITY;
    	int turn;
      float bombedTime;
      bool ice;

    	void Start(){
    		// When OpponentTeam creates the opponent, Init runs at instantiation and this Start
    		// only before the first Update, so the START set here replaces Init's IDLE.
    		standardOpponentMaterial = GetComponent<Renderer>().sharedMaterial;
            startPosition = transform.position;
            state = START;
            GetComponent<MeshFilter>().mesh = opponentSkinTypes[Random.Range(0, opponentSkinTypes.Length)];
        }
        public void Init(Rigidbody ballRigidbody, int AIframe){
            this.AIframe = AIframe;
            this.ballRigidbody = ballRigidbody;
    		state = IDLE;
    	}

    	void Update(){
    		if(state == INACTIVE){
    			return;
    		}

    		// Idle
    		if(state == IDLE){
            	if(Time.frameCount % 30 == AIframe){
            		targetVelocity = startPosition - transform.position + new Vector3(1, 0, 1) * Random.value * 0.1f;
    				targetVelocity = targetVelocity.normalized * speed;
            	}
    			// Moves velocity a fraction deltaTime*agility of the way to targetVelocity, about
    			// 17% per frame at 60 fps with agility 10; with agility 0 the velocity is kept
    			// unchanged.
    			velocity = (1f - Time.deltaTime * agility) * velocity + Time.deltaTime * agility * targetVelocity;
				transform.position += velocity * Time.deltaTime;
    			return;
    		}

    		// On ice
    		if(state == ICE){
    			transform.position += velocity * Time.deltaTime;
    			return;
    		}

            // Bombed
            if (state == BOMBED)
            {
                // Speed decays by about a factor e^-5 per second, and Deactivate runs once
                // bombedTime passes two seconds.
                velocity *= 1f - Time.deltaTime * 5;
                transform.position += velocity * Time.deltaTime;
                bombedTime += Time.deltaTime;
                if (bombedTime > 2)
                {
                    Deactivate();
                }
                return;
            }
    		// Move towards defined position
    		Debug.DrawRay(transform.position, targetPosition - transform.position);
    		if(Time.frameCount % 30 == AIframe){
    			if(state == GET_BALL){
    				targetVelocity = ballRigidbody.position - transform.position;
    				targetVelocity = targetVelocity.normalized * speed;
    				targetVelocity.y = 0;
    			}
    			else if(state == GET_PLAYER){
    				targetVelocity = targetPosition - transform.position;
    				targetVelocity = targetVelocity.normalized * speed;
    				targetVelocity.y = 0;
    			}
                else if(state == TROPHY){
                    targetVelocity = targetPosition - transform.position;
                    targetVelocity = targetVelocity.normalized * speed;
                    targetVelocity.y = 0;
                }
    		}
    		velocity = (1f - Time.deltaTime * agility) * velocity + Time.deltaTime * agility * targetVelocity;
			transform.position += velocity * Time.deltaTime;
    	}

    	public void GetBall(){
    		if(state == INACTIVE || state == ICE || state == BOMBED){
    			return;
    		}
    		targetTransform = ballRigidbody.transform;
    		state = GET_BALL;
    	}

        public void Idle(){
            if (state == INACTIVE || state == BOMBED || state == ICE)
            {
                return;
            }
            state = IDLE;
        }

        public void SetPosition(Vector3 targetPosition){
        	if(state == INACTIVE || state == BOMBED || state == ICE){
    			return;
    		}
        	this.targetPosition = targetPosition;
    		state = GET_PLAYER;
        }

    	public void ToggleIce(bool b){
    		// Turning on zeroes steering and sets a 0.03 slide in the x-z plane, away from the
    		// ball when within 0.4 of it, otherwise random. Turning off restores STANDARD_SPEED,
    		// replacing any speed Reset set, and goes to IDLE, also from BOMBED.
    		if(b && state != INACTIVE){
                // Get off the ground
    			agility = 0;
    			speed = 0;
    			if(Vector3.Distance(transform.position, ballRigidbody.position) < 0.4f){
    				velocity = transform.position - ballRigidbody.position;
    			}
    			else{
    				velocity = Random.onUnitSphere;
    			}
    			velocity.y = 0;
    			velocity = velocity.normalized * 0.03f;
                // Change state
    			state = ICE;
    		}
    		else if(state != INACTIVE){
                // Reset
    			agility = STANDARD_AGILITY;
    			speed = STANDARD_SPEED;
                if(state != INACTIVE)
    			    state = IDLE;
    		}
    	}

    	/// <summary>
    	/// Hides the opponent at startPosition, motionless, on layer 16; turning off restores
    	/// movement values, renderer and layer 10 but not state or position.
    	/// </summary>
    	public void ToggleTree(bool b){
    		if(b){
    			agility = 0;
    			speed = 0;
    			transform.position = startPosition;
    			velocity = Vector3.zero;
    			GetComponent<Renderer>().enabled = false;
    			gameObject.layer = 16;
    		}
    		else{
    			agility = STANDARD_AGILITY;
    			speed = STANDARD_SPEED;
    			GetComponent<Renderer>().enabled = true;
				gameObject.layer = 10;
    		}
    	}

    	public void ToggleWait(bool b){
    		if(b){
    			agility = 0;
    			speed = 0;
    			velocity = Vector3.zero;
    			gameObject.layer = 16;
    		}
    		else{
    			agility = STANDARD_AGILITY;
    			speed = STANDARD_SPEED;
				gameObject.layer = 10;
    		}
    	}

    	public void ResetMovementProperties(){
    		speed = STANDARD_SPEED;
    		agility = STANDARD_AGILITY;
    	}

    	public void ToggleTrophy(bool b, Vector3 v){
    		if(state == INACTIVE){
    			return;
    		}
    		if(b){
    			state = TROPHY;
    			targetPosition = v;
    		}
    		else{
    			state = IDLE;
    		}
    	}

        public void ToggleStop(bool b){
            // Reuses ICE with zero velocity, so Update's coasting branch holds the opponent still
            // and orders are ignored until ToggleStop(false).
            if (b && state != INACTIVE)
            {
                agility = 0;
                speed = 0;
                velocity = Vector3.zero;
                // Change state
                state = ICE;
            }
            else if (state != INACTIVE)
            {
                // Reset
                agility = STANDARD_AGILITY;
                speed = STANDARD_SPEED;
                if (state != INACTIVE)
                    state = IDLE;
            }
        }

        public void Reset(){
    		startPosition = transform.position;
    		targetVelocity = Vector3.zero;
    		GetComponent<Renderer>().enabled = true;
            GetComponent<Collider>().enabled = true;
            state = START;
    		// Difficulty 10 gives 0.14; otherwise 0.08 plus 0.01 per level, e.g. difficulty 4
    		// gives 0.12.
    		speed = Progress.instance.Difficulty == 10 ? 0.14f : 0.08f + Progress.instance.Difficulty * 0.01f;
        }

        public void Bomb(){
            // Reading material gives this renderer its own instance, so the offset affects only
            // this opponent; Deactivate restores the shared material.
            GetComponent<Renderer>().material.SetTextureOffset("_MainTex", new Vector2(0, -0.5f));
            velocity = (transform.position - ballRigidbody.position).normalized;
            transform.position += velocity * 0.1f;
            state = BOMBED;
            bombedTime = 0;
        }

        public void Deactivate(){
        	state = INACTIVE;
    		transform.position = new Vector3(100, 0, 0);
    		startPosition = transform.position;
    		GetComponent<Renderer>().enabled = false;
    		GetComponent<Collider>().enabled = false;
    		GetComponent<Renderer>().material = standardOpponentMaterial;
        }

}
