using System;
using System.Collections.Generic;
using System.Windows.Controls;
using System.Reflection;
using System.Xml;

namespace Welnedor.DataStructures
{
    /// <summary>
    /// A zone and its settings. Runtimes are written as their own nested list ahead of the flat
    /// properties, because List&lt;int&gt; cannot go through the reflection mapping.
    /// </summary>
    public class Zone : XmlStorable
    {
        private int m_index;
        private string m_name = "";
        private ZoneSoil m_soil = ZoneSoil.NotSpecified;
        private ZoneSlope m_slope = ZoneSlope.NotSpecified;
        private ZonePlants m_plants = ZonePlants.NotSpecified;
        private ZoneExposure m_exposure = ZoneExposure.NotSpecified;
        private ZoneSprinkler m_sprinkler = ZoneSprinkler.NotSpecified;
        private bool isActive;
        private List<int> m_runtimes = new List<int>();
        private byte m_station;
        private String m_imagePath = String.Empty;
        private int m_seasonAdjust = 100;
        private bool m_useGeneric = true;
        private Generics m_genericImage = Generics.Grass;
        private int m_suggestedRuntime = -1;
        private int m_suggestedInterval = -1;
        private int m_suggestedNumberOfCycles = -1;
        private int _suggestedSoakTime = -1;

        private Dictionary<string, PropertyInfo> properties;

        public static readonly string StorageString = "Zone";
        public static readonly string StorageStringPlural = "Zones";

        public Zone()
        {
            // The default constructor is used for loading. It leaves Runtimes out of the map
            // because they are read separately, and ContainingGrid because a UI Grid cannot be
            // converted from text.
            properties = new Dictionary<string, PropertyInfo>(StringComparer.Ordinal);
            PropertyInfo[] allProperties = typeof(Zone).GetProperties();
            for (int i = 0; i < allProperties.Length; ++i)
                if (allProperties[i].CanWrite && allProperties[i].Name != "Runtimes")
                    properties.Add(allProperties[i].Name, allProperties[i]);
            properties.Remove("ContainingGrid");
        }

        /// <summary>
        /// Creates a new zone with one 10 runtime followed by two zeros, active, with an index of
        /// -1 until the caller sets it. Unlike the default constructor, this map still contains
        /// ContainingGrid.
        /// </summary>
        public Zone(string Name)
        {
            m_name = Name;
            m_index = -1;

            m_runtimes = new List<int>();
            isActive = true;
            m_runtimes.Add(10);
            m_runtimes.Add(0);
            m_runtimes.Add(0);

            properties = new Dictionary<string, PropertyInfo>(StringComparer.Ordinal);
            PropertyInfo[] allProperties = typeof(Zone).GetProperties();
            for (int i = 0; i < allProperties.Length; ++i)
                if (allProperties[i].CanWrite)
                    properties.Add(allProperties[i].Name, allProperties[i]);
            properties.Remove("Runtimes");
        }


