/*
 * Moves the referee figure each frame according to a small state machine. In START it waits until
 * StartMatch. In STANDARD it steers, every tenth frame, toward a point worked out from the ball
 * and the players' median, and sidesteps when the ball is close ahead. In DODGING it moves away
 * from a shot. In HIT it slides off with falling speed. Trophy, catapult, stop, ice, acid,
 * nervosity and doppelganger switch or tune this behaviour. Reset places the referee and caches
 * the player median and extents.
 */
using UnityEngine;

public class Referee : MonoBehaviour
{
    public Rigidbody ballRigidbody;
    private Vector3 velocity = Vector3.zero;
    private Vector3 targetVelocity = Vector3.zero;
    /// <summary>
    /// Sets how quickly velocity follows targetVelocity. At 60 fps, 20 moves a third of the way
    /// each frame; under ice, 1 moves one sixtieth.
    /// </summary>
    private float agility = STANDARD_AGILITY;
    public Game game;
    public SoundAndAnimation soundAndAnimation;
    public Transform doppelGangerTransform;
    public Transform hexagonTransform;

    const int START = -1;
    const int STANDARD = 0;
    const int DODGING = 1;
    const int HIT = 2;

    private int state = START;

    const float STANDARD_AGILITY = 20;

    float levelSpeed;
    float speed;
    float acidMultiplier = 1.0f;

    Vector3 targetPosition;

    Transform targetTransform;

    Vector3 startPosition;

    /// <summary>
    /// Update runs the steering when frameCount % 10 equals this value, so the steering runs on
    /// every tenth frame.
    /// </summary>
    int AIframe;

    Vector3 playerMedian;
    Vector3 playerExtents;

    /// <summary>
    /// Updated only by the steering pass and zeroed by Reset. BallShot reads this cached value, not
    /// a fresh distance.
    /// </summary>
    float distanceToBall;

    bool ice = false;
    bool stop = false;

    float speedDistanceMultiplier;
    float catapultSpeed;

    // Use this for initialization
    void Start()
    {
        AIframe = 0;
        startPosition = transform.position;
        state = START;
    }

    public void StartMatch()
    {
        state = STANDARD;
        // Example: difficulty 5 gives 0.3 + 0.06 = 0.36. Difficulty 10 is set to 0.4.
        levelSpeed = Progress.instance.Difficulty != 10 ? 0.3f + Progress.instance.Difficulty * 0.012f : 0.4f;
        speed = levelSpeed;
    }

    bool trophy = false;
    bool doppelganger = false;
    bool catapult = false;

