/*
 * Places a trophy at the ball and puts the opponent team into trophy mode, aimed at the ball's
 * position. Finish and Abort show a poof, turn trophy mode off at the ball's current position,
 * park the trophy off-field and hide it. Abort also stops the particles.
 */
using UnityEngine;

public class Trophy : PowerUp
{
    public Transform trophyTransform;
    public new ParticleSystem particleSystem;

    public override void Finish()
    {
        powerUpManager.MakePoof(trophyTransform.position);
        opponentTeam.ToggleTrophy(false, ballRigidbody.position);

        trophyTransform.position = new Vector3(300, 0, 0);
        trophyTransform.GetComponent<Renderer>().enabled = false;
    }

    public override void Abort()
    {
        powerUpManager.MakePoof(trophyTransform.position);

        opponentTeam.ToggleTrophy(false, ballRigidbody.position);
        trophyTransform.position = powerUpTransform.position;
        trophyTransform.position = new Vector3(300, 0, 0);
        particleSystem.Stop();
        trophyTransform.GetComponent<Renderer>().enabled = false;
    }

    public override void StartEffect()
    {
        // Trophy mode must start before the trophy moves, so the team and trophy both use the
        // ball's current position.
        opponentTeam.ToggleTrophy(true, ballRigidbody.position);
        powerUpManager.ShowMagicRenderer();

        trophyTransform.position = ballRigidbody.position;
        powerUpManager.MakePoof(trophyTransform.position);

        particleSystem.Play();

        trophyTransform.GetComponent<Renderer>().enabled = true;

        powerUpManager.BallToClosest();
    }
}
