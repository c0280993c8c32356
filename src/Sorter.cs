/// <summary>
/// Sorts dist ascending with bubble-sort passes, swapping index in step so each entry still names
/// its item: dist {3,1,2} with index {0,1,2} becomes {1,2,3} with {1,2,0}.
/// </summary>
public static class Sorter
{
    public static void Sort(ref float[] dist, ref int[] index)
    {
        bool sorted = false;

        while (!sorted)
        {
            sorted = true;

            for (int i = 0; i < dist.Length - 1; i++)
            {
                if (dist[i] > dist[i + 1])
                {
                    float tD = dist[i];
                    int tI = index[i];
                    dist[i] = dist[i + 1];
                    index[i] = index[i + 1];
                    dist[i + 1] = tD;
                    index[i + 1] = tI;
                    sorted = false;
                }
            }
        }
    }
}
