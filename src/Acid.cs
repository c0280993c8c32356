/*
 * Acid slows the game to a fifth of normal speed while the effect runs, with a trail, acid looks
 * on the ball and referee, a replacement shader on the main camera and low-pitched sound. Finish
 * and Abort undo all of it in the same way, and a goal aborts it through Score.
 */
using UnityEngine;

public class Acid : PowerUp {


  public Shader acidShader;


  public override void Finish()
  {

    Time.timeScale = 1f;
    Time.fixedDeltaTime = 0.02f;

    game.ToggleTrail(false);
    ball.ToggleAcid(false);
    opponentTeam.referee.ToggleAcid(false);
    soundAndAnimation.ToggleLowPitch(false);

     Camera.main.ResetReplacementShader();
  }

  public override  void Abort()
  {

	Time.timeScale = 1f;
  Time.fixedDeltaTime = 0.02f;

  game.ToggleTrail(false);

  opponentTeam.referee.ToggleAcid(false);
  ball.ToggleAcid(false);
  soundAndAnimation.ToggleLowPitch(false);

   Camera.main.ResetReplacementShader();
  }

  public override void StartEffect()
  {


    // The physics step is scaled with the time scale, 0.02 × 0.2 = 0.004, so physics still steps
    // about fifty times per real second while the game runs slowly.
    Time.timeScale = 0.2f;
    Time.fixedDeltaTime = 0.004f;
    game.ToggleTrail(true);
    ball.ToggleAcid(true);
    opponentTeam.referee.ToggleAcid(true);

    Camera.main.SetReplacementShader(acidShader,"RenderType");
   soundAndAnimation.ToggleLowPitch(true);


   powerUpManager.BallToClosest();

   powerUpManager.ToggleLaser(false); //disable laser
  }

  /// <summary>
  /// Scoring ends the effect at once by aborting it, with no separate finish path.
  /// </summary>
  public override void Score ()
  {
    Abort();
  }
}
