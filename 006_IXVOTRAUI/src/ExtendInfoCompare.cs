/*
 * Orders ExtendInfo items by ascending SortIndex; a null argument throws instead of sorting first.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace IXVOTRA.UI
{
    public class ExtendInfoCompare : IComparer<ExtendInfo>
    {
        public int Compare(ExtendInfo info1, ExtendInfo info2)
        {
            return info1.SortIndex.CompareTo(info2.SortIndex);
        }
    }
}
