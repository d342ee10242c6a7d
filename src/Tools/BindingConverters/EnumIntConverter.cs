/*
 * A WPF value converter that turns an enum into an integer for a binding target and turns an Int32
 * back into the enum type.
 */
using System;
using System.Windows.Data;
using System.Windows.Markup;
using System.Globalization;

namespace Welnedor.Tools.BindingConverters
{
    public class EnumIntConverter : IValueConverter
    {
        public static EnumIntConverter Converter
        {
            get
            {
                return _converter;
            }
        }

        /// <summary>
        /// For an Int32 target, an enum member whose value is 2 becomes the number 2.
        /// </summary>
        public Object Convert(Object value, Type targetType, Object parameter, CultureInfo culture)
        {
            return System.Convert.ChangeType(value, targetType);
        }

        public Object ConvertBack(Object value, Type targetType, Object parameter, CultureInfo culture)
        {
            // The value must be a boxed Int32; any other type fails the cast.
            return Enum.ToObject(targetType, (Int32)value);
        }

        private static EnumIntConverter _converter = new EnumIntConverter();
    }
}
