/*
 * Positions gives two kinds of player layouts on the ground plane. GetRandomPosition picks one of
 * the 19 stored ten-player sets, mirrors it at random on each axis, swaps its axes and scales it.
 * GetPosition builds a fixed eleven-player layout from a formula and does not read the table. Both
 * methods set y to 0, so the table's y value of -0.16 is never used.
 */
using UnityEngine;

public static class Positions
{

 /// <summary>
 /// Returns ten positions built from one random row of the table. The row's x becomes the result's
 /// z and its z becomes the result's x, each is scaled by 1.2, and each axis has its own random
 /// sign. The result is therefore one of four mirror images of the stored set.
 /// </summary>
 public static Vector3[] GetRandomPosition()
 {
 Vector3[] p = new Vector3[10];

 // The int overload of Random.Range excludes its upper bound, so this gives 0..18, one per table
 // row. Keep it equal to the row count.
 int r = Random.Range(0,19);
 Debug.Log("Using position set "+r);
 // Each sign is 1 or -1 with about even odds, drawn once per call, so all ten points of a set are
 // mirrored in the same way.
 int sx = Random.value>0.5f?1:-1;
 int sz = Random.value>0.5f?1:-1;
 // The loop uses the result length of 10, which matches the column count of each row.
 for(int i = 0; i < p.Length; i++)
 {
 // Worked example for row 0, column 0, stored as (-0.02, -0.16, -0.405), with sx = 1 and sz = -1:
 // px = -0.405 × 1.2 × 1 = -0.486 and pz = -0.02 × 1.2 × -1 = 0.024, giving (-0.486, 0, 0.024).
 float px = positions[r,i].z*1.2f*sx;
 float pz = positions[r,i].x*1.2f*sz;

 p[i] = new Vector3(px,0,pz);
 }

 return p;
 }

 /// <summary>
 /// Returns eleven points laid out as six columns of two, where the last column holds only one
 /// point. The index argument is only written to the log and does not change the result.
 /// </summary>
 public static Vector3[] GetPosition(int index)
 {
 Vector3[] p = new Vector3[11];

 Debug.Log("Setting position set "+index);
 for(int i = 0; i < p.Length; i++)
 {
 // Points are taken two at a time, so ix is the column number: 0, 0, 1, 1, 2, 2, and so on up to 5
 // for i = 10.
 float ix = Mathf.Floor(i/2f);
 // Even indices go on one side at -0.34 and odd indices on the other at +0.34, which gives the two
 // points of a column 0.68 apart in z.
 float z = i%2==0?-0.34f:0.34f;
 // Each column moves 0.33 further in z, so the grid runs on a slant and does not form a straight
 // line of columns.
 z = z + ix*0.33f-0.565f;
 // Columns are 0.49 apart in x, starting at -1.336. Worked example: for i = 0, x = -1.336 and z =
 // -0.34 - 0.565 = -0.905. For i = 3, ix = 1, so x = -0.846 and z = 0.34 + 0.33 - 0.565 = 0.105.
 // For i = 10, ix = 5, so x = 1.114 and z = -0.34 + 1.65 - 0.565 = 0.745.
 float x = ix*0.49f - 1.336f;

 p[i] = new Vector3(x,0,z);
 Debug.Log(p[i]);
 }

 return p;
 }

