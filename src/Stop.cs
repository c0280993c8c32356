/*
 * Stops the opponent team for the power-up's running time. StartEffect turns on stop mode for the
 * team and the sound, moves the ball to the closest player and plays the stop sound. Finish and
 * Abort turn stop mode off and cancel the end sound.
 */
using UnityEngine;

public class Stop : PowerUp
{
    public Renderer laserRenderer;
    float originalFog;

    public override void Finish()
    {
        opponentTeam.ToggleStop(false);
        soundAndAnimation.ToggleStop(false);
        CancelInvoke("PlayEndSFX");
    }

    public override void Abort()
    {
        opponentTeam.ToggleStop(false);
        soundAndAnimation.ToggleStop(false);
        CancelInvoke("PlayEndSFX");
    }

    void PlayEndSFX()
    {
        soundAndAnimation.PlayStopEnd();
    }

    public override void StartEffect()
    {
        opponentTeam.ToggleStop(true);
        soundAndAnimation.ToggleStop(true);
        powerUpManager.BallToClosest();
        soundAndAnimation.PlayStop();
        // The end sound is timed 0.4 seconds before the run ends. Example: the default 3 seconds
        // gives 2.6.
        Invoke("PlayEndSFX", runningTime - 0.4f);
    }
}
