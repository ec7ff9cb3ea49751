/*
 * Gives a typed list of AppPool items over the untyped List of CollectionBase: each member
 * forwards to List, and the indexer casts each stored item back to AppPool.
 */
using System;
using System.Collections;

namespace tordenix.net.Utils.APM
{
    internal class AppPools : CollectionBase
    {
        public int Add(AppPool item)
        {
            // Returns the index the item was stored at, which equals the count before the add.
            return List.Add(item);
        }

        public void Insert(int index, AppPool item)
        {
            List.Insert(index, item);
        }

        public void Remove(AppPool item)
        {
            List.Remove(item);
        }

        public bool Contains(AppPool item)
        {
            return List.Contains(item);
        }

        public int IndexOf(AppPool item)
        {
            return List.IndexOf(item);
        }

        public void CopyTo(AppPool[] array, int index)
        {
            List.CopyTo(array, index);
        }

        public AppPool this[int index]
        {
            get { return (AppPool)List[index]; }
            set { List[index] = value; }
        }
    }
}
