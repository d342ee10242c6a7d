using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Text;
using System.Xml;
using Welnedor.Properties;

using System.Windows;
using System.Windows.Threading;

namespace Welnedor
{
    /// <summary>
    /// A single shared instance through Current. Writable public properties are saved to and loaded
    /// from Settings.xml by reflection.
    /// </summary>
    internal sealed class Preferences
    {

        /// <summary>
        /// Keys ignore case. The loader replaces this dictionary with a new one using the same
        /// comparer.
        /// </summary>
        private Dictionary<string, string> m_favoriteWeatherLocations = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        private string m_defaultFileName = string.Empty;
        private bool m_autoSaveWhenSend = false;
        /// <summary>
        /// Saved and loaded like any other writable property.
        /// </summary>
        private int m_defaultStartTime = 360;
        private bool m_licenseAgreement = false;


        public static Preferences Current
        {
            get { return m_current; }
        }

        /// <summary>
        /// Favorite weather locations
        /// </summary>
        public Dictionary<string, string> FavoriteWeatherLocations
        {
            get { return m_favoriteWeatherLocations; }
            private set { m_favoriteWeatherLocations = value; }
        }

        /// <summary>
        /// Get/set the default file name
        /// </summary>
        public string DefaultFileName
        {
            get { return m_defaultFileName; }
            set { m_defaultFileName = value; }
        }

        /// <summary>
        /// Automatically save the file when the send button is clicked (can be done from the FileHandling too)
        /// </summary>
        public bool AutoSaveWhenSend
        {
            get { return m_autoSaveWhenSend; }
            set { m_autoSaveWhenSend = value; }
        }

        /// <summary>
        /// Gets or sets the default start time.
        /// </summary>
        /// <value>The default start time.</value>
        public int DefaultStartTime
        {
            get { return m_defaultStartTime; }
            set { m_defaultStartTime = value; }
        }

        public bool LicenseAgreement
        {
            get { return m_licenseAgreement; }
            set { m_licenseAgreement = value; }
        }


        /// <summary>
        /// The event that is fired when a settings are saved.
        /// </summary>
        public event EventHandler SettingsSaved;

        /// <summary>
        /// The event that is fired when settings have been loaded.
        /// </summary>
        public event EventHandler SettingsLoaded;

        /// <summary>
        /// Asynchronously saves the settings.
        /// 
        /// See SaveSettings() for more details.
        /// </summary>
        public void SaveSettingsAsync()
        {
            // we don't use PostBackgroundWorkItem because we want this done on a background thread
            // we don't have to Dispatcher anything here because we aren't doing anyting with the UI
            ThreadPool.QueueUserWorkItem(
                argument =>
                {
                    // Exceptions thrown on a pool thread are not caught here, so a failed write
                    // ends the process.
                    SaveSettings();
              });
        }

        /// <summary>
        /// Save settings to a file.
        /// 
        /// Note: Although this CAN be called on the UI thread and will be much, much faster, it should
        ///       NOT be called on the UI thread for user experience reasons.  It's better to call
        ///       SaveSettingsAsync().
        /// </summary>
        ///
        public void SaveSettings()
        {
            // get this object's type
            PropertyInfo[] properties = GetType().GetProperties();
            
            // create the text of the settings file
            lock (m_fileLock)
            using (XmlWriter writer = XmlWriter.Create(PreferencesPath))
            {
                // Every public property with a setter becomes one child element named after the
                // property. Properties with a private setter still count, so
                // FavoriteWeatherLocations is saved too, and new writable properties are saved
                // automatically.
                writer.WriteStartDocument();
                writer.WriteStartElement(PreferencesStartTag);

                // save our properties
                for (int i = 0; i < properties.Length; ++i)
                {
                    // only save properties that are writeable
                    if (properties[i].CanWrite)
                    {
                        // use the properties name here
                        writer.WriteStartElement(properties[i].Name);

                        object value = properties[i].GetValue(this, null);

                        string text;

                        if (value == null)
                        {
                            text = string.Empty;
                        }
                        else if (properties[i].PropertyType.IsEnum)
                        {
                            // Enums are written as their number, and SetProperty converts them
                            // back from int.
                            text = ((int)value).ToString();
                        }
                        else if (string.Equals(properties[i].Name, "FavoriteWeatherLocations", StringComparison.Ordinal))
                        {
                            // Stored as one string in the form "key|value|key|value|". A key or
                            // value that contains '|' would break the pairing on load.
                            text = GetDictionaryStorageString<string, string>(m_favoriteWeatherLocations);
                        }
                        else
                        {
                            text = value.ToString();
                        }

                        writer.WriteValue(text);

                        writer.WriteEndElement();
                    }
                }

                writer.WriteEndElement();
                writer.WriteEndDocument();
            }

            // The event is raised only after the writer is disposed, so the file is complete by
            // then.
            OnSettingsSaved(EventArgs.Empty);
        }

