/*
 * Base class for power-ups that can be picked up on the field. Init stores the shared references
 * and hides the pickup. Position places it and makes it ACTIVE. PickUp or Remove hide it again and
 * set it to IDLE. Subclasses override StartEffect, Finish, Abort and Score; runningTime, default
 * 3, is returned by GetTimeForNextAction.
 */
using UnityEngine;

public class PowerUp : MonoBehaviour
{
    /// <summary>
    /// The pickup's rest position, kept at the placed point minus 0.02 on x and z. The bobbing
    /// animation and the return on pickup both use it.
    /// </summary>
    [HideInInspector] public Vector3 currentPosition;
    /// <summary>
    /// IDLE (0) while hidden, ACTIVE (1) after Position. Remove only acts on ACTIVE.
    /// </summary>
    [HideInInspector] public int state;
    [HideInInspector] public Rigidbody ballRigidbody;
    [HideInInspector] public OpponentTeam opponentTeam;
    [HideInInspector] public PowerUpManager powerUpManager;
    [HideInInspector] public Ball ball;
    [HideInInspector] public Game game;
    [HideInInspector] public SoundAndAnimation soundAndAnimation;
    [HideInInspector] public const int IDLE = 0;
    [HideInInspector] public const int ACTIVE = 1;

    public Transform powerUpTransform;
    public Renderer signRenderer;
    public int type;
    public float runningTime = 3.0f;

    public void Init(Rigidbody ballRigidbody, OpponentTeam opponentTeam, PowerUpManager powerUpManager, Ball ball, Game game, SoundAndAnimation soundAndAnimation)
    {
        this.ballRigidbody = ballRigidbody;
        this.opponentTeam = opponentTeam;
        this.powerUpManager = powerUpManager;
        this.ball = ball;
        this.game = game;
        this.soundAndAnimation = soundAndAnimation;
        GetComponent<Collider>().enabled = false;
        powerUpTransform.GetComponent<Renderer>().enabled = false;

        // The sign texture is read as an atlas four cells wide. The column offset is the
        // fractional part of type*0.25 and the row offset drops 0.25 per four types. Example: type
        // 6 gives x = 1.5 - 1 = 0.5 and y = -0.25.
        float offsetY = (int)(type / 4.0f) * -0.25f;
        signRenderer.material.SetTextureOffset("_MainTex", new Vector2((type * 0.25f) - (int)(type * 0.25f), offsetY));
    }

    public void Position(Vector3 pos)
    {
        currentPosition = pos - new Vector3(0.02f, 0, 0.02f);
        powerUpTransform.localEulerAngles = new Vector3(35, 0, 0);
        transform.position = pos;
        GetComponent<Collider>().enabled = true;
        powerUpTransform.GetComponent<Renderer>().enabled = true;
        state = ACTIVE;
    }

    public void AnimatePowerUp(float speed)
    {
        if(speed != -1)
        {
            // Bobs between 0.04 and 0.06 above the rest position, at 5 radians of sine phase per
            // second.
            powerUpTransform.position = currentPosition + Vector3.up * (Mathf.Sin(Time.time * 5) * 0.01f + 0.05f);
            powerUpTransform.RotateAround(powerUpTransform.forward, speed);
        }
        else
        {
            powerUpTransform.localEulerAngles = new Vector3(35, 0, 0);
        }
    }

    public virtual void Finish()
    {
        
    }
    
    public virtual void PickUp()
    {
        GetComponent<Collider>().enabled = false;
        powerUpTransform.GetComponent<Renderer>().enabled = false;
        transform.position = currentPosition;
        state = IDLE;
    }

    public virtual float GetTimeForNextAction()
    {
        return runningTime;
    }

    public void SetTimeForNextAction(float t)
    {
        runningTime = t;
    }

    public virtual void Score()
    {

    }

    public virtual void Abort()
    {

    }

    public virtual void StartEffect()
    {

    }

    public void Remove(bool poof)
    {
        // Calls on an already IDLE power-up do nothing, so no second poof appears.
        if(state == ACTIVE)
        {
            GetComponent<Collider>().enabled = false;
            powerUpTransform.GetComponent<Renderer>().enabled = false;
            if(poof)
            {
                powerUpManager.MakePoof(powerUpTransform.position);
            }
            transform.position = currentPosition;
            state = IDLE;
        }
    }
}
