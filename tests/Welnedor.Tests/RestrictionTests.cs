using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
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
        using (var writer = XmlWriter.Create(xml))
            saved.SaveToXml(writer);

        // Read as Site.LoadSite does: from the Restrictions element, stopping at a storage name.
        var loaded = new Restriction();
        using (var reader = XmlReader.Create(new StringReader(xml.ToString()), new XmlReaderSettings { IgnoreWhitespace = true }))
        {
            reader.MoveToContent();
            loaded.LoadFromXml(reader, new HashSet<string>(StringComparer.OrdinalIgnoreCase) { Restriction.StorageString });
            Assert.Equal(Restriction.StorageString, reader.LocalName);
        }

        Assert.Equal(saved.ScheduleType, loaded.ScheduleType);
        Assert.Equal(saved.ScheduleDays, loaded.ScheduleDays);
        Assert.Equal(saved.HasPump, loaded.HasPump);
        Assert.Equal(saved.PumpDelay, loaded.PumpDelay);
    }
}
