/*
 * PowerUpManager runs the power-up cycle. In DEFAULT state it waits, then spawns a random power-up
 * at a random cover position for 6 seconds. PickUp starts that power-up's effect and switches to
 * POWERUP_RUNNING until the power-up's own duration runs out; it then calls Finish and returns to
 * DEFAULT with a 5-second gap. The cycle advances only while running is set by Run; Stop,
 * RemoveAndStop, Reset and CatapultLanded clear it. Reset and RemoveAndStop abort an active
 * effect. Each power-up gets its shared references through Init in Start.
 */
using System.Collections.Generic;
using UnityEngine;

public class PowerUpManager : MonoBehaviour {

  private const int DEFAULT = 0;
  private const int POWERUP_RUNNING = 1;

 [HideInInspector]
 public Vector3 powerupPosition = new Vector3(150,150,0);

 public Game game;
 public Transform powerupCircle;
 public Rigidbody ballRigidbody;
 public Transform thinLineTransform1;
 public Transform thinLineTransform2;
 public SoundAndAnimation soundAndAnimation;
 public OpponentTeam opponentTeam;
 public Renderer magicRenderer;
 public ParticleSystem particleSystem;

 public Transform blobShadowTransform;
 public Laser laser;
 public Catapult catapult;

 private bool laserEnabled = false;

 Vector3[,] coverPosition;
 public PowerUp[] powerUp;
 public Ball ball;
 /// <summary>
 /// Holds a deadline in Time.time units. Its meaning depends on state: the end of the visible
 /// window, the end of the effect, or the next spawn.
 /// </summary>
 float timeForNextAction;
 bool running;
 /// <summary>
 /// The index into powerUp, used for the visible pickup and for the running effect alike.
 /// </summary>
 int currentPowerUp;
 int state;
 [HideInInspector]
 public bool powerUpVisible = false;

	// Use this for initialization
	void Start () {

    for(int i = 0; i < powerUp.Length;i++)
    {
    powerUp[i].Init(ballRigidbody,opponentTeam,this,ball,game,soundAndAnimation);
    }
	}
	
	// Update is called once per frame
	void Update () {

    if(running)
    {
      switch(state)
      {
         case DEFAULT:
            if(Time.time>timeForNextAction)
            {
               // The previous pickup is removed first, whether or not it was collected.
               powerUp[currentPowerUp].Remove(true);

               int maxDiff = Settings.GetMaxDifficulty();


               bool pickFound = false;
               int pick = 0;

               // Makes up to ten tries. 80% of draws are uniform over 0..maxDiff, because the
               // integer Random.Range excludes its upper bound, and the rest return maxDiff
               // itself. At maxDiff 9, every draw is uniform. At maxDiff 10, a 2% override picks
               // index 11. A pick of 0 is rejected while the laser is enabled; any other pick ends
               // the loop.
               for(int i = 0; i < 10 && !pickFound;i++)
               {

                  if(Random.value<0.8f || maxDiff==9)
                  {
                     pick =  Random.Range(0,maxDiff+1);
                  }else{
                      pick = maxDiff;
                  }

                  if(maxDiff==10 && Random.value<0.02f)
                  {
                     pick = 11;

                  }

                  if(!(pick==0 && laserEnabled))
                  {
                     pickFound = true;
                  }else if(pick==0 && laserEnabled)
                  {
                     pickFound = false;
                  }
               }

               if(pickFound)
               {
                  currentPowerUp = pick;

                  // Draws a random row 0..9 and side 0..1, so the cover table needs at least 10×2
                  // entries and must be filled by UpdateCoverPositions first.
                  int r = Random.Range(0,10);
                  int s = Random.value>0.5f?0:1;

                  Debug.Log("Power-up type "+currentPowerUp);

                  powerUp[currentPowerUp].Position(coverPosition[r,s]);
                  powerupCircle.position = coverPosition[r,s]+ new Vector3(0,-0.005f,-0.02f);
                  powerupPosition = powerupCircle.position;
                  powerUpVisible = true;
                  MakePoof(coverPosition[r,s]);
                  // The pickup stays visible for 6 seconds. If it has not been collected by then,
                  // the next pass through this branch removes it and spawns another.
                  timeForNextAction = Time.time +6;
               }else{
                  // Reached only if all ten tries drew 0 while the laser was on, for example when
                  // maxDiff is 0. The spawn is then pushed so far off that it waits until
                  // something else resets the timer.
                  timeForNextAction = Time.time + 9999999.0f;
               }
            }else{

               // The value falls as the deadline nears and also depends on frame time. With 6
               // seconds left at 60 fps it is about 6 × 0.0167 × 3 = 0.3, and below 0.02 it is
               // sent as -1, which happens at about 0.4 seconds left at that rate.
               float a = (timeForNextAction-Time.time)*Time.deltaTime*3;

               if(a<0.02f)
               {
                  a =-1;
               }

               powerupCircle.RotateAround(Vector3.up ,-Time.deltaTime);
               powerUp[currentPowerUp].AnimatePowerUp(a);
            }
         break;
         case POWERUP_RUNNING:
            if(Time.time>timeForNextAction)
            {
               // The next spawn comes 5 seconds after the effect finishes.
               timeForNextAction = Time.time + 5f;
               powerUp[currentPowerUp].Finish();
               state = DEFAULT;
            }
         break;
      }
    }else{
       // While stopped, the deadline moves forward by each frame's time, so paused time does not
       // use up the countdown.
       timeForNextAction+=Time.deltaTime;
    }
	}

