/*
 * Tests Restriction's schedule-day flag editing and its XML round trip, and tests text, number and
 * date handling through a small XmlStorable named Reading. Each load reads from a StringReader
 * with whitespace ignored, moves to the root element, and gives LoadFromXml a set of element names
 * to stop at. Saving writes into a StringBuilder, so no file is involved.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Xml;
using Welnedor;
using Welnedor.DataStructures;
using Xunit;

public class RestrictionTests
{
    [Fact]
    public void AddingAndRemovingADayKeepsTheOtherDays()
    {
        var r = new Restriction { ScheduleDays = ScheduledDays.Monday | ScheduledDays.Wednesday };

        r.AddScheduleDay(ScheduledDays.Friday);
        r.AddScheduleDay(ScheduledDays.Monday);      // already set
        r.RemoveScheduleDay(ScheduledDays.Wednesday);
        r.RemoveScheduleDay(ScheduledDays.Tuesday);  // not set

        // Monday|Wednesday, plus Friday, with Monday unchanged, Wednesday cleared and Tuesday
        // ignored, leaves Monday|Friday. A toggling add or remove would clear Monday or set
        // Tuesday and fail here.
        Assert.Equal(ScheduledDays.Monday | ScheduledDays.Friday, r.ScheduleDays);
    }

    [Fact]
    public void SaveThenLoadGivesTheRestrictionBack()
    {
        var saved = new Restriction
        {
            ScheduleType = ScheduleTypes.OddDays,
            ScheduleDays = ScheduledDays.Monday | ScheduledDays.Wednesday | ScheduledDays.Saturday,
            HasPump = true,
            PumpDelay = 7,
        };
        var xml = new StringBuilder();
        // No wrapper element is written here, unlike the Reading test below, which writes its own
        // Reading element around SaveToXml.
        using (var writer = XmlWriter.Create(xml))
            saved.SaveToXml(writer);

        // Read as Site.LoadSite does: from the Restrictions element, stopping at a storage name.
        var loaded = new Restriction();
        using (var reader = XmlReader.Create(new StringReader(xml.ToString()), new XmlReaderSettings { IgnoreWhitespace = true }))
        {
            reader.MoveToContent();
            // The stop set ignores case. After loading, the reader must rest on the element named
            // StorageString, not past it.
            loaded.LoadFromXml(reader, new HashSet<string>(StringComparer.OrdinalIgnoreCase) { Restriction.StorageString });
            Assert.Equal(Restriction.StorageString, reader.LocalName);
        }

        Assert.Equal(saved.ScheduleType, loaded.ScheduleType);
        Assert.Equal(saved.ScheduleDays, loaded.ScheduleDays);
        Assert.Equal(saved.HasPump, loaded.HasPump);
        Assert.Equal(saved.PumpDelay, loaded.PumpDelay);
    }

    // Restriction stores no text, number or date, so those go through a small storable of the same kind.
    class Reading : XmlStorable
    {
        public string Name { get; set; }
        public double Value { get; set; }
        public DateTime Taken { get; set; }

        /// <summary>
        /// The keys match the Name, Value and Taken element names in the XML. Each maps to the
        /// property of the same name, found by reflection.
        /// </summary>
        protected override Dictionary<string, PropertyInfo> Properties { get; } = new Dictionary<string, PropertyInfo>
        {
            { "Name", typeof(Reading).GetProperty("Name") },
            { "Value", typeof(Reading).GetProperty("Value") },
            { "Taken", typeof(Reading).GetProperty("Taken") },
        };
    }

    static Reading Load(string xml)
    {
        var loaded = new Reading();
        using (var reader = XmlReader.Create(new StringReader(xml), new XmlReaderSettings { IgnoreWhitespace = true }))
        {
            reader.MoveToContent();
            // Here the stop set uses the default comparer, so the Reading name is matched
            // case-sensitively.
            loaded.LoadFromXml(reader, new HashSet<string> { "Reading" });
        }
        return loaded;
    }

    [Fact]
    public void ASelfClosingElementLoadsAsEmptyText()
    {
        var loaded = Load("<Reading><Name /><Value>2.5</Value></Reading>");

        // An empty element loads as the empty string, not as null.
        Assert.Equal("", loaded.Name);
        Assert.Equal(2.5, loaded.Value);
    }

    [Fact]
    public void NumbersAndDatesSavedUnderOneCultureLoadUnderAnother()
    {
        var saved = new Reading { Name = "site", Value = 39.5, Taken = new DateTime(2024, 7, 15, 22, 30, 0) };
        CultureInfo culture = Thread.CurrentThread.CurrentCulture;
        try
        {
            var xml = new StringBuilder();
            // Under de-DE, 39.5 formats as 39,5 and dates use day.month.year. The en-US load
            // matches only if saving and loading both ignore the thread culture.
            Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
            using (var writer = XmlWriter.Create(xml))
            {
                writer.WriteStartElement("Reading");
                saved.SaveToXml(writer);
                writer.WriteEndElement();
            }

            Thread.CurrentThread.CurrentCulture = new CultureInfo("en-US");
            var loaded = Load(xml.ToString());

            Assert.Equal(saved.Value, loaded.Value);
            Assert.Equal(saved.Taken, loaded.Taken);
        }
        finally
        {
            // This runs even when an assertion throws, so later code on this thread sees the
            // original culture.
            Thread.CurrentThread.CurrentCulture = culture;
        }
    }
}
