using System;
using System.Collections.Generic;

namespace ScanEngine.Utils
{
    public static class cListExtensions
    {
        /// <summary>
        /// Sorts the list in place, largest key first. For paths this puts every sub folder before
        /// the folder that holds it.
        /// </summary>
        public static void SortDescending<T, TKey>(this List<T> oList, Func<T, TKey> oKeySelector)
        {
            Comparer<TKey> oComparer = Comparer<TKey>.Default;
            oList.Sort((x, y) => oComparer.Compare(oKeySelector(y), oKeySelector(x)));
        }
    }
}
