/*
 * Names a group and copies its items into a new ObservableCollection, so later changes to the
 * source sequence are not reflected in Items.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace VeldaVik.Common.Utils
{
    public class GroupedItem<T>
    {
        public string GroupName { get; }

        public ObservableCollection<T> Items { get; }

        public GroupedItem(string groupName, IEnumerable<T> items)
        {
            GroupName = groupName;
            Items = new ObservableCollection<T>(items);
        }
    }
}