    // Update is called once per frame
    void Update()
    {
        if(!trophy)
        {
            if(state == HIT)
            {
                // After a hit, speed decays by a factor of (1 - 10·dt) each frame, about 0.83 per
                // frame at 60 fps.
                velocity = (1 - Time.deltaTime * 10) * velocity;
                transform.position += velocity * Time.deltaTime;
            }
            else if(state != START && !stop)
            {
                if(catapult)
                {
                    // Catapult mode places the referee directly on a circle of radius 0.5 around
                    // the player median, without using velocity.
                    transform.position = playerMedian + new Vector3(Mathf.Sin(Time.time * catapultSpeed), 0, Mathf.Cos(Time.time * catapultSpeed)) * 0.5f;
                }
                else if (state == STANDARD)
                {
                    // Speed falls by 0.01·multiplier per second and never drops below 0.28.
                    // Example: from 0.3 at multiplier 1 it reaches the floor in 2 seconds.
                    speed = Mathf.Max(0.28f, speed - Time.deltaTime * 0.01f * speedDistanceMultiplier);

                    if (Time.frameCount % 10 == AIframe)
                    {
                        distanceToBall = Vector3.Distance(ballRigidbody.position, transform.position);

                        // Closer to the ball means faster. A distance of 0.5 gives 1.1, 0.25 is
                        // capped at 1.2, and 2 is raised to the 0.4 minimum.
                        speedDistanceMultiplier = Mathf.Clamp(1.5f - distanceToBall * 0.8f, 0.4f, 1.2f);

                        Vector3 v = -ballRigidbody.position + playerMedian;

                        // The offset is kept as is only when its length lies between 0.5 and 1;
                        // otherwise it is scaled to length 1.
                        if (v.magnitude > 1 || v.magnitude < 0.5f)
                        {
                            v.Normalize();
                        }

                        targetVelocity = v - transform.position;
                        float angle = Vector3.Angle(targetVelocity, ballRigidbody.position - transform.position);


                        // When the ball is within 1 unit and less than 90 degrees off the heading,
                        // the heading is replaced by a sideways one across the ball direction.
                        if (angle < 90 && distanceToBall < 1f)
                        {
                            // The sign of the cross product's y picks which side the referee
                            // sidesteps to. The normalize below removes the angle's size and keeps
                            // only the direction.
                            if (Vector3.Cross(targetVelocity, ballRigidbody.position - transform.position).y < 0)
                            {
                                angle = -angle;
                            }

                            Vector3 perp = Vector3.Cross(ballRigidbody.position - transform.position, Vector3.up);

                            targetVelocity = perp * angle;
                        }

                        targetVelocity = targetVelocity.normalized * speed * speedDistanceMultiplier;

                        // Keeps the referee moving only on the horizontal plane.
                        targetVelocity.y = 0;
                    }

                    // Exponential blend toward the target. Between steering passes it keeps
                    // chasing the last targetVelocity.
                    velocity = (1 - Time.deltaTime * agility) * velocity + Time.deltaTime * agility * targetVelocity;
                    transform.position += velocity * Time.deltaTime;
                }
                else if (state == DODGING)
                {
                    velocity = (1 - Time.deltaTime * agility) * velocity + Time.deltaTime * agility * targetVelocity;
                    transform.position += velocity * Time.deltaTime;

                    // The dodge ends once the ball's speed falls below about 0.14 (squared speed
                    // under 0.02). Half the velocity is kept as the referee returns to STANDARD.
                    if (ballRigidbody.velocity.sqrMagnitude < 0.02f)
                    {
                        state = STANDARD;
                        velocity *= 0.5f;
                    }
                }

                if(doppelganger)
                {
                    doppelGangerTransform.position += new Vector3(Mathf.Sin(Time.time * 2.0f) * 0.2f, 0, Mathf.Sin(Time.time * 1.5f) * 0.1f) * Time.deltaTime;
                }
            }
        }
        else if(trophy)
        {
            // In trophy mode the referee follows a point circling targetPosition at radius 0.15
            // and 1.5 radians per second, at its current speed.
            float radius = 0.15f;
            Vector3 offset = new Vector3(Mathf.Cos(Time.time * 1.5f) * radius, 0, Mathf.Sin(Time.time * 1.5f) * radius);
            velocity = (1 - Time.deltaTime * agility) * velocity + Time.deltaTime * agility * ((targetPosition + offset) - transform.position).normalized * speed;
            transform.position += velocity * Time.deltaTime;
        }



        if(!stop)
        {
            // The hexagon spins in every state, including trophy, unless stop is set.
            hexagonTransform.RotateAround(Vector3.up, Time.deltaTime * 2);
        }
    }

    public bool BallShot(Vector3 dir)
    {
        // The angle between the shot direction and the line from the ball to the referee.
        float angle = Vector3.Angle(dir, transform.position - ballRigidbody.position);

        // A shot within 20 degrees, with the cached distance under 1.5 and no ice, makes the
        // referee dodge.
        if (distanceToBall < 1.5f && angle < 20 && !ice)
        {
            Vector3 cross = Vector3.Cross(dir, transform.position - ballRigidbody.position);
            float ax = Vector3.Dot(cross, Vector3.up);
            // The dodge runs across the shot line, and the sign of ax picks the side. Its speed is
            // twice the current speed, times the acid multiplier.
            targetVelocity = Vector3.Cross(dir, Vector3.up) * -ax;
            targetVelocity = targetVelocity.normalized * speed * 2 * acidMultiplier;
            // Velocity is set directly, so the dodge starts without the agility blend.
            velocity = targetVelocity;
            state = DODGING;
            return true;
        }
        else if (angle > 20)
        {
            return false;
        }

        // Reached for a shot within 20 degrees that is too far away or met with ice. The result is
        // true even though the referee does not dodge.
        return true;
    }

