/*
 * Freezes the opponent side with ice while the power-up runs. StartEffect turns on the opponent
 * team's ice mode, shows the ice field and plays the looping referee animation and power-up sound
 * on channel 1. It also moves the ball to the closest player and turns the laser off. Finish and
 * Abort both undo these changes. Only Finish shows the magic renderer again.
 */
using UnityEngine;

public class Ice : PowerUp
{
    public Transform iceField;

    public override void Finish()
    {
        opponentTeam.ToggleIce(false);
        soundAndAnimation.SwitchAnimationState(SoundAndAnimation.REFEREE_RUNNING, SoundAndAnimation.NORMAL);
        soundAndAnimation.TogglePowerupLoop(false, 1);

        iceField.GetComponent<Renderer>().enabled = false;
        powerUpManager.ShowMagicRenderer();
    }

    public override void Abort()
    {
        opponentTeam.ToggleIce(false);
        soundAndAnimation.SwitchAnimationState(SoundAndAnimation.REFEREE_RUNNING, SoundAndAnimation.NORMAL);
        soundAndAnimation.TogglePowerupLoop(false, 1);

        iceField.GetComponent<Renderer>().enabled = false;
    }

    public override void StartEffect()
    {
        opponentTeam.ToggleIce(true);
        iceField.GetComponent<Renderer>().enabled = true;
        // Switches the running referee to the LOOP animation state while the ice lasts; Finish and
        // Abort put it back to NORMAL.
        soundAndAnimation.SwitchAnimationState(SoundAndAnimation.REFEREE_RUNNING, SoundAndAnimation.LOOP);
        powerUpManager.ShowMagicRenderer();
        soundAndAnimation.TogglePowerupLoop(true, 1);

        powerUpManager.BallToClosest();
        powerUpManager.ToggleLaser(false);
    }

    public void HitReferee()
    {

    }


}
