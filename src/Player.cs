/*
 * Makes each field player drift slowly around its home position, except the one that last called
 * GetBall, held in a static field shared by all players. SetPosition moves the home, snaps the
 * player there and sets the shared move flag.
 */
using UnityEngine;

public class Player : MonoBehaviour {

	Game game;
	Vector3 defaultPosition, targetPosition;
	static Player playerWithBall;
	public static bool move = true;

	void Start(){
		game = FindObjectOfType<Game>();
		defaultPosition = transform.position;
	}

	public void GetBall(){
		playerWithBall = this;
	}

	public void SetPosition(Vector3 v){
		move = true;
		defaultPosition = v;
		transform.position = defaultPosition;
		SetNewTargetPosition();
	}
		
    void Update(){
        // Drift only runs while game.state is STANDARD and the static move flag is set.
        if (game.state != Game.STANDARD || playerWithBall == this || !move)
        {
            return;
        }
        float speed = 0.3f;
        transform.position = ((1f - Time.deltaTime * speed) * transform.position + Time.deltaTime * speed * targetPosition);

        // Chance of deltaTime per frame, so a new target is picked about once per second on
        // average.
        if (Random.value < Time.deltaTime)
        {
            SetNewTargetPosition();
        }
    }
    
    void SetNewTargetPosition(){
    	Vector3 change = Random.onUnitSphere * Random.Range(0.05f, 0.15f);
    	change.y = 0;
    	targetPosition = defaultPosition + change;
    }

}