    public void Hit()
    {
        state = HIT;
        soundAndAnimation.SwitchAnimationState(SoundAndAnimation.REFEREE_WINNING, SoundAndAnimation.LOOP);
        // The slide direction combines the push away from the ball with the ball's own velocity.
        // It is flattened and set to speed 4.
        velocity = transform.position - ballRigidbody.position;
        velocity += ballRigidbody.velocity;
        trophy = false;
        velocity.y = 0;
        velocity = velocity.normalized * 4;
    }

    public Vector3 ToggleDoppelganger(bool b)
    {
        doppelganger = b;
        // The doppelganger is first parked far off the field. When disabled it stays there, and
        // that parked point is returned.
        doppelGangerTransform.position = new Vector3(-100, -100, -100);
        doppelGangerTransform.GetComponent<Renderer>().enabled = b;
        doppelGangerTransform.GetComponent<Collider>().enabled = b;

        if(b)
        {
            doppelGangerTransform.position = transform.position;
        }

        return doppelGangerTransform.position;
    }

    public void ToggleIce(bool b)
    {
        ice = b;

        if (b)
        {
            // Ice drops agility to 1, so the referee slides; ending it restores the standard 20.
            agility = 1;
        }
        else
        {
            agility = STANDARD_AGILITY;
        }
    }

    public void ToggleStop(bool b)
    {
        stop = b;
    }

    public void SetNervosity(bool b)
    {
        if (b)
        {
            // Only true changes anything. Speed rises to 1.1 × the level speed and then decays in
            // STANDARD as usual.
            speed = levelSpeed * 1.1f;
        }
    }

    public void ToggleTrophy(bool b, Vector3 v)
    {
        trophy = b;
        targetPosition = v;
    }

    public void ToggleCatapult(bool b)
    {
        catapult = b;
        // A new circling speed between 0.3 and 0.6 is drawn on every call, including when catapult
        // is turned off.
        catapultSpeed = Random.Range(0.3f, 0.6f);
    }

    public void ToggleAcid(bool b)
    {
        if(b)
        {
            // Acid only scales the dodge speed in BallShot.
            acidMultiplier = 0.7f;
        }
        else
        {
            acidMultiplier = 1.0f;
        }
    }

    public void Reset(Vector3 pos)
    {
        soundAndAnimation.SwitchAnimationState(SoundAndAnimation.REFEREE_WINNING, SoundAndAnimation.NORMAL);
        distanceToBall = 0.0f;
        velocity = Vector3.zero;
        targetVelocity = Vector3.zero;
        // A zero position or one with x of 10 or more means no usable spot, so the referee is
        // placed randomly instead. Example: (300,0,0) takes the random branch.
        if (pos != Vector3.zero && pos.x < 10)
        {
            transform.position = pos;     
        }
        else
        {
            float randomAngle = Random.value * Mathf.PI * 2;
            float circleRadius = 0.9f;

            // The median and extents are refreshed only in this branch. STANDARD steering and
            // catapult use the last cached median.
            playerMedian = game.GetPlayerMedian();
            playerExtents = game.GetPlayerExtents();

            // The point on a circle of radius 0.9 is shifted by minus the player median.
            transform.position = new Vector3(Mathf.Sin(randomAngle) * circleRadius, transform.position.y, Mathf.Cos(randomAngle) * circleRadius) - playerMedian;

        }
        // Both branches leave the referee in START, so it stays still until StartMatch.
        state = START;
    }
}
