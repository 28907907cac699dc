/*
 * Extension helpers that measure what share of a sequence passes a test and find an item's
 * neighbours in a Collection from the index IndexOf reports.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace Fenbera.Applications.DrawAnywhere
{
    public static class CollectionExtension
    {
        /// <summary>
        /// Returns a fraction from 0 to 1, not 0 to 100: for 1, 2, 3, 4 and an even test the flags
        /// average to 0.5; an empty source makes Average throw.
        /// </summary>
        public static double PercentOf<TSource>(this IEnumerable<TSource> enumer, Func<TSource, bool> predicate)
        {
            var matches = new List<bool>();
            foreach (TSource arg in enumer)
            {
                matches.Add(predicate.Invoke(arg));
            }
            return matches.Average(a=>a?1:0);
        }
        public static bool IsLastItem<T>(this Collection<T> obs, T item)
        {
            return obs.Last().Equals(item);
        }

        public static bool IsOnlyItem<T>(this Collection<T> obs, T item)
        {
            return obs.Count == 1 && obs.Contains(item);
        }
        public static bool IsOnlyItem<T>(this ReadOnlyCollection<T> obs, T item)
        {
            Console.WriteLine(obs + " " + item);
            return obs.Count == 1 && obs.Contains(item);
        }

        public static T GetNext<T>(this Collection<T> obs, T item)
        {
            var index = obs.IndexOf(item) + 1;

            return obs.ElementAt(index);
        }
        public static T GetPrevious<T>(this Collection<T> obs, T item)
        {
            var index = obs.IndexOf(item) - 1;
            return obs.ElementAt(index);
        }

        public static T GetNextOrFirst<T>(this Collection<T> obs, T item)
        {
            var index = obs.IndexOf(item) + 1;

            // A missing item gives IndexOf -1, so the index becomes 0; the last item also wraps to
            // the first.
            if (index < 0 || index >= obs.Count)
                index = 0;

            return obs.ElementAt(index);
        }
        public static T GetPreviousOrFirst<T>(this Collection<T> obs, T item)
        {
            var index = obs.IndexOf(item) - 1;

            // The first item and a missing one both fall back to index 0, so the first element is
            // returned.
            if (index < 0 || index >= obs.Count)
                index = 0;

            return obs.ElementAt(index);
        }
    }
}
