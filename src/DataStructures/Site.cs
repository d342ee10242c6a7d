/*
 * Site holds one irrigation site's settings and saves them to an XML file and loads them back.
 * These settings are its zones, programs, restriction, weather readings, ET coefficients and
 * location. The constructor builds defaults and a reflection map of the writable properties. The
 * inherited XmlStorable code uses that map to write and read the scalar values by property name.
 * SaveSite and LoadSite complete the file path the same way, refuse the preferences file, and
 * clear the main window's modified flag only on success. LoadSite walks the reader and hands each
 * Site, Zones, Programs or Restriction element to that type's LoadFromXml, which stops on the next
 * such name. Several members act on Globals.CurrentSite rather than on this instance.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Reflection;
using System.Xml;
using System.Windows;
using Welnedor.Messaging;

namespace Welnedor.DataStructures
{
    /// <summary>
    /// Scalar settings are stored as one child element per property in the map, named after the
    /// property. Zones, programs and the restriction are nested elements that SaveToXml and
    /// LoadSite handle by hand.
    /// </summary>
    public class Site : XmlStorable
    {
        private string name;
        private string m_FileName;
        private List<Zone> zoneList;
        private List<Program> programList;
        private Restriction restriction;

        private double humidity;
        private double wind;
        private int _temperature = 9999;
        private int m_advisorStartTime = 360;

        private double m_altitude;
        private double m_latitude;
        private double m_longitude;
        private string _locationName = string.Empty;
        private List<ScheduledEvent> m_scheduledEvents;
        private string USBPOD;
        private bool m_MVPump;

        private bool m_advisor;

        private DateTime m_lastUpdate;
        private double m_dailyET;
        private double m_maxET;
        private double m_intercept;
        private double m_slope;
        private double m_evapamp1;
        private double m_evapang1;
        private double m_evapamp2;
        private double m_evapang2;
        private double m_evapamp3;
        private double m_evapang3;
        private double m_metamp1;
        private double m_metang1;
        private double m_metamp2;
        private double m_metang2;
        private double m_metamp3;
        private double m_metang3;
        private double m_metmean;

        public static readonly string StorageString = "Site";
        /// <summary>
        /// This map uses ordinal, case-sensitive names. Both saving (element names) and loading
        /// (SetProperty lookups) go through it, so a property missing from it is neither written
        /// nor read.
        /// </summary>
        Dictionary<string, PropertyInfo> m_properties;

        public bool MVPump
        {
            get { return m_MVPump; }
            set { m_MVPump = value; }
        }
        /// <summary>
        /// Gets or sets the name of the site.
        /// </summary>
        public string Name
        {
            get { return name; }
            set
            {
                name = value;
                // Name is in the property map, so loading a file also runs this setter and
                // retitles the main window. The constructor writes the field directly, so building
                // a Site leaves the title alone.
                Globals.MainWindow.Title = "XTRA Smart Scheduling Advisor - " + value;
            }
        }

        /// <summary>
        /// Gets or sets the path to the site file on disk; may be null or empty if never saved.
        /// </summary>
        public string FileName
        {
            get { return m_FileName; }
            set { m_FileName = value; }
        }

        /// <summary>
        /// Gets the list of zones.
        /// </summary>
        public List<Zone> ZoneList
        {
            get { return zoneList; }
        }
        /// <summary>
        /// Gets the list of programs.
        /// </summary>
        public List<Program> ProgramList
        {
            get { return programList; }
        }
        /// <summary>
        /// Gets or sets the site restriction for the site.
        /// </summary>
        public Restriction Restrictions
        {
            get { return restriction; }
            set { restriction = value; }
        }
        /// <summary>
        /// Gets or sets the humidity value for the current site.
        /// </summary>
        public double Humidity
        {
            get { return humidity; }
            set { humidity = value; }
        }

        /// <summary>
        /// Gets or sets the wind value for the current site.
        /// </summary>
        public double Wind
        {
            get { return wind; }
            set { wind = value; }
        }

        /// <summary>
        /// Gets or sets the temperature value for the current site.
        /// </summary>
        public int Temperature
        {
            get { return _temperature; }
            set { _temperature = value; }
        }

        public int AdvisorStartTime
        {
            get { return m_advisorStartTime; }
            set { m_advisorStartTime = value; }
        }

        public double MaxET
        {
            get { return m_maxET; }
            set { m_maxET = value; }
        }

        public double DailyET
        {
            get { return m_dailyET; }
            set { m_dailyET = value; }
        }

        public double Intercept
        {
            get { return m_intercept; }
            set { m_intercept = value; }
        }
        public double Slope
        {
            get { return m_slope; }
            set { m_slope = value; }
        }
        public double EvapAmp1
        {
            get { return m_evapamp1; }
            set { m_evapamp1 = value; }
        }
        public double EvapAng1
        {
            get { return m_evapang1; }
            set { m_evapang1 = value; }
        }

        public double EvapAmp2
        {
            get { return m_evapamp2; }
            set { m_evapamp2 = value; }
        }
        public double EvapAng2
        {
            get { return m_evapang2; }
            set { m_evapang2 = value; }
        }

        public double EvapAmp3
        {
            get { return m_evapamp3; }
            set { m_evapamp3 = value; }
        }
        public double EvapAng3
        {
            get { return m_evapang3; }
            set { m_evapang3 = value; }
        }

        public double MetAmp1
        {
            get { return m_metamp1; }
            set { m_metamp1 = value; }
        }
        public double MetAng1
        {
            get { return m_metang1; }
            set { m_metang1 = value; }
        }

        public double MetAmp2
        {
            get { return m_metamp2; }
            set { m_metamp2 = value; }
        }
        public double MetAng2
        {
            get { return m_metang2; }
            set { m_metang2 = value; }
        }

        public double MetAmp3
        {
            get { return m_metamp3; }
            set { m_metamp3 = value; }
        }
        public double MetAng3
        {
            get { return m_metang3; }
            set { m_metang3 = value; }
        }
        public double MetMean
        {
            get { return m_metmean; }
            set { m_metmean = value; }
        }
        /// <summary>
        /// Gets or sets the name of the location for the site.
        /// </summary>
        public string LocationName
        {
            get { return _locationName; }
            set { _locationName = value; }
        }
        /// <summary>
        /// Gets or sets the latitude of the location for the site.
        /// </summary>
        public double Latitude
        {
            get { return m_latitude; }
            set { m_latitude = value; }
        }
        /// <summary>
        /// Gets or sets the longitude of the location for the site.
        /// </summary>
        public double Longitude
        {
            get { return m_longitude; }
            set { m_longitude = value; }
        }
        /// <summary>
        /// Gets or sets the altitude of the location for the site.
        /// </summary>
        public double Altitude
        {
            get { return m_altitude; }
            set { m_altitude = value; }
        }

        /// <summary>
        /// Gets or sets the coordinated scheduled events that the controller should run.
        /// </summary>
        public List<ScheduledEvent> ScheduledEvents
        {
            get { return m_scheduledEvents; }
            set { m_scheduledEvents = value; }
        }

        public string UsbPod
        {
            get { return USBPOD; }
            set { USBPOD = value; }
        }

        public bool Advisor
        {
            get { return m_advisor; }
            set { m_advisor = value; }
        }
        public DateTime LastUpdate
        {
            get { return m_lastUpdate; }
            set { m_lastUpdate = value; }
        }
        /// <summary>
        /// Construct a default site.
        /// </summary>
        public Site()
            : base()
        {
            // The field is set here rather than the Name property, so creating a Site never
            // touches Globals.MainWindow.
            name = "New Site";
            m_MVPump = true;
            m_advisor = true;
            zoneList = new List<Zone>();

            wind = -1;
            humidity = -1;

            // The default restriction starts with its schedule off, no days selected and no pump
            // delay or interval.
            restriction = new DataStructures.Restriction();
            restriction.HasPump = true;
            restriction.ScheduleType = ScheduleTypes.Off;
            restriction.ScheduleDays = ScheduledDays.None;
            restriction.PumpDelay = 0;
            restriction.IntervalDays = 0;

            programList = new List<Program>();
            // One Program is made for each index from 0 to MaximumProgram - 1. When MaximumProgram
            // is 0 or less the list stays empty, so the check below guards the [0] access.
            for (int i = 0; i < Globals.MaximumProgram; ++i)
                programList.Add(new Program(i));
            if (programList.Count > 0)
            {
                // Only the first program starts with a usable schedule: its first start time is
                // enabled and it uses the advisor.
                programList[0].IsStartTimeEnabled[0] = true;
                programList[0].UseAdvisor = true;
            }

            // GetProperties returns public properties only, and read-only ones such as ZoneList
            // and ProgramList are skipped. Those lists therefore never pass through the generic
            // reflection path.
            m_properties = new Dictionary<string, PropertyInfo>(StringComparer.Ordinal);
            PropertyInfo[] properties = typeof(Site).GetProperties();
            for (int i = 0; i < properties.Length; ++i)
                if (properties[i].CanWrite)
                    m_properties.Add(properties[i].Name, properties[i]);
            m_properties.Remove("SeasonalAdjust");  // avoid overwriting restriction's season adjust
            m_properties.Remove("Restrictions");    // avoid overwriting restriction
            m_properties.Remove("ScheduledEvents"); // only used when setting is loaded from controller
        }

        ~Site()
        {
            zoneList.Clear();
            programList.Clear();
        }

        /// <summary>
        /// Add a zone to the zone list.
        /// </summary>
        /// <param name="inputName">Name of the zone.</param>
        /// <param name="index">Index of the zone.</param>
        public void AddZone(string inputName, int index)
        {
            // The zone's index is subscribed in program 0 of the current site. If that site has no
            // programs, the call does nothing and no zone is added.
            if (Globals.CurrentSite.ProgramList.Count > 0)
            {
                Zone addZone = new DataStructures.Zone(inputName);
                addZone.Index = index;
                Globals.CurrentSite.ProgramList[0].SubscribeZone(index);
                // addZone is being inserted into the zone list at the end of the grid.
                zoneList.Add(addZone);
            }
        }


        /// <summary>
        /// The overloads chain together: with no argument the current site's FileName is used, and
        /// with one argument true is passed on.
        /// </summary>
        public bool SaveSite()
        {
            return SaveSite(Globals.CurrentSite.FileName);
        }

        public bool SaveSite(string fileName)
        {
            return SaveSite(fileName, true);
        }

        /// <summary>
        /// Saves the current site to a file.
        /// </summary>
        public bool SaveSite(string fileName, bool promptIfCriticalChanges)
        {
            // A null or empty name means the site has never been saved, so the user picks a file.
            // Cancelling returns false and changes nothing.
            if (String.IsNullOrEmpty(fileName))
            {
                var saveFileDialog = new Microsoft.Win32.SaveFileDialog();
                saveFileDialog.Filter = "Xml document (*.xml)|*.xml";
                bool? result = saveFileDialog.ShowDialog();

                if (result.HasValue && result.Value)
                {
                    // The last four characters are cut from the chosen file name to give the site
                    // its name. For example, "Backyard.xml" becomes "Backyard", and assigning it
                    // to Name also retitles the window.
                    string savedFileName = saveFileDialog.SafeFileName.Substring(0, saveFileDialog.SafeFileName.Length - 4);
                    Globals.CurrentSite.Name = savedFileName;
                    fileName = saveFileDialog.FileName;
                    Globals.CurrentSite.FileName = saveFileDialog.FileName;
                }
                else
                {
                    return false;
                }
            }


            try
            {
                // A name with no backslash is taken as relative to the application directory. For
                // example, "Home" becomes ApplicationDirectory followed by "Home.xml" once the
                // extension step below runs.
                if (!fileName.Contains("\\"))
                    fileName = fileName.Insert(0, Globals.ApplicationDirectory);

                if (!fileName.EndsWith(".xml", StringComparison.OrdinalIgnoreCase))
                    fileName += ".xml";
                // Checked after the path is completed, so a bare name that resolves to the
                // preferences file is also refused. File paths ignore case, so the comparison
                // does too.
                if (String.Equals(fileName, Preferences.PreferencesPath, StringComparison.OrdinalIgnoreCase))
                {
                    ValnetraMessage.ShowError("The current site cannot be saved to the settings file.");
                    return false;
                }

                // The using block disposes the writer, which flushes the document to disk before
                // the modified flag is cleared. Any exception from building the path, creating the
                // file or writing the XML lands in the catch below.
                using (XmlWriter writer = XmlWriter.Create(fileName))
                {
                    writer.WriteStartDocument();
                    SaveToXml(writer);
                    writer.WriteEndDocument();
                }
            }
            catch (Exception ex)
            {
                // On failure the error is shown and false is returned, so IsSiteModified keeps its
                // old value and the unsaved state stays visible.
                ValnetraMessage.ShowError("Failed saving site." + Environment.NewLine + Environment.NewLine + ex.Message);
                return false;
            }

            // The flag is cleared only after the file has been written completely.
            Globals.MainWindow.IsSiteModified = false;
            return true;
        }

        /// <summary>
        /// Loads the program setting from a file.
        /// </summary>
        /// <param name="fileName">File to load current site settings from.</param>
        public bool LoadSite(string fileName)
        {
            // These names are compared without regard to case and serve two purposes. Here they
            // pick out the elements to dispatch on. Passed to each LoadFromXml, they are the stop
            // set: those readers return as soon as they reach any of these names and leave that
            // node for this loop.
            HashSet<string> storageStrings = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            storageStrings.Add(StorageString);
            storageStrings.Add(Program.StorageString);
            storageStrings.Add(Program.StorageStringPlural);
            storageStrings.Add(Zone.StorageString);
            storageStrings.Add(Zone.StorageStringPlural);
            storageStrings.Add(Restriction.StorageString);

            // The path is completed exactly as in SaveSite, so a bare name loads the same file it
            // would have been saved to.
            if (!fileName.Contains("\\"))
                fileName = fileName.Insert(0, Globals.ApplicationDirectory);

            if (!fileName.EndsWith(".xml", StringComparison.OrdinalIgnoreCase))
                fileName += ".xml";
            if (String.Equals(fileName, Preferences.PreferencesPath, StringComparison.OrdinalIgnoreCase))
            {
                ValnetraMessage.ShowError("The settings file cannot be loaded as a site.");
                return false;
            }

            // A missing file is reported and false is returned before anything is cleared.
            if (!File.Exists(fileName))
            {
                ValnetraMessage.ShowError("The file \"" + fileName + "\" does not exist.");
                return false;
            }

            XmlReaderSettings xmlSettings = new XmlReaderSettings();
            // Whitespace is dropped because Zone.LoadFromXml steps through its Runtime elements
            // with a fixed number of Read calls. Whitespace nodes between elements would shift
            // those steps.
            xmlSettings.IgnoreWhitespace = true;

            using (XmlReader reader = XmlReader.Create(fileName, xmlSettings))
            {
                // The lists are cleared only once the file is open, so a rejected, missing or
                // unreadable file leaves this site's zones and programs as they were.
                ProgramList.Clear();
                ZoneList.Clear();

                // Nodes whose names are not storage names are skipped one Read at a time. A
                // matched branch never calls Read itself after its nested load, because that load
                // has already left the reader on the next storage name.
                while (!reader.EOF)
                {
                    if (!storageStrings.Contains(reader.LocalName))
                    {
                        reader.Read();
                        continue;
                    }

                    if (String.Equals(reader.LocalName, StorageString, StringComparison.Ordinal))
                    {
                        // The inherited LoadFromXml sets scalar properties from the Site's child
                        // elements until it meets a storage name such as Zones, Programs or
                        // Restriction.
                        LoadFromXml(reader, storageStrings);
                        continue;
                    }

                    if (String.Equals(reader.LocalName, Zone.StorageStringPlural, StringComparison.Ordinal))
                    {
                        reader.Read(); // consume Zones element
                        // Each pass reads one Zone. The nested load stops on the closing Zone tag
                        // because Zone is in the stop set, and the Read below moves past it to the
                        // next Zone or to the closing Zones tag.
                        while (String.Equals(reader.LocalName, Zone.StorageString, StringComparison.Ordinal))
                        {
                            Zone zone = new Zone();
                            zone.LoadFromXml(reader, storageStrings);
                            ZoneList.Add(zone);

                            if (String.Equals(reader.LocalName, Zone.StorageString, StringComparison.Ordinal))
                                reader.Read(); // consume Zone element
                        }

                        if (String.Equals(reader.LocalName, Zone.StorageStringPlural, StringComparison.Ordinal))
                            reader.Read(); // consume Zones element

                        continue;
                    }

                    if (String.Equals(reader.LocalName, Program.StorageStringPlural, StringComparison.Ordinal))
                    {
                        reader.Read(); // consume Programs element
                        // Programs get their index from their position in the file, so the first
                        // Program element becomes program 0, the second program 1, and so on.
                        int prog_index = 0;
                        while (String.Equals(reader.LocalName, Program.StorageString, StringComparison.Ordinal))
                        {
                            Program program = new Program(prog_index);
                            program.LoadFromXml(reader, storageStrings);
                            // The lists were cleared above, so a file with fewer Program elements
                            // than MaximumProgram gives a shorter list than the constructor's
                            // defaults.
                            ProgramList.Add(program);
                            prog_index++;

                            if (String.Equals(reader.LocalName, Program.StorageString, StringComparison.Ordinal))
                                reader.Read(); // consume Program element
                        }

                        if (String.Equals(reader.LocalName, Program.StorageStringPlural, StringComparison.Ordinal))
                            reader.Read(); // consume Programs element

                        continue;
                    }

                    if (String.Equals(reader.LocalName, Restriction.StorageString, StringComparison.Ordinal))
                    {
                        // The local variable hides the field, hence the this. prefix. If the file
                        // has several Restriction elements in a row, each replaces the previous
                        // one and the last one wins.
                        while (String.Equals(reader.LocalName, Restriction.StorageString, StringComparison.Ordinal))
                        {
                            Restriction restriction = new Restriction();
                            restriction.LoadFromXml(reader, storageStrings);
                            this.restriction = restriction;

                            if (String.Equals(reader.LocalName, Restriction.StorageString, StringComparison.Ordinal))
                                reader.Read();
                        }

                        continue;
                    }
                }
            }

            // The completed path, with directory and extension, is stored on the current site, so
            // later parameterless saves write back to the same file.
            Globals.CurrentSite.FileName = fileName;
            Globals.MainWindow.IsSiteModified = false;

            return true;
        }
        /// <summary>
        /// Save the site's setting to a file.
        /// </summary>
        /// <param name="writer">XML stream to write.</param>
        public override void SaveToXml(XmlWriter writer)
        {
            // The Site element holds the scalar properties first, then the zones and programs,
            // then the restriction. LoadSite dispatches on the wrapper names, so each part is
            // found by name wherever it appears.
            writer.WriteStartElement(StorageString);
            base.SaveToXml(writer);

            // Empty lists produce no wrapper element. Loading such a file leaves that list empty,
            // because LoadSite clears both lists before reading.
            if (ZoneList.Count > 0)
            {
                writer.WriteStartElement(Zone.StorageStringPlural);
                foreach (Zone zone in ZoneList)
                    zone.SaveToXml(writer);
                writer.WriteEndElement();
            }

            if (ProgramList.Count > 0)
            {
                writer.WriteStartElement(Program.StorageStringPlural);
                foreach (Program program in ProgramList)
                    program.SaveToXml(writer);
                writer.WriteEndElement();

            }
            // The restriction is written last, inside the Site element, and is always present. The
            // constructor creates it and LoadSite only ever replaces it with a newly loaded
            // instance.
            restriction.SaveToXml(writer);
            writer.WriteEndElement();
        }

        /// <summary>
        /// This gives XmlStorable the map filtered in the constructor, so Restrictions and
        /// ScheduledEvents are neither written as scalar elements nor overwritten from them.
        /// </summary>
        protected override Dictionary<string, PropertyInfo> Properties
        {
            get { return m_properties; }
        }
    }
}
