/*
 * A WPF value converter between a bool and the text "On" or "Off".
 */
using System;
using System.Windows.Data;
using System.Windows.Markup;
using System.Globalization;

namespace Welnedor.Tools.BindingConverters
{
    class OnOffTextConverter : IValueConverter
    {
        public static OnOffTextConverter Converter
        {
            get
            {
                return _converter;
            }
        }

        public Object Convert(Object value, Type targetType, Object parameter, CultureInfo culture)
        {
            // The value must be a bool; null or any other type makes the cast fail.
            if ((bool)value)
                return "On";

            return "Off";
        }

        public Object ConvertBack(Object value, Type targetType, Object parameter, CultureInfo culture)
        {
            // Only the exact text "On" gives true; "on", null and any other text give false.
            if ((string)value == "On")
                return true;

            return false;
        }

        private static OnOffTextConverter _converter = new OnOffTextConverter();
    }
}
