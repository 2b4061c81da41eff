using System;

namespace FVH
{
    public struct ComputeResult
    {
        /// <summary>
        /// Similarity from 0 to 1: 1 - edit distance / length of the longer string.
        /// </summary>
        public decimal Rate;
    }

    /// <summary>
    /// Compares two strings by their edit (Levenshtein) distance.
    /// </summary>
    public class StringCompute
    {
        public ComputeResult ComputeResult;

        public void SpeedyCompute(string str1, string str2)
        {
            int longer = Math.Max(str1.Length, str2.Length);
            if (longer == 0)
            {
                // Two empty strings are the same.
                ComputeResult.Rate = 1;
                return;
            }
            // One row of the distance matrix at a time: previous[j] is the distance between the
            // first i - 1 characters of str1 and the first j characters of str2.
            int[] previous = new int[str2.Length + 1];
            int[] current = new int[str2.Length + 1];
            for (int j = 0; j <= str2.Length; j++) previous[j] = j;
            for (int i = 1; i <= str1.Length; i++)
            {
                current[0] = i;
                for (int j = 1; j <= str2.Length; j++)
                {
                    int cost = str1[i - 1] == str2[j - 1] ? 0 : 1;
                    current[j] = Math.Min(Math.Min(current[j - 1] + 1, previous[j] + 1), previous[j - 1] + cost);
                }
                int[] swap = previous;
                previous = current;
                current = swap;
            }
            ComputeResult.Rate = 1 - (decimal)previous[str2.Length] / longer;
        }
    }
}
