/*
 * Provides RemoveAll and Exists for List<T> taking Func predicates.
 */
using System;
using System.Collections.Generic;

namespace jalvator.game
{
    public static class Extensions
    {
        /// <summary>
        /// Walks backwards so RemoveAt never shifts an unvisited element. The predicate runs once
        /// per element, last to first, which matters when it also advances the element's state.
        /// </summary>
        public static int RemoveAll<T>(this List<T> list, Func<T, bool> match)
        {
            int matches = 0;
     
            for (var i = list.Count - 1; i >= 0; i--)
            {
                if (match(list[i]))
                {
                    list.RemoveAt(i);
                    matches++;
                }
            }
             
            return matches;
        }

        /// <summary>
        /// Stops at the first match, so later elements are not passed to the predicate.
        /// </summary>
        public static bool Exists<T>(this List<T> list, Func<T, bool> match)
        {
            for (var i = 0; i < list.Count; i++)
            {
                if (match(list[i]))
                {
                    return true;
                }
            }
            return false;
        }
    }
}
