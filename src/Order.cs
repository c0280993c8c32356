/*
 * Swaps the field line texture and rearranges the players while the power-up runs. StartEffect
 * puts the ball at the third player's position. Finish and Abort write the standard lines back
 * into the shared material; if neither runs, the ordered lines stay on the material.
 */
using UnityEngine;

public class Order : PowerUp
{
    public Texture2D standardLines;
    public Texture2D orderedLines;
    public Material fieldMaterial;

    public override void Finish()
    {
        powerUpManager.ShowMagicRenderer();

        fieldMaterial.SetTexture("_Lines", standardLines);
    }

    public override void Abort()
    {
        fieldMaterial.SetTexture("_Lines", standardLines);
    }

    public override void StartEffect()
    {
        game.OrderPowerUp();
        // Index 2 is the third entry of GetPlayers, so that list must hold at least three players.
        ballRigidbody.position = game.GetPlayers()[2].position;
        powerUpManager.UpdateCoverPositions();
        powerUpManager.ShowMagicRenderer();

        fieldMaterial.SetTexture("_Lines", orderedLines);

    }
}
