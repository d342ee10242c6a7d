/*
 * Fills a combo box with the description of every value of an enum type, sorted by underlying
 * value, after rejecting null arguments and non-enum types.
 */
using System;
using System.Windows.Controls;

namespace Welnedor.Tools
{
    public static class ComboBoxTools
    {
        public static void SetEnumerationBased(this ComboBox cb, Type enumType)
        {
            if (cb == null)
                throw new ArgumentNullException("cb");
            if (enumType == null)
                throw new ArgumentNullException("enumType");
            if (!enumType.IsEnum)
                throw new ArgumentException("The type given must be an enumeration.", "enumType");

            Array enumValues = Enum.GetValues(enumType);
            // Items are appended, so entries already in the box stay.
            for (int i = 0; i < enumValues.Length; i++)
                cb.Items.Add((enumValues.GetValue(i) as Enum).GetEnumerationDescription());
        }
    }
}
