using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Xml;

namespace Welnedor.DataStructures
{
    /// <summary>
    /// Base for classes stored as flat XML. Each entry in Properties becomes one element holding
    /// the value's text, and LoadFromXml maps elements back by name.
    /// </summary>
    public abstract class XmlStorable
    {
        protected abstract Dictionary<string, PropertyInfo> Properties
        {
            get;
        }

        public virtual void SaveToXml(XmlWriter writer)
        {
            foreach (KeyValuePair<string, PropertyInfo> pair in this.Properties)
            {
                if (pair.Value.CanWrite)
                {
                    writer.WriteStartElement(pair.Value.Name);
                    object value = pair.Value.GetValue(this, null);
                    string text;

                    // Null becomes empty text. Enums are written as their integer value, so
                    // renumbering an enum changes the meaning of saved files.
                    if (value == null)
                        text = String.Empty;
                    else if (pair.Value.PropertyType.IsEnum)
                        text = ((int)value).ToString(CultureInfo.InvariantCulture);
                    else
                        text = Convert.ToString(value, CultureInfo.InvariantCulture);

                    // Numbers and dates are written in the invariant culture, so a file written under
                    // one culture parses back under another.
                    writer.WriteValue(text);
                    writer.WriteEndElement();
                }
            }
        }

        /// <summary>
        /// Reads until end of file or any name in storageStrings, and leaves the reader on that
        /// node for the caller. A property is set on each end element or self-closing element, and an
        /// empty element gets an empty string value.
        /// </summary>
        public virtual void LoadFromXml(XmlReader reader, HashSet<string> storageStrings)
        {
            string currentLeaf = null;
            string currentValue = null;

            while (true)
            {
                reader.Read();

                if (reader.EOF || storageStrings.Contains(reader.LocalName))
                    return;

                switch (reader.NodeType)
                {
                case XmlNodeType.Element:

                    currentLeaf = reader.LocalName;
                    currentValue = String.Empty;
                    if (reader.IsEmptyElement)
                        SetProperty(currentLeaf, currentValue);

                    break;

                case XmlNodeType.Text:

                    currentValue = reader.Value;

                    break;

                case XmlNodeType.EndElement:

                    SetProperty(currentLeaf, currentValue);
                    break;

                }

            }
        }

        protected bool SetProperty(string propertyName, object value)
        {
            // Unknown element names are ignored, which lets callers drop properties from the map
            // to keep them out of loading.
            if (!this.Properties.ContainsKey(propertyName))
                return false;

            PropertyInfo property = this.Properties[propertyName];

            if (property.PropertyType.IsEnum)
            {
                // Enums are set from an integer. A value that does not convert, such as empty text
                // for a number, throws out of the load.
                property.SetValue(this, Convert.ChangeType(value, typeof(int), CultureInfo.InvariantCulture), null);
            }
            else
            {
                property.SetValue(this, Convert.ChangeType(value, property.PropertyType, CultureInfo.InvariantCulture), null);
            }
            return true;
        }
    }
}
