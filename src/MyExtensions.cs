/*
 * Adds an in-place Fisher–Yates shuffle to any IList, seeded from the clock.
 */
namespace COMMUNITY_Controls
{
    using System;
    using System.Collections.Generic;
    internal static class MyExtensions
    {
        public static void Shuffle<T>(this IList<T> list)
        {
            var r = new Random((int)DateTime.Now.Ticks);
            int n = list.Count;
            while (n > 1)
            {
                n--;
                // k runs over 0..n, so element n may stay where it is, which keeps every order
                // equally likely.
                int k = r.Next(n + 1);
                T value = list[k];
                list[k] = list[n];
                list[n] = value;
            }
        }
    }
}
