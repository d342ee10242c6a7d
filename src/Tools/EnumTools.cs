using System;
using System.Linq;
using System.ComponentModel;

namespace Welnedor.Tools
{
    public static class EnumTools
    {
        /// <summary>
        /// Gets the string attached to the DescriptionAttribute property of the
        /// enumeration given.
        /// </summary>
        /// <param name="value">
        /// The enumeration option to get the description of.
        /// </param>
        /// <returns>
        /// Returns the description attached via the DescriptionAttribute class. 
        /// If no description is found, the ToString from the enumeration will be given.
        /// </returns>
        public static string GetEnumerationDescription(this Enum value)
        {
            string returnString;

            returnString = value.ToString();
            // GetField returns null for a value that is not a named member, such as combined flags
            // or an undefined number, and the call then throws.
            object[] descriptionAttributes = value.GetType().GetField(returnString).GetCustomAttributes(typeof(DescriptionAttribute), false);
            if (descriptionAttributes != null &&
                descriptionAttributes.Length == 1)
            {
                DescriptionAttribute da = descriptionAttributes[0] as DescriptionAttribute;
                // Without a description, a name like "DripLine" is shown as "Drip Line".
                returnString = da == null ? returnString.SpaceString() : da.Description;
            }
            else
                returnString = returnString.SpaceString();

            return returnString;
        }
    }
}
