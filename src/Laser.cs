/*
 * Turns on the laser visuals, marks the ball and power-up manager as lasered, moves the ball to
 * the closest player and plays the laser sound. Hide turns off the renderer and the ball's laser.
 */
using UnityEngine;

public class Laser : PowerUp
{
    public Renderer laserRenderer;
    
    public override void Finish()
    {

    }

    public override void Abort()
    {

    }

    public void Hide()
    {
        laserRenderer.enabled = false;
        ball.ToggleLaser(false);
    }

    public override void StartEffect()
    {
        laserRenderer.enabled = true;

        powerUpManager.ToggleLaser(true);
        ball.ToggleLaser(true);
        powerUpManager.BallToClosest();
        soundAndAnimation.PlayLaser();
    }
}
