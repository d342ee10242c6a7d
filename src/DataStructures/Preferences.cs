/*
 * Keeps the application's user settings in one shared instance and stores them as a flat XML file
 * beside the application. Saving uses reflection to walk every public property that has a setter
 * and writes one child element per property under a Preferences root. Loading reads those elements
 * back in document order and assigns each value to the property of the same name, skipping names
 * that match no property. The favorite weather locations dictionary is flattened to a
 * '|'-separated string for this round trip. Both directions hold one lock around the file and then
 * raise an event, which is marshalled onto the WPF dispatcher thread when the call came from
 * another thread, such as the thread-pool variants.
 */
namespace Welnedor.DataStructures
{
	#region Using Directives

	using System;
	using System.Collections.Generic;
	using System.IO;
	using System.Reflection;
	using System.Text;
	using System.Threading;
	using System.Windows;
	using System.Xml;

	#endregion

	internal sealed class Preferences
	{
		#region Public Events

		/// <summary>
		/// Raised after the file is written; see OnSettingsSaved for which thread the handlers run
		/// on.
		/// </summary>
		public event EventHandler SettingsSaved;
		/// <summary>
		/// Raised after a load that read an existing file; not raised when LoadSettings finds no
		/// file and writes the defaults instead.
		/// </summary>
		public event EventHandler SettingsLoaded;

		#endregion

		#region Public Instance Methods

		/// <summary>
		/// Runs SaveSettings on a thread-pool thread and returns at once; completion is signalled
		/// only through SettingsSaved.
		/// </summary>
		public void SaveSettingsAsync()
		{
			ThreadPool.QueueUserWorkItem
			(
				delegate(object argument)
				{
					SaveSettings();
				}
			);
		}

		public void SaveSettings()
		{
			// GetProperties also returns the static Current, which has no setter, so the CanWrite
			// test below leaves it out. FavoriteWeatherLocations counts as writable because of its
			// private setter.
			var properties = GetType().GetProperties();

			// The lock keeps a concurrent save or load from opening the same file while this one
			// writes; XmlWriter.Create replaces any existing file.
			lock(m_fileLock)
			using(var writer = XmlWriter.Create(PreferencesPath))
			{
				writer.WriteStartDocument();
				writer.WriteStartElement(PreferencesStartTag);

				for(var i = 0; i < properties.Length; i++)
				{
					if(properties[i].CanWrite)
					{
						writer.WriteStartElement(properties[i].Name);
						var value = properties[i].GetValue(this, null);
						string stringValue;

						// A null value, for example a null DefaultFileName, is stored as empty
						// text.
						if(value == null)
						{
							stringValue = string.Empty;
						}
						else if(properties[i].PropertyType.IsEnum)
						{
							// Enums are written as their number, which SetProperty reads back by
							// converting to int.
							stringValue = ((int)value).ToString();
						}
						else if(string.Equals(properties[i].Name, "FavoriteWeatherLocations", StringComparison.Ordinal))
						{
							// The dictionary is flattened to "key|value|" pairs; all other types
							// rely on ToString, so a bool is written as True or False.
							stringValue = GetDictionaryStorageString(m_favoriteWeatherLocations);
						}
						else
						{
							stringValue = value.ToString();
						}

						writer.WriteValue(stringValue);

						writer.WriteEndElement();
					}
				}

				writer.WriteEndElement();
				writer.WriteEndDocument();
			}

			// Raised outside the lock, after the file is closed.
			OnSettingsSaved(EventArgs.Empty);
		}

		public void LoadSettings()
		{
			// A first run has no file, so the defaults are written out and the method returns
			// without raising SettingsLoaded.
			if(!File.Exists(PreferencesPath))
			{
				SaveSettings();
				return;
			}

			// name and value carry over between reader steps: an element start records the name
			// and resets the value, so an element that ends without a text node is applied as an
			// empty string.
			string name = null;
			string value = null;

			lock(m_fileLock)
			using(var reader = XmlReader.Create(PreferencesPath))
			{
				// The two reads step over the XML declaration and the Preferences start tag that
				// SaveSettings writes, so the loop begins inside the root.
				reader.Read();
				reader.Read();

				while(!reader.EOF)
				{
					reader.Read();

					switch(reader.NodeType)
					{
					case XmlNodeType.Element:
						name = reader.LocalName;
						value = string.Empty;
						break;
					case XmlNodeType.Text:
						value = reader.Value;
						break;
					case XmlNodeType.EndElement:
						// Each child's end tag applies the pending name and value; the root's own
						// end tag is skipped so that the last child is not applied a second time.
						if(!string.Equals(reader.LocalName, PreferencesStartTag, StringComparison.OrdinalIgnoreCase))
						{
							// Unknown names are ignored and conversion failures are swallowed by
							// SetProperty, so one bad entry leaves that property at its current
							// value while the rest still load.
							SetProperty(name, value);
						}
						break;
					}
				}
			}

			OnSettingsLoaded(EventArgs.Empty);
		}

