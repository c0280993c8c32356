/*
 * Forest places one tree on each position the opponent team returns and passes the ball to the
 * closest player. Finish and Abort park all trees at (450,0,0), and only Finish puffs smoke at
 * each tree first.
 */
using UnityEngine;

public class Forest : PowerUp {

  public Transform[] treeTransform;

  public override void Finish()
  {
    Debug.Log("End forest");
    opponentTeam.ToggleTree(false);

    for(int i = 0; i < treeTransform.Length;i++)
    {
       powerUpManager.MakePoof(treeTransform[i].position);
       treeTransform[i].position = new Vector3(450,0,0);
    }
  }

  public override void Abort()
  {
    Debug.Log("End forest");
    opponentTeam.ToggleTree(false);

    for(int i = 0; i < treeTransform.Length;i++)
    {

       treeTransform[i].position = new Vector3(450,0,0);
    }
  }

  public override void StartEffect()
  {

    opponentTeam.ToggleTree(true);

    Transform[] p = opponentTeam.GetPositions();

    // The loop runs over the team's positions, so treeTransform needs at least as many entries as
    // GetPositions returns.
    for(int i = 0; i < p.Length; i++)
    {
      treeTransform[i].position = p[i].position;
    }

    // Flashes the magic renderer, which the manager turns off again after 0.2 seconds.
    powerUpManager.ShowMagicRenderer();

    powerUpManager.BallToClosest();
  }

  public void HitReferee()
  {

  }
}
