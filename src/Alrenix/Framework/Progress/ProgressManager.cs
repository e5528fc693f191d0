/*
 * Holds progress items sorted by SortPriority; each new item goes after all items of equal or
 * lower priority.
 */
using System.Collections.Generic;
using Alrenix.Framework.Utility;

namespace Alrenix.Framework.Progress
{
    /// <summary>
    /// Collects the enabled ProgressItems, kept in their SortPriority order.
    /// </summary>
    public class ProgressManager : Singleton<ProgressManager>
    {
        readonly List<ProgressItem> items = new List<ProgressItem>();

        public IList<ProgressItem> Items
        {
            get { return items.AsReadOnly(); }
        }

        public void AddProgressItem(ProgressItem item)
        {
            // No higher priority gives -1, so the item is appended; adding 2 to 1,3 gives 1,2,3.
            int index = items.FindIndex(i => i.SortPriority > item.SortPriority);
            items.Insert(index < 0 ? items.Count : index, item);
        }
    }
}