        /// <summary>
        /// Loads settings from a file.
        /// 
        /// Note: This may take a long time.  Avoid calling on the UI thread.  It's better to call
        ///       LoadSettingsAsync().
        /// </summary>
        public void LoadSettings()
        {
            // if there was not a saved preference file, bail
            if (!File.Exists(PreferencesPath))
            {
                // On the first run the file is created with the default values, and SettingsLoaded
                // is not raised.
                SaveSettings();
                return;
            }


            string element = null;
            string value = null;

            lock (m_fileLock)
            using (XmlReader reader = XmlReader.Create(PreferencesPath))
            {
                // These two reads skip the XML declaration and the root element. The loop below
                // then reads on from there.
                reader.Read();  // read to the root element
                reader.Read();  // read to the first setting

                while (!reader.EOF)
                {
                    // The value is remembered from each Text node, and the property is applied
                    // when its closing tag is reached.
                    reader.Read();

                    switch (reader.NodeType)
                    {
                        case XmlNodeType.Element:
                            element = reader.LocalName;
                            // An empty element has no Text node, so its value stays empty.
                            value = string.Empty;
                            break;
                        case XmlNodeType.Text:
                            value = reader.Value;
                            break;
                        case XmlNodeType.EndElement:
                        {
                            // The closing root tag must not be treated as a setting.
                            if (!string.Equals(reader.LocalName, PreferencesStartTag, StringComparison.OrdinalIgnoreCase))
                            {
                                SetProperty(element, value);
                            }

                            break;
                        }
                    }
                }
            }

            OnSettingsLoaded(EventArgs.Empty);
        }

        /// <summary>
        /// Asynchronously loads settings.
        /// </summary>
        public void LoadSettingsAsync()
        {
            // we don't use PostBackgroundWorkItem because we want this done on a background thread
            // we don't have to Dispatcher anything here because we aren't doing anyting with the UI
            ThreadPool.QueueUserWorkItem(
                argument =>
                {
                    LoadSettings();
                });
        }

        /// <summary>
        /// Called when settings are saved.  Raises the SettingsSaved event.
        /// </summary>
        /// <param name="e"></param>
        private void OnSettingsSaved(EventArgs e)
        {
            EventHandler handler = SettingsSaved;

            if (handler != null)
            {
                // invoke on the main UI thread
                if (Application.Current.Dispatcher.CheckAccess())
                {
                    handler(this, e);
                }
                else
                {
                    Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Background, handler, this, e);
                }
            }
        }

