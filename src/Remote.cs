/*
 * Gives the player remote control of the ball and makes the referee nervous while the power-up
 * runs. StartEffect enables remote mode on Game and Ball, starts the magnet sound loop and turns
 * the laser off. Finish and Abort undo the same steps and then shoot the ball at the closest
 * player.
 */
using UnityEngine;

public class Remote : PowerUp
{
    public override void Finish()
    {
        Debug.Log("Finish magnet.");
        game.ToggleRemote(false);
        ball.ToggleRemote(false);
        opponentTeam.SetRefereeNervosity(false);
        soundAndAnimation.TogglePowerupLoop(false, SoundAndAnimation.MAGNET);
        // Shooting the ball after remote mode ends makes sure the ball leaves the player's
        // control.
        ball.ShotAtClosestPlayer();
    }

    public override void Abort()
    {
        Debug.Log("Abort magnet.");
        game.ToggleRemote(false);
        ball.ToggleRemote(false);
        opponentTeam.SetRefereeNervosity(false);
        soundAndAnimation.TogglePowerupLoop(false, SoundAndAnimation.MAGNET);
        ball.ShotAtClosestPlayer();
    }

    public override void StartEffect()
    {
        game.ToggleRemote(true);
        ball.ToggleRemote(true);
        powerUpManager.ShowMagicRenderer();
        soundAndAnimation.TogglePowerupLoop(true, SoundAndAnimation.MAGNET);
        opponentTeam.SetRefereeNervosity(true);
        powerUpManager.ToggleLaser(false);
    }
}
