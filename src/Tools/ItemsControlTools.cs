/*
 * Appends values to an ItemsControl's Items: one overload takes strings directly, the other adds
 * the ToString of each element of any sequence.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Controls;

namespace Welnedor.Tools
{
    public static class ItemsControlTools
    {
        public static void AddItems(this ItemsControl control, params string[] items)
        {
            if (control == null)
                throw new ArgumentNullException("control");
            if (items == null)
                throw new ArgumentNullException("items");

            for (int i = 0; i < items.Length; i++)
            {
                control.Items.Add(items[i]);
            }
        }

        public static void AddItems(this ItemsControl control, IEnumerable collection)
        { 
            if (control == null)
                throw new ArgumentNullException("control");
            if (collection == null)
                throw new ArgumentNullException("collection");

            foreach (var item in collection)
            {
                // A null element throws partway through, and the elements before it stay added.
                control.Items.Add(item.ToString());
            }
        }
    }
}
