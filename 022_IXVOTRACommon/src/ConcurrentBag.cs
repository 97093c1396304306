/*
 * Adds Remove extension methods to ConcurrentBag<T>, which cannot remove a chosen item. Each
 * method copies the bag to a list, removes the requested items from the copy, clears the bag and
 * adds the rest back. All of this happens under a lock on the bag instance, so two Remove calls on
 * the same bag run one after the other.
 */
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;

namespace IXVOTRA.Common
{
    public static class ConcurrentBag
    {
        public static void Remove<T>(this ConcurrentBag<T> bag,List<T> itemlist)
        {

            lock (bag)
            {
                List<T> removelist = bag.ToList();
                // List.Remove drops only the first equal element, so each entry removes at most
                // one occurrence, and entries not in the bag are ignored.
                itemlist.ForEach(currentitem =>
                {
                    removelist.Remove(currentitem);
                });
                bag.Clear();
                removelist.ForEach(currentitem =>
                {
                    bag.Add(currentitem);
                });
            }
        }

        public static void Remove<T>(this ConcurrentBag<T> bag, T removeitem)
        {

            lock (bag)
            {
                List<T> removelist = bag.ToList();
                removelist.Remove(removeitem);
                bag.Clear();
                removelist.ForEach(currentitem =>
                {
                    bag.Add(currentitem);
                });
            }
        }
    }
}