     /// <summary>
     /// 19 rows of exactly 10 entries each. GetRandomPosition reads all 10 columns of the row it
     /// picks, so every row must keep 10 entries. Adding or removing rows means changing its
     /// Random.Range bound as well.
     /// </summary>
     static Vector3[,] positions = { //19 position sets
     //1     2             3              4                 5               6                 7             8               9               10
        {new Vector3(-0.02f,-0.16f,-0.405f),new Vector3(-0.006666667f,-0.16f,0.34f),new Vector3(-0.39f,-0.16f,-0.375f),new Vector3(-0.38f,-0.16f,0.275f),    new Vector3(-0.6933333f,-0.16f,-0.33f),new Vector3(-0.72f,-0.16f,0.28f),    new Vector3(0.35f,-0.16f,-0.42f),new Vector3(0.35333332f,-0.16f,0.3f),new Vector3(0.72333336f,-0.16f,-0.42f),new Vector3(0.71f,-0.16f,0.275f)},
        {new Vector3(-0.01f,-0.16f,-0.525f),new Vector3(-0.39f,-0.16f,-0.265f),    new Vector3(-0.36333334f,-0.16f,0.31f) ,new Vector3(-0.73f,-0.16f,-0.125f),   new Vector3(-0.72333336f,-0.16f,0.485f),
                                                                                                                                                            new Vector3(0.31f,-0.16f,-0.405f),    new Vector3(0.31333333f,-0.16f,0.11f),      new Vector3(0.66333336f,-0.16f,-0.24f),   new Vector3(0.7133333f,-0.16f,0.38f),     new Vector3(0.06333333f,-0.16f,0.36f)},
        {new Vector3(-0.053333335f,-0.16f,-0.85f) ,new Vector3(-0.27f,-0.16f,-0.435f),     new Vector3(-0.5233333f,-0.16f,0.17f),    new Vector3(-0.27666667f,-0.16f,0.61f),
                new Vector3(0.23333333f,-0.16f,-0.555f),    new Vector3(0.45f,-0.16f,-0.215f),    new Vector3(0.36333334f,-0.16f,0.285f),   new Vector3(0.18333334f,-0.16f,0.65f), new Vector3(-0.27333334f,-0.16f,0.005f),  new Vector3(-0.023333333f,-0.16f,0.915f)},
        {new Vector3(-0.39f,-0.16f,-0.005f)    ,new Vector3(-0.78333336f,-0.16f,-0.02f),     new Vector3(-0.053333335f,-0.16f,-0.89f), new Vector3(-0.026666667f,-0.16f,-0.5f),
                                                                                                                                                            new Vector3(0.40333334f,-0.16f,-0.035f),    new Vector3(0.013333334f,-0.16f,0.445f),      new Vector3(0.30666667f,-0.16f,0.88f),    new Vector3(0.40666667f,-0.16f,0.365f),    new Vector3(-0.57f,-0.16f,-0.4f),     new Vector3(-0.3f,-0.16f,-0.665f)},
        {new Vector3(-0.39333335f,-0.16f,-0.28f) ,new Vector3(0.33f,-0.16f,-0.35f),new Vector3(0.02f,-0.16f,0.54f),      new Vector3(-0.01f,-0.16f,-0.605f),
                                                                                                                                                            new Vector3(-0.41f,-0.16f,0.29f),     new Vector3(0.32666665f,-0.16f,0.09f),       new Vector3(-0.72f,-0.16f,-0.28f),    new Vector3(-0.7133333f,-0.16f,0.21f),
                                                                                                                                                                                                                                            new Vector3(0.68333334f,-0.16f,-0.375f),    new Vector3(0.7f,-0.16f,0.135f)},
        {new Vector3(-0.45333335f,-0.16f,0.01f),  new Vector3(-0.21f,-0.16f,-0.46f), new Vector3(0.22f,-0.16f,-0.485f), new Vector3(0.50666666f,-0.16f,-0.045f),
                                                                                                                                                             new Vector3(-0.19f,-0.16f,0.435f),   new Vector3(0.26666668f,-0.16f,0.4f),    new Vector3(0.7133333f,-0.16f,0.39f),     new Vector3(-0.64666665f,-0.16f,-0.445f),
                                                                                                                                                                                                                                                                new Vector3(0.01f,-0.16f,-0.825f),    new Vector3(0.12f,-0.16f,0.84f)},
        {new Vector3(-0.68333334f,-0.16f,0.175f), new Vector3(-0.31333333f,-0.16f,-0.045f), new Vector3(0.086666666f,-0.16f,-0.245f), new Vector3(0.5566667f,-0.16f,-0.48f),
                                                                                                                                                            new Vector3(0.87333333f,-0.16f,0.01f),   new Vector3(0.5f,-0.16f,0.465f) ,  new Vector3(-0.62f,-0.16f,-0.75f),    new Vector3(-0.71f,-0.16f,-0.275f),
                                                                                                                                                                                                                                            new Vector3(-0.30666667f,-0.16f,0.59f),    new Vector3(-0.30666667f,-0.16f,-0.675f)},
        {new Vector3(-0.5f,-0.16f,-0.71f),       new Vector3(-0.48666668f,-0.16f,-0.025f), new Vector3(-0.5233333f,-0.16f,0.75f),   new Vector3(0.06f,-0.16f,0.755f),
                                                                                                                                                            new Vector3(0.59f,-0.16f,0.765f),    new Vector3(0.57666665f,-0.16f,-0.035f),    new Vector3(0.56333333f,-0.16f,-0.79f), new Vector3(0.033333335f,-0.16f,-0.77f),
                                                                                                                                                                                                                                                        new Vector3(0.28f,-0.16f,-0.275f),    new Vector3(0.33333334f,-0.16f,0.395f)},
        {new Vector3(-0.23f,-0.16f,-0.29f),      new Vector3(-0.24666667f,-0.16f,0.275f),    new Vector3(0.21f,-0.16f,0.28f),    new Vector3(0.19666667f,-0.16f,-0.345f),
                                                                                                                                                            new Vector3(0.62666667f,-0.16f,-0.04f),    new Vector3(-0.6933333f,-0.16f,-0.04f),   new Vector3(-0.43666667f,-0.16f,-0.715f), new Vector3(0.52f,-0.16f,-0.635f),
                                                                                                                                                                                                                                         new Vector3(-0.63666666f,-0.16f,0.335f),    new Vector3(0.26333332f,-0.16f,0.8f)},
        {new Vector3(-0.41f,-0.16f,-0.535f),      new Vector3(-0.57666665f,-0.16f,0.185f),    new Vector3(-0.29333332f,-0.16f,-0.175f),    new Vector3(0.67333335f,-0.16f,0.085f),
                                                                                                                                                            new Vector3(0.15333334f,-0.16f,0.625f),    new Vector3(0.23666666f,-0.16f,-0.57f),   new Vector3(0.42333335f,-0.16f,0.285f), new Vector3(0.75f,-0.16f,-0.495f),
                                                                                                                                                                                                                                         new Vector3(-0.83666664f,-0.16f,-0.475f),    new Vector3(-0.33f,-0.16f,0.675f)},
        {new Vector3(0.20666666f,-0.16f,-0.28f),      new Vector3(0.42666668f,-0.16f,-0.555f),    new Vector3(0.22f,-0.16f,0.24f),    new Vector3(0.46666667f,-0.16f,0.585f),
                                                                                                                                                            new Vector3(0.06f,-0.16f,0.89f),    new Vector3(-0.01f,-0.16f,-0.66f),   new Vector3(-0.42666668f,-0.16f,-0.625f), new Vector3(-0.30666667f,-0.16f,0.705f),
                                                                                                                                                                                                                                         new Vector3(-0.56f,-0.16f,0.195f),    new Vector3(-0.5933333f,-0.16f,-0.27f)},
        {new Vector3(-0.36333334f,-0.16f,-0.015f),      new Vector3(-0.39333335f,-0.16f,0.43f),    new Vector3(-0.016666668f,-0.16f,0.42f),    new Vector3(0.39333335f,-0.16f,0.43f),
                                                                                                                                                            new Vector3(0.4f,-0.16f,0.005f),    new Vector3(0.38666666f,-0.16f,-0.48f),   new Vector3(0.0033333334f,-0.16f,-0.51f), new Vector3(-0.36333334f,-0.16f,-0.525f),
                                                                                                                                                                                                                                         new Vector3(-0.68f,-0.16f,-0.045f),    new Vector3(0.82666665f,-0.16f,-0.01f)},
        {new Vector3(-0.47333333f,-0.16f,-0.01f),      new Vector3(0.5933333f,-0.16f,-0.02f),    new Vector3(-0.21666667f,-0.16f,0.605f),    new Vector3(0.37333333f,-0.16f,0.57f),
                                                                                                                                                            new Vector3(-0.30333334f,-0.16f,-0.67f),    new Vector3(0.30666667f,-0.16f,-0.685f),   new Vector3(-0.013333334f,-0.16f,-0.475f), new Vector3(-0.6933333f,-0.16f,0.585f),
                                                                                                                                                                                                                                         new Vector3(0.7366667f,-0.16f,-0.655f),    new Vector3(0.086666666f,-0.16f,0.38f)},
        {new Vector3(-0.44333333f,-0.16f,0),      new Vector3(0.55f,-0.16f,-0.005f),    new Vector3(0.53f,-0.16f,-0.63f),    new Vector3(-0.46f,-0.16f,-0.69f),
                                                                                                                                                            new Vector3(0.023333333f,-0.16f,-0.69f),    new Vector3(-0.48666668f,-0.16f,0.68f),   new Vector3(-0.016666668f,-0.16f,0.655f), new Vector3(0.53333336f,-0.16f,0.625f),
                                                                                                                                                                                                                                         new Vector3(0.29666665f,-0.16f,0.26f),    new Vector3(-0.24333334f,-0.16f,-0.405f)},
        {new Vector3(-0.8466667f,-0.16f,0.115f),      new Vector3(-0.44f,-0.16f,0.01f),    new Vector3(0.49f,-0.16f,-0.005f),    new Vector3(0.91f,-0.16f,0.045f),
                                                                                                                                                            new Vector3(-0.27333334f,-0.16f,-0.49f),    new Vector3(0.27666667f,-0.16f,-0.535f),   new Vector3(-0.34f,-0.16f,0.52f), new Vector3(0.33f,-0.16f,0.45f),
                                                                                                                                                                                                                                         new Vector3(0.043333333f,-0.16f,0.83f),    new Vector3(-0.0033333334f,-0.16f,-0.905f)},
        {new Vector3(-0.73333335f,-0.16f,-0.005f),      new Vector3(-0.36666667f,-0.16f,0.02f),    new Vector3(0.23f,-0.16f,-0.26f),    new Vector3(0.44333333f,-0.16f,-0.595f),
                                                                                                                                                            new Vector3(-0.20333333f,-0.16f,0.41f),    new Vector3(0.33333334f,-0.16f,0.095f),   new Vector3(0.7266667f,-0.16f,0.13f), new Vector3(-0.44333333f,-0.16f,0.825f),
                                                                                                                                                                                                                                         new Vector3(-0.17666666f,-0.16f,-0.525f),    new Vector3(0.21f,-0.16f,0.57f)},
        {new Vector3(-0.21333334f,-0.16f,-0.34f),      new Vector3(-0.36f,-0.16f,0.095f),    new Vector3(-0.13666667f,-0.16f,0.525f),    new Vector3(0.29f,-0.16f,0.36f),
                                                                                                                                                            new Vector3(0.39666668f,-0.16f,-0.135f),    new Vector3(0.18333334f,-0.16f,-0.5f),   new Vector3(0.18f,-0.16f,0.72f), new Vector3(-0.53f,-0.16f,-0.26f),
                                                                                                                                                                                                                                         new Vector3(0.5f,-0.16f,-0.56f),    new Vector3(-0.15666667f,-0.16f,-0.82f)},
        {new Vector3(-0.5133333f,-0.16f,-0.025f),      new Vector3(-0.24f,-0.16f,-0.305f),    new Vector3(0.3f,-0.16f,-0.325f),    new Vector3(0.58f,-0.16f,0f),
                                                                                                                                                            new Vector3(-0.23333333f,-0.16f,0.285f),    new Vector3(0.38333333f,-0.16f,0.265f),   new Vector3(-0.13666667f,-0.16f,0.63f), new Vector3(0.24f,-0.16f,0.58f),
                                                                                                                                                                                                                                         new Vector3(-0.13333334f,-0.16f,-0.735f),    new Vector3(0.22f,-0.16f,-0.74f)},
        {new Vector3(-0.18666667f,-0.16f,-0.51f),      new Vector3(-0.40666667f,-0.16f,-0.345f),    new Vector3(-0.48666668f,-0.16f,0.38f),    new Vector3(-0.07333333f,-0.16f,0.675f),
                                                                                                                                                            new Vector3(0.47666666f,-0.16f,0.285f),    new Vector3(0.48333332f,-0.16f,-0.31f),   new Vector3(0.23333333f,-0.16f,-0.75f), new Vector3(-0.30333334f,-0.16f,0.06f),
                                                                                                                                                                                                                                         new Vector3(0.21666667f,-0.16f,0.43f),    new Vector3(0.21f,-0.16f,-0.39f)}
    };
}
