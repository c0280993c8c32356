/*
 * Doppelganger turns on the opponent team's doppelganger, puffs smoke where it appears, passes the
 * ball to the closest player and starts an animation. After 4.5 seconds Blink switches that
 * animation to looping. Finish and Abort cancel the pending Blink, and only Finish adds a smoke
 * puff.
 */
using UnityEngine;

public class Doppelganger : PowerUp {

  public Renderer doppelgangerRenderer;
  public Material doppelgangerMaterial;

  public override void Finish()
  {

    CancelInvoke("Blink");
    opponentTeam.ToggleDoppelganger(false);
    powerUpManager.MakePoof(powerUpTransform.position);

  }

  public override void Abort()
  {
    CancelInvoke("Blink");
    opponentTeam.ToggleDoppelganger(false);
  }

  void Blink()
  {
    soundAndAnimation.SwitchAnimationState(5,SoundAndAnimation.LOOP);
  }
  public override void StartEffect()
  {
     // The position returned by the team is used for the smoke puff.
     Vector3 position = opponentTeam.ToggleDoppelganger(true);
     powerUpManager.MakePoof(position);

     powerUpManager.BallToClosest();

     doppelgangerRenderer.material = doppelgangerMaterial;

     soundAndAnimation.SwitchAnimationState(5,SoundAndAnimation.NORMAL);

     // Invoked by method name, so renaming Blink breaks it. Finish and Abort cancel the pending call.
     Invoke("Blink",4.5f);
  }
}