   /// <summary>
   /// Stops the cycle, removes the pickup, reloads the cover positions and schedules the next spawn
   /// 2 seconds from now for when Run resumes.
   /// </summary>
   public void Reset()
   {
      // An effect that is still active is aborted rather than finished.
      if(state==POWERUP_RUNNING)
      {
         powerUp[currentPowerUp].Abort();
         state = DEFAULT;
      }

      powerUpVisible = false;
      timeForNextAction = Time.time + 2f;
      UpdateCoverPositions();
      running = false;
      powerUp[currentPowerUp].Remove(false);

      powerupCircle.position = new Vector3(100,50,0);
      powerupPosition = powerupCircle.position;


      ToggleLaser(false); //disable laser

      // Gives the power-up at index 1 a duration of 3 seconds minus 0.1 per selected difficulty
      // level; for example, difficulty 5 gives 2.5 seconds.
      float runningTime = 3f - Settings.GetSelectedDifficulty()*0.1f;
      powerUp[1].SetTimeForNextAction(runningTime);
   }

   /// <summary>
   /// Hides the laser only when disabling. The flag decides whether index 0 may be spawned.
   /// </summary>
   public void ToggleLaser(bool b)
   {
      if(!b)
      {
        laser.Hide();
      }
      laserEnabled = b;
   }

   public void UpdateCoverPositions()
   {
     coverPosition = game.GetCoverPositions();
   }
   public void RemoveAndStop()
   {


      if(state==POWERUP_RUNNING)
      {
         powerUp[currentPowerUp].Abort();
         state = DEFAULT;
      }

      timeForNextAction = Time.time + 2f;
      running = false;
      powerUpVisible = false;
      powerUp[currentPowerUp].Remove(false);
      powerupCircle.position = new Vector3(100,50,0);
      powerupPosition = powerupCircle.position;
   }

   /// <summary>
   /// The effect starts before its duration is read, and state switches to POWERUP_RUNNING so
   /// Update will call Finish when that time runs out.
   /// </summary>
   public void PickUp()
   {
     game.AddWayPoint();
     powerUp[currentPowerUp].PickUp();
     powerUp[currentPowerUp].StartEffect();
     soundAndAnimation.PlayTakePowerUp();
     timeForNextAction = Time.time + powerUp[currentPowerUp].GetTimeForNextAction();
     ScoreGUI.instance.ShowPowerupText(powerUp[currentPowerUp].name);
     state = POWERUP_RUNNING;

     powerUpVisible = false;
     // Moves the circle off the field, since the pickup has been collected.
     powerupCircle.position = new Vector3(100,50,0);
     powerupPosition = powerupCircle.position;

     Debug.Log("Start "+powerUp[currentPowerUp].name);
   }

   public void BallToClosest()
   {
     ball.ShotAtClosestPlayer();
   }

   public void ShowMagicRenderer()
   {
      magicRenderer.enabled = true;
      // Invoked by method name, so renaming RemoveMagicRenderer breaks this call.
      Invoke("RemoveMagicRenderer",0.2f);
   }

   public void RemoveMagicRenderer()
   {
     magicRenderer.enabled = false;

   }

   /// <summary>
   /// Emits ten white particles at one point. Each has a random direction at speed 2, a size from
   /// 0.005 to 0.025 and a lifetime of 0.5 to 0.8 seconds.
   /// </summary>
   public void MakePoof(Vector3 pos)
   {
     for(int i = 0; i < 10; i++)
     {
       particleSystem.Emit(pos, Random.onUnitSphere*2,0.005f+Random.value*0.02f,Random.Range(0.5f,0.8f), Color.white);
     }
   }

   /// <summary>
   /// Passes the goal to whichever power-up is current and hides its on-screen text.
   /// </summary>
   public void Score()
   {
    powerUp[currentPowerUp].Score();
    ScoreGUI.instance.HidePowerupText();
   }

   public void ShootCatapult()
   {
     catapult.ShootCatapult();

   }

   /// <summary>
   /// Stops the cycle, schedules the next action 5 seconds later and finishes the catapult
   /// directly. The state field is not changed here.
   /// </summary>
   public void CatapultLanded()
   {
     running = false;
     timeForNextAction = Time.time+5;
     catapult.Finish();
   }

   public void Run()
   {
     running = true;
   }

   public void Stop()
   {
      ScoreGUI.instance.HidePowerupText();
      running = false;
   }
}
