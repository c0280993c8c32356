/*
 * Catapult stops the ball, shows a closed catapult model under it, widens the camera view and
 * makes the opposing team wait. ShootCatapult swaps in the open model and marks a launch. Finish
 * and Abort restore the saved field of view and park both models off-field.
 */
using UnityEngine;

public class Catapult : PowerUp {

  /// <summary>
  /// Saved by StartEffect before the view is changed, and written back by Finish and Abort.
  /// </summary>
  float originalFOV;
  /// <summary>
  /// Cleared by StartEffect, set by ShootCatapult, and read by Finish to decide whether the ball
  /// still has to be passed on.
  /// </summary>
  bool launched;
  public Transform catapult;
  public Transform catapultOpen;

  public override void Finish()
  {
    Camera.main.fieldOfView = originalFOV;

    ball.MakeCatapult(false);
    // Time ran out before a launch: the ball is handed on, as Remote does.
    if(!launched)
    {
      ball.ShotAtClosestPlayer();
    }
    game.ToggleCatapult(false);
    opponentTeam.ToggleCatapult(false);
    opponentTeam.ToggleWait(false);

    catapultOpen.position = new Vector3(-200,-200,-200);
    catapult.position = new Vector3(-200,-200,-200);
  }

  public override void Abort()
  {
     Camera.main.fieldOfView = originalFOV;

     ball.MakeCatapult(false);
     game.ToggleCatapult(false);
     opponentTeam.ToggleCatapult(false);

     opponentTeam.ToggleWait(false);


     catapultOpen.position = new Vector3(-200,-200,-200);
     catapult.position = new Vector3(-200,-200,-200);
  }

  public void ShootCatapult()
  {
    launched = true;
    // The open model takes the place of the closed one, and the closed one is moved off-field.
    catapultOpen.position = catapult.position;
    catapult.position = new Vector3(-200,-200,-200);
  }

  public override void StartEffect()
  {

    originalFOV = Camera.main.fieldOfView;
    launched = false;

    ball.MakeCatapult(true);
    game.ToggleCatapult(true);

    opponentTeam.ToggleWait(true);
    opponentTeam.ToggleCatapult(true);
    // Both velocities are zeroed so the ball sits still where the catapult model is placed on the
    // next line.
    ballRigidbody.velocity = Vector3.zero;
    ballRigidbody.angularVelocity = Vector3.zero;
    catapult.position = ballRigidbody.position;


    Camera.main.fieldOfView = 64f;

    powerUpManager.ToggleLaser(false); //disable laser


  }
}
