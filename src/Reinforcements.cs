/*
 * Adds a ring of extra soldiers around the players while the power-up runs. StartEffect spreads
 * them evenly on an ellipse, plays the soldier sound loop and, after 8 seconds, switches to the
 * blinking loop. Finish and Abort both park the soldiers off-field, cancel the pending blink and
 * clear them from the ball. Only Finish shows poofs.
 */
using UnityEngine;

public class Reinforcements : PowerUp
{
    public Transform[] soldierTransform;

    public override void Finish()
    {
        for (int i = 0; i < soldierTransform.Length; i++)
        {
            powerUpManager.MakePoof(soldierTransform[i].position);
            soldierTransform[i].position = new Vector3(300, 0, 0);
            soldierTransform[i].GetComponent<Renderer>().enabled = false;
        }

        // Cancelling here stops a blink that is still scheduled from firing after the effect has
        // ended.
        CancelInvoke("StartBlink");
        ball.RemoveSoliders();
    }

    public override void Abort()
    {
        for (int i = 0; i < soldierTransform.Length; i++)
        {
            soldierTransform[i].position = new Vector3(300, 0, 0);
            soldierTransform[i].GetComponent<Renderer>().enabled = false;
        }

        CancelInvoke("StartBlink");
        ball.RemoveSoliders();
    }

    void StartBlink()
    {
        soundAndAnimation.SwitchAnimationState(SoundAndAnimation.EXTRA_SOLDIERS, SoundAndAnimation.LOOP);
    }

    public override void StartEffect()
    {
        Vector3 playerMedian = game.GetPlayerMedian();
        Vector3 e = game.GetPlayerExtents() * 0.7f;

        for (int i = 0; i < soldierTransform.Length; i++)
        {
            // Evenly spaced angles. Example: with four soldiers they stand at 0, 90, 180 and 270
            // degrees.
            float a = 2 * Mathf.PI * i / soldierTransform.Length;
            // The ellipse is centred on playerMedian and uses 70% of the player extents.
            soldierTransform[i].position = playerMedian + new Vector3(Mathf.Sin(a) * e.x, 0, Mathf.Cos(a) * e.z);
            powerUpManager.MakePoof(soldierTransform[i].position);
            soldierTransform[i].GetComponent<Renderer>().enabled = true;
        }

        soundAndAnimation.SwitchAnimationState(SoundAndAnimation.EXTRA_SOLDIERS, SoundAndAnimation.LOOP_SOUND);
        // The blinking animation takes over 8 seconds after the effect starts, unless Finish or
        // Abort cancels it first.
        Invoke("StartBlink", 8);

        powerUpManager.BallToClosest();
    }
}
