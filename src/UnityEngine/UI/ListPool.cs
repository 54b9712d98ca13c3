/*
 * Hands out lists of T from one static pool per T; each list is cleared when released, so Get
 * returns an empty list.
 */
using System.Collections.Generic;

namespace UnityEngine.UI
{
    internal static class ListPool<T>
    {
        private static readonly ObjectPool<List<T>> s_ListPool = new ObjectPool<List<T>>(null, l => l.Clear());

        public static List<T> Get()
        {
            return s_ListPool.Get();
        }

        public static void Release(List<T> toRelease)
        {
            s_ListPool.Release(toRelease);
        }
    }
}
