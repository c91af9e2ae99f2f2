/*
 * Picks the element at a random index from 0 to Count-1; on an empty list ElementAt throws
 * ArgumentOutOfRangeException.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace VeldaVik.Common.Extensions
{
    public static class ListExtensions
    {
        public static T GetRandomElement<T>(this IList<T> list)
        {
            var next = new Random().Next(0, list.Count);
            return list.ElementAt(next);
        }
    }
}