		/// <summary>
		/// Runs LoadSettings on a thread-pool thread; callers learn of completion through
		/// SettingsLoaded, or through SettingsSaved when no file existed.
		/// </summary>
		public void LoadSettingsAsync()
		{
			ThreadPool.QueueUserWorkItem
			(
				delegate(object argument)
				{
					LoadSettings();
				}
			);
		}

		#endregion

		#region Non-Public Instance Methods

		private void OnSettingsSaved(EventArgs e)
		{
			// Copying the delegate first means a handler removed on another thread cannot leave a
			// null between the test and the call.
			var invoker = SettingsSaved;
			if(invoker != null)
			{
				// On the dispatcher thread handlers run synchronously; from any other thread they
				// are queued at Background priority and run after this method returns.
				if(Application.Current.Dispatcher.CheckAccess())
				{
					invoker(/*sender*/this, e);
				}
				else
				{
					Application.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Background, invoker, /*sender*/this, e);
				}
			}
		}

		private void OnSettingsLoaded(EventArgs e)
		{
			// Follows the same dispatch rule as OnSettingsSaved.
			var invoker = SettingsLoaded;
			if(invoker != null)
			{
				if(Application.Current.Dispatcher.CheckAccess())
				{
					invoker(/*sender*/this, e);
				}
				else
				{
					Application.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Background, invoker, /*sender*/this, e);
				}
			}
		}

		/// <summary>
		/// Chooses the conversion by property. Enums get an int, the favorite locations dictionary
		/// is rebuilt from its '|' string, and everything else goes through Convert.ChangeType to
		/// the property type, so "360" becomes 360 for DefaultStartTime and "True" becomes true for
		/// a bool. Any exception, whether from conversion or from the setter, is swallowed and the
		/// property keeps its value.
		/// </summary>
		private void SetProperty(PropertyInfo property, object value)
		{
			try
			{
				if(property.PropertyType.IsEnum)
				{
					property.SetValue(this, Convert.ChangeType(value, typeof(int)), null);
				}
				else if(string.Equals(property.Name, "FavoriteWeatherLocations", StringComparison.Ordinal))
				{
					SetDictionaryValues((string)value, ref m_favoriteWeatherLocations);
				}
				else
				{
					property.SetValue(this, Convert.ChangeType(value, property.PropertyType), null);
				}
			}
			catch
			{
				//Do nothing.
			}
		}

		private void SetProperty(string property, object value)
		{
			// GetProperty matches the element name case-sensitively against public properties; a
			// name that matches none is dropped.
			var prop = GetType().GetProperty(property);
			if(prop != null)
			{
				SetProperty(prop, value);
			}
		}

		private void SetDictionaryValues<TKey, TValue>(String storageString, ref Dictionary<TKey, TValue> dictionary)
		{
			Dictionary<TKey, TValue> loaded;
			// String keys get a case-insensitive comparer, as the field's initializer does, so
			// keys that differ only in case collapse into one and the later pair wins.
			if(typeof(TKey) == typeof(string))
			{
				loaded = new Dictionary<TKey, TValue>(StringComparer.OrdinalIgnoreCase as IEqualityComparer<TKey>);
			}
			else
			{
				loaded = new Dictionary<TKey, TValue>();
			}

			// The trailing '|' produces an empty last entry, which is not an item; empty keys and
			// values are kept. "a|b|c|d|" gives four items and "a||" gives two.
			string[] keyValuePairs = storageString.Split(new[] { DictionaryStorageSeparator });

			// For example, "" splits to one entry, which is zero items: it is accepted and the
			// dictionary becomes empty. "a|b|c|" splits to four entries, which is three items, and
			// throws; SetProperty swallows the exception.
			if( ((keyValuePairs.Length - 1) % 2) != 0)
			{
				throw new Exception("The split string array does not have an even number of items. Something went wrong in the saving process!!");
			}

			for (int i = 0; i < keyValuePairs.Length - 1; i += 2)
			{
				var key = (TKey)Convert.ChangeType(keyValuePairs[i], typeof(TKey));
				var value = (TValue)Convert.ChangeType(keyValuePairs[i + 1], typeof(TValue));

				loaded[key] = value;
			}

			// Replaced only now, so a value that fails above leaves the current dictionary as it was.
			dictionary = loaded;
		}

		private string GetDictionaryStorageString<TKey, TValue>(Dictionary<TKey, TValue> dictionary)
		{
			// A null or empty dictionary is stored as empty text, which SetDictionaryValues reads
			// back as an empty dictionary.
			if(dictionary == null || dictionary.Count == 0)
			{
				return string.Empty;
			}

			var builder = new StringBuilder();
			// Each key and each value is followed by the separator, so {x: 1} gives "x|1|"; pair
			// order follows the dictionary's enumeration.
			foreach(var pair in dictionary)
			{
				builder.Append(pair.Key);
				builder.Append(DictionaryStorageSeparator);
				builder.Append(pair.Value);
				builder.Append(DictionaryStorageSeparator);
			}
			return builder.ToString();
		}

		#endregion

		#region Non-Public Instance Fields

		private bool m_showZoneNumbers;
		private bool m_autoSaveWhenSend;

		/// <summary>
		/// These initial values are what SaveSettings writes if nothing changes them before the
		/// first save.
		/// </summary>
		private bool m_minimizeToSystemTray = true;
		/// <summary>
		/// On load, SetDictionaryValues replaces this dictionary as a whole, so code still holding
		/// the old reference does not see the loaded entries.
		/// </summary>
		private Dictionary<string, string> m_favoriteWeatherLocations = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
		private string m_defaultFileName = string.Empty;
		private bool m_promptForDefaultSite = true;
		private int m_defaultStartTime = 360;

		// Held while the settings file is open for writing or reading.
		private readonly object m_fileLock = new object();
		#endregion

		#region Public Static Properties

		public static Preferences Current
		{
			get
			{
				return m_current;
			}
		}

		#endregion

		#region Public Instance Properties

		public bool MinimizeToSystemTray
		{
			get
			{
				return m_minimizeToSystemTray;
			}
			set
			{
				m_minimizeToSystemTray = value;
			}
		}

		public Dictionary<string, string> FavoriteWeatherLocations
		{
			get
			{
				return m_favoriteWeatherLocations;
			}
			private set
			{
				m_favoriteWeatherLocations = value;
			}
		}

		public string DefaultFileName
		{
			get
			{
				return m_defaultFileName;
			}
			set
			{
				m_defaultFileName = value;
			}
		}

		public bool PromptForDefaultSite
		{
			get
			{
				return m_promptForDefaultSite;
			}
			set
			{
				m_promptForDefaultSite = value;
			}
		}

		public bool ShowZoneNumbers
		{
			get
			{
				return m_showZoneNumbers;
			}
			set
			{
				m_showZoneNumbers = value;
			}
		}

		public bool AutoSaveWhenSend
		{
			get
			{
				return m_autoSaveWhenSend;
			}
			set
			{
				m_autoSaveWhenSend = value;
			}
		}

		public int DefaultStartTime
		{
			get
			{
				return m_defaultStartTime;
			}
			set
			{
				m_defaultStartTime = value;
			}
		}

		#endregion

		#region Public Static Constants

		/// <summary>
		/// String.Concat adds no separator, so Globals.ApplicationDirectory must already end with
		/// one for the file to land inside that directory.
		/// </summary>
		public static readonly string PreferencesPath = String.Concat(Globals.ApplicationDirectory, "Settings.xml");

		private static readonly string PreferencesStartTag = "Preferences";

		/// <summary>
		/// Delimits both keys and values in the stored dictionary string; SetDictionaryValues
		/// splits on it.
		/// </summary>
		private static readonly char DictionaryStorageSeparator = '|';

		#endregion

		#region Static Constructor

		/// <summary>
		/// The shared instance starts with defaults only; it is filled from disk only when
		/// LoadSettings or LoadSettingsAsync is called.
		/// </summary>
		static Preferences()
		{
			m_current = new Preferences();
		}

		#endregion

		#region Constructors

		public Preferences()
		{
		}
		
		#endregion

		#region Non-Public Static Fields

		private static readonly Preferences m_current;

		#endregion
	}
}
