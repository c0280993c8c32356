/*
 * Manages a pool of ten collectible tokens, each paired with a hexagon marker, all created once in
 * Start. Place scatters zero to five of them at midpoints between pairs of players, and parks
 * every slot it leaves unused at (200, 200, 200). Take collects one slot: it plays the token
 * sound, shows a point, emits particles, parks the slot and grants XP. SoundAndAnimation calls
 * Animate on each beat step, which resets the height value that Update raises every frame.
 */
using System.Collections.Generic;
using System;
using UnityEngine;

public class Tokens : MonoBehaviour
{
    public Game game;
    public GameObject tokenPrefab;
    public GameObject tokenHexagon;
    public Rigidbody ballRigidbody;
    public SoundAndAnimation soundAndAnimation;
    public ParticleSystem particleSystem;
    /// <summary>
    /// Slot i of both arrays belongs to the same token; each object's name is its slot number as
    /// text, e.g. "3".
    /// </summary>
    Transform[] tokenTransform = new Transform[TOKEN_NUM];
    Transform[] hexagonTransform = new Transform[TOKEN_NUM];

    public GUIScript guiScript;
    ScoreGUI scoreGUI;

    const int TOKEN_NUM = 10;

    float animationSpeed1, animationSpeed2;

    // Use this for initialization
    void Start()
    {
        scoreGUI = FindObjectOfType<ScoreGUI>();

        for (int i = 0; i < TOKEN_NUM; i++)
        {
            // Spawned well away from the play area until Place moves them.
            GameObject g = Instantiate(tokenPrefab, new Vector3(100, 45, 0), Quaternion.Euler(270, 0, 0));
            g.name = "" + i;
            tokenTransform[i] = g.transform;

            g = Instantiate(tokenHexagon);
            g.name = "" + i;
            hexagonTransform[i] = g.transform;
        }
    }

    // Update is called once per frame
    void Update()
    {
        // Grows by 0.1 per second and is written as every token's height each frame; Animate
        // resets it to 0.001 on even cycles.
        animationSpeed1 += Time.deltaTime * 0.1f;

        for (int i = 0; i < TOKEN_NUM; i++)
        {
            tokenTransform[i].position = new Vector3(tokenTransform[i].position.x, animationSpeed1, tokenTransform[i].position.z);
        }
    }

    public void Place(Transform[] playerTransform, int[,] closestPlayers)
    {
        List<Vector3> points = new List<Vector3>();

        // Integer Range excludes the maximum, so this gives 0 to 5 tokens.
        int tokensLeft = UnityEngine.Random.Range(0, 6);

        // Caps placement at 100 attempts in all; each round ends once one token is placed.
        int j = 0;
        for (int tries = 0; tries < 100 && j < tokensLeft; tries++)
        {
            bool success = false;

            // This inner loop keeps trying until something fits; each try counts toward the cap, so
            // with fewer than two players or no valid pair it gives up.
            while (!success && ++tries < 100)
            {
                int p1 = UnityEngine.Random.RandomRange(0, playerTransform.Length);
                int p2 = UnityEngine.Random.RandomRange(0, playerTransform.Length);

                if (p1 == p2)
                    continue;

                float sqrMag = Vector3.SqrMagnitude(playerTransform[p1].position - playerTransform[p2].position);

                // Squared distances avoid a square root: 0.01 and 0.64 are the squares of 0.1 and
                // 0.8.
                if (sqrMag < 0.1f * 0.1f || sqrMag > 0.8f * 0.8f)   //Min 10cm, Max 80cm
                    continue;

                Vector3 pos = 0.5f * playerTransform[p1].position + 0.5f * playerTransform[p2].position;

                //Check if token is too close to other players
                bool tooCloseToOtherPlayer = false;
                for (int i = 0; i < playerTransform.Length; i++)
                {
                    // A squared threshold of 0.01 means within 0.1 of any player, p1 and p2
                    // included, so a pair closer than 0.2 always fails here: at 0.15 apart, the
                    // midpoint is 0.075 from each.
                    if (Vector3.SqrMagnitude(pos - playerTransform[i].position) < 0.01f)
                    {
                        Debug.Log("Too close to player.");
                        tooCloseToOtherPlayer = true;
                    }
                }

                if (tooCloseToOtherPlayer)
                    continue;   //too close to a player, try again

                //Check if token is too close to another token
                bool tooCloseToToken = false;
                // Only slots already filled in this call are checked; a squared limit of 0.05
                // means about 0.22 apart.
                for (int i = 0; i < j; i++)
                {
                    if (Vector3.SqrMagnitude(tokenTransform[i].position - pos) < 0.05f)
                    {
                        tooCloseToToken = true;
                    }
                }

                if (tooCloseToToken)
                    continue;

                success = true;

                Debug.Log("Place token " + j);

                tokenTransform[j].position = pos;
                // Both objects of slot j move before j advances.
                hexagonTransform[j++].position = pos;
            }
        }

        // Parks the unused slots so none keeps a position from a previous call.
        for (int i = j; i < tokenTransform.Length; i++)
        {
            tokenTransform[i].position = new Vector3(200, 200, 200);
            hexagonTransform[i].position = new Vector3(200, 200, 200);
        }
    }

    public void Animate(int cycle)
    {

        // Even cycles reset the first value and odd cycles reset the second.
        if (cycle % 2 == 0)
        {
            animationSpeed1 = 0.001f;
        }
        else
        {
            animationSpeed2 = 0.001f;
        }
    }

    /// <summary>
    /// index must be a slot from 0 to 9.
    /// </summary>
    public void Take(int index)
    {
        soundAndAnimation.PlayBing();

        guiScript.ShowPoints(tokenTransform[index].position, 1);

        Color col = new Color(219 / 255f, 1f, 36 / 255f);

        // Emits ten particles.
        for (int i = 0; i < 10; i++)
        {
            // Each particle starts within 0.002 of the token and 0.02 below it, moves at 1 to 50
            // percent of the ball's velocity, is 0.005 to 0.01 in size and lives 0.5 to 0.8
            // seconds.
            particleSystem.Emit(tokenTransform[index].position + UnityEngine.Random.onUnitSphere * 0.002f - Vector3.up * 0.02f, ballRigidbody.velocity * UnityEngine.Random.Range(0.01f, 0.50f), 0.005f + UnityEngine.Random.value * 0.005f, UnityEngine.Random.Range(0.5f, 0.8f), col);
        }

        // Parking the slot takes it out of play.
        hexagonTransform[index].position = new Vector3(200, 200, 200);
        tokenTransform[index].position = new Vector3(200, 200, 200);


        Progress.instance.AddXPToken();
    }

    public void RemoveTokens()
    {

        for (int i = 0; i < TOKEN_NUM; i++)
        {
            tokenTransform[i].position = new Vector3(200, 200, 200);
            hexagonTransform[i].position = new Vector3(200, 200, 200);
        }

    }
}