        /// <summary>
        /// Called when settings are loaded.  Raises the SettingsLoaded event.
        /// </summary>
        /// <param name="e"></param>
        private void OnSettingsLoaded(EventArgs e)
        {
            EventHandler handler = SettingsLoaded;

            if (handler != null)
            {
                // invoke on the main UI thread
                if (Application.Current.Dispatcher.CheckAccess())
                {
                    handler(this, e);
                }
                else
                {
                    Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Background, handler, this, e);
                }
            }
        }

        /// <summary>
        /// Sets a property on this object.  If the property is an enum, this handles the conversion.
        /// If the property is a Dictionary<TKey, TValue> this handles the conversion.
        /// </summary>
        /// <param name="property"></param>
        /// <param name="value"></param>
        private void SetProperty(PropertyInfo property, object value)
        {
            try
            {
                if (property.PropertyType.IsEnum)
                {
                    // Enums are converted to int before being assigned.
                    property.SetValue(this, Convert.ChangeType(value, typeof(int)), null);
                }
                else if (string.Equals(property.Name, "FavoriteWeatherLocations", StringComparison.Ordinal))
                {
                    // Uses the field directly because the property setter is private.
                    SetDictionaryValues(value.ToString(), ref m_favoriteWeatherLocations);
                }
                else
                {
                    // A value that fails to convert is dropped by the catch below, and the
                    // property keeps its current value.
                    property.SetValue(this, Convert.ChangeType(value, property.PropertyType), null);
                }
            }
            catch
            {
                // swallow any exceptions
            }
        }

        /// <summary>
        /// Sets a property on this object.  If the property is an enum, this handles the conversion.
        /// If the property is a Dictionary<TKey, TValue> this handles the conversion.
        /// </summary>
        /// <param name="property"></param>
        /// <param name="value"></param>
        private void SetProperty(string property, object value)
        {
            // Elements that match no public property are ignored, so unknown or renamed settings
            // do nothing.
            PropertyInfo info = GetType().GetProperty(property);

            if (info != null)
            {
                SetProperty(info, value);
            }
        }

        /// <summary>
        /// Sets the values of a dictionary from a string taken from GetDictionaryStorageString().
        /// </summary>
        /// <typeparam name="TKey"></typeparam>
        /// <typeparam name="TValue"></typeparam>
        /// <param name="storageString"></param>
        /// <param name="dictionary"></param>
        private void SetDictionaryValues<TKey, TValue>(string storageString, ref Dictionary<TKey, TValue> dictionary)
        {
            Dictionary<TKey, TValue> loaded;

            if (typeof(TKey) == typeof(string))
            {
                // String keys keep the same case-insensitive comparer as the field's default.
                loaded = new Dictionary<TKey, TValue>(StringComparer.OrdinalIgnoreCase as IEqualityComparer<TKey>);
            }
            else
            {
                loaded = new Dictionary<TKey, TValue>();
            }

            // Empty keys and values are kept; only the last entry, after the trailing separator,
            // is not an item. An empty string gives an empty dictionary.
            string[] items = storageString.Split(new char[] { DictionaryStorageSeparator });

            if ((items.Length - 1) % 2 != 0)
            {
                // An odd count means a key or value contained the separator. This exception is
                // swallowed by SetProperty, and the dictionary keeps its current value because
                // it is replaced only after every item has been read.
                throw new Exception("The split string array does not have an even number of items. Something went wrong in the saving process!!");
            }

            for (int i = 0; i < items.Length - 1; i += 2)
            {
                TKey key = (TKey)Convert.ChangeType(items[i], typeof(TKey));
                TValue value = (TValue)Convert.ChangeType(items[i + 1], typeof(TValue));

                // The indexer is used, so a repeated key keeps its last value.
                loaded[key] = value;
            }

            dictionary = loaded;
        }

        /// <summary>
        /// Creates a string with all the key-values pairs from a dictionary.
        /// </summary>
        /// <typeparam name="TKey"></typeparam>
        /// <typeparam name="TValue"></typeparam>
        /// <param name="dictionary"></param>
        /// <returns></returns>
        private string GetDictionaryStorageString<TKey, TValue>(Dictionary<TKey, TValue> dictionary)
        {
            // Null and empty both save as an empty string, which loads back as an empty
            // dictionary.
            if (dictionary == null || dictionary.Count == 0)
            {
                return string.Empty;
            }

            StringBuilder builder = new StringBuilder();

            foreach (KeyValuePair<TKey, TValue> entry in dictionary)
            {
                builder.Append(entry.Key);
                builder.Append(DictionaryStorageSeparator);
                builder.Append(entry.Value);
                builder.Append(DictionaryStorageSeparator);
            }

            return builder.ToString();
        }

        // cannot be changed
        private static readonly string PreferencesStartTag = "Preferences";

        // cannot be changed
        private static readonly char DictionaryStorageSeparator = '|';

        /// <summary>
        /// The path to the settings file.
        /// </summary>
        public static readonly string PreferencesPath = string.Concat(Globals.ApplicationDirectory, "Settings.xml");

        /// <summary>
        /// Created on first use of the class. Settings are not loaded until LoadSettings is called.
        /// </summary>
        private static readonly Preferences m_current = new Preferences();

        // Held while the settings file is open for writing or reading.
        private readonly object m_fileLock = new object();
    }
}