        /// <summary>
        /// Gets or sets the custom image path for the zone.
        /// </summary>
        public string ImagePath
        {
            get { return m_imagePath; }
            set
            {
                // The site is marked modified only on a real change to the path.
                if (!String.Equals(m_imagePath, value, StringComparison.Ordinal))
                {
                    m_imagePath = value;
                    Globals.MainWindow.IsSiteModified = true;
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating image from the generic image list is used.
        /// </summary>
        public bool UseGeneric
        {
            get { return m_useGeneric; }
            set { m_useGeneric = value; }
        }

        /// <summary>
        /// Gets or sets the generic image from the generic image list for the zone.
        /// </summary>
        public Generics GenericImage
        {
            get { return m_genericImage; }
            set
            {
                if (m_genericImage != value)
                {
                    m_genericImage = value;
                }
                // Any set marks the site modified, even when the value is unchanged, including
                // during loading.
                Globals.MainWindow.IsSiteModified = true;
            }
        }

        /// <summary>
        /// Gets or sets the name of zone.
        /// </summary>
        public string Name
        {
            get { return m_name; }
            set { m_name = value; }
        }

        /// <summary>
        /// Gets or sets the station of this zone.
        /// </summary>
        public byte Station
        {
            get { return m_station; }
            set
            {
                if (m_station != value)
                {
                    m_station = value;
                }
            }
        }

        /// <summary>
        /// The position of the zone within the zone list. 
        /// </summary>
        public int Index
        {
            get { return m_index; }
            set { m_index = value; }
        }

        /// <summary>
        /// Gets or sets the Soil type of this zone.
        /// </summary>
        public ZoneSoil Soil
        {
            get { return m_soil; }
            set { m_soil = value; }
        }

        /// <summary>
        /// Gets or sets the slope of this zone.
        /// </summary>
        public ZoneSlope Slope
        {
            get { return m_slope; }
            set { m_slope = value; }
        }

        /// <summary>
        /// Gets or sets the plants that are used in this zone.
        /// </summary>
        public ZonePlants Plant
        {
            get { return m_plants; }
            set { m_plants = value; }
        }

        /// <summary>
        /// Gets or sets the exposure of the zone.
        /// </summary>
        public ZoneExposure Exposure
        {
            get { return m_exposure; }
            set { m_exposure = value; }
        }

        /// <summary>
        /// Gets or sets the sprinkler type of this zone.
        /// </summary>
        public ZoneSprinkler Sprinkler
        {
            get { return m_sprinkler; }
            set { m_sprinkler = value; }
        }

        /// <summary>
        /// Gets or sets the active state of the zone.
        /// </summary>
        public bool IsActive
        {
            get { return isActive; }
            set { isActive = value; }
        }

        /// <summary>
        /// Gets or sets the list of run times.
        /// </summary>
        public List<int> Runtimes
        {
            get { return m_runtimes; }
            set { m_runtimes = value; }
        }

        /// <summary>
        /// Gets or sets the season adjustment.
        /// </summary>
        public int SeasonAdjust
        {
            get { return m_seasonAdjust; }
            set
            {
                if (m_seasonAdjust != value)
                {
                    m_seasonAdjust = value;
                }
            }
        }

        /// <summary>
        /// Gets or sets the advisor suggested run time for the zone.
        /// </summary>
        public int SuggestedRunTime
        {
            get { return m_suggestedRuntime; }
            set
            {
                if (m_suggestedRuntime != value)
                {
                    m_suggestedRuntime = value;
                }
            }
        }

        /// <summary>
        /// Gets or sets the advisor suggested interval for the zone.
        /// </summary>
        public int SuggestedInterval
        {
            get { return m_suggestedInterval; }
            set
            {
                if (m_suggestedInterval != value)
                {
                    m_suggestedInterval = value;
                }
            }
        }

        /// <summary>
        /// Gets or sets the advisor suggested number of cycles for the zone.
        /// </summary>
        public int SuggestedNumberOfCycles
        {
            get { return m_suggestedNumberOfCycles; }
            set
            {
                if (m_suggestedNumberOfCycles != value)
                {
                    m_suggestedNumberOfCycles = value;
                    // These two suggested values mark the site modified on change, while the other
                    // suggested values do not.
                    Globals.MainWindow.IsSiteModified = true;
                }
            }
        }


        /// <summary>
        /// Gets or sets the advisor suggested soak time for the zone.
        /// </summary>
        public int SuggestedSoakTime
        {
            get { return _suggestedSoakTime; }
            set
            {
                if (_suggestedSoakTime != value)
                {
                    _suggestedSoakTime = value;
                    Globals.MainWindow.IsSiteModified = true;
                }
            }
        }

        /// <summary>
        /// Gets or sets the containing grid for the zones settings.
        /// </summary>
        public Grid ContainingGrid
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the ZoneGrid index.
        /// </summary>
        public int GridIndex
        {
            get;
            set;
        }


        public override void SaveToXml(XmlWriter writer)
        {
            writer.WriteStartElement(StorageString);

            // Runtimes must come first. LoadFromXml reads them right after the Zone element,
            // before the flat properties.
            writer.WriteStartElement("Runtimes");
            foreach (int runtime in m_runtimes)
            {
                writer.WriteStartElement("Runtime");
                writer.WriteValue(runtime);
                writer.WriteEndElement();
            }

            writer.WriteEndElement();

            base.SaveToXml(writer);
            writer.WriteEndElement();
        }

        protected override Dictionary<string, PropertyInfo> Properties
        {
            get { return properties; }
        }

        /// <summary>
        /// The hash depends only on Name, so renaming a zone stored in a hash set or as a
        /// dictionary key breaks lookup. A null name throws.
        /// </summary>
        public override int GetHashCode()
        {
            return this.Name.GetHashCode();
        }

        public override string ToString()
        {
            return this.Name;
        }

        public override void LoadFromXml(XmlReader reader, HashSet<string> storageStrings)
        {
            if (String.Equals(reader.LocalName, "Zone", StringComparison.Ordinal))
            {
                reader.Read(); // consume Zone element
                // Runtimes from the file replace any existing ones. With no Runtimes element, the
                // list stays empty.
                m_runtimes.Clear();

                if (String.Equals(reader.LocalName, "Runtimes", StringComparison.Ordinal))
                {
                    reader.Read(); // consume Runtimes element

                    // Each Runtime is read as start, text, end and then a move forward. An empty
                    // Runtime element or non-integer text makes Int32.Parse throw.
                    while (String.Equals(reader.LocalName, "Runtime", StringComparison.Ordinal))
                    {
                        reader.Read(); // consume Runtime element
                        m_runtimes.Add(Int32.Parse(reader.Value)); // consume text element
                        reader.Read(); // consume end element
                        reader.Read(); // consume Runtime element
                    }
                }

                base.LoadFromXml(reader, storageStrings);
            }

            // Handles a reader left on the Runtimes end tag, so the outer zone loop sees the next
            // element.
            if (String.Equals(reader.LocalName, "Runtimes", StringComparison.Ordinal))
                reader.Read(); // consume Runtimes element
        }
    }
}
