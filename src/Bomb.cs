/*
 * Bomb turns the ball into a bomb placed at the pickup spot; Finish explodes it, while Abort only
 * turns the bomb state off.
 */
using UnityEngine;

public class Bomb : PowerUp {

  public ParticleSystem particleSystem;

  public override void Finish()
  {

    soundAndAnimation.PlayPowerupSFX(1);
    ball.MakeBomb(false,true);
    // The particle system is moved to the ball before the 100-particle burst so the burst appears
    // where the ball is.
    particleSystem.transform.position = ball.transform.position;
    particleSystem.Emit(100);
    opponentTeam.Bomb();

  }

  public override void Abort()
  {
    ball.MakeBomb(false,false);
  }

  public override void StartEffect()
  {

    ballRigidbody.position = powerUpTransform.position;
    ball.MakeBomb(true,false);
    soundAndAnimation.PlayBombTick();

	 Debug.Log("Make Bomb");
  }


}
