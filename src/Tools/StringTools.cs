/*
 * Turns a compact identifier into spaced words. The first character is upper-cased and a space
 * goes before every later upper-case letter, so "maxEtValue" becomes "Max Et Value". Null or empty
 * input is returned unchanged.
 */
using System;
using System.Linq;
using System.Text;

namespace Welnedor.Tools
{
    public static class StringTools
    {
        public static string SpaceString(this string value)
        {
            if (String.IsNullOrEmpty(value))
                return value;

            StringBuilder builder = new StringBuilder(value.Length + 5);
            builder.Append(Char.ToUpper(value[0]));

            for (int i = 1; i < value.Length; i++)
            {
                if (Char.IsUpper(value[i]))
                    builder.Append(' ');

                builder.Append(value[i]);
            }
                

            return builder.ToString();
        }
    }
}
