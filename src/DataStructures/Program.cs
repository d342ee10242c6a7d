/*
 * Models one watering program: which zones it runs, a fixed set of start times each with an
 * enabled flag, and its day schedule, and stores itself as XML through the XmlStorable base.
 * Simple writable properties reach the base through the Properties map. The start-time and
 * subscribed-zone lists are written and read by hand, before the base part. SaveToXml and
 * LoadFromXml must stay in step, because the load side moves the reader a fixed number of times
 * per element, so any change to the written layout needs the same change on both sides.
 */
namespace Welnedor.DataStructures
{
	#region Using Directives

	using System;
	using System.Collections.Generic;
	using System.Linq;
	using System.Reflection;
	using System.Xml;

	#endregion

	#region Program Class Declaration
	public class Program : XmlStorable
	{
		#region Private Instance Fields

		private int index;
		private List<int> zoneSubscriptionList;
		/// <summary>
		/// startTimes and isStartTimeEnabled are parallel lists: entry i of each describes the same
		/// start time.
		/// </summary>
		private List<DateTime> startTimes;
		private List<bool> isStartTimeEnabled;
		private ScheduleTypes m_ScheduleType;
		private ScheduledDays m_ScheduleDays;
		private int m_intervalDays;
		private int m_seasonalAdjust;
		private bool m_useAdvisor;

		/// <summary>
		/// A name-to-property map built per instance in the constructor and returned through
		/// Properties.
		/// </summary>
		private Dictionary<string, PropertyInfo> properties;
		#endregion

		#region Public Static Fields

		public static readonly string StorageString = "Program";
		public static readonly string StorageStringPlural = "Programs";

		#endregion

		#region Public Instance Properties

		public int Index
		{
			get
			{
				return index;
			}
			set
			{
				index = value;
			}
		}

		public bool UseAdvisor
		{
			get
			{
				return m_useAdvisor;
			}
			set
			{
				m_useAdvisor = value;
			}
		}

		public List<DateTime> StartTimes
		{
			get
			{
				return startTimes;
			}
			set
			{
				startTimes = value;
			}
		}

		/// <summary>
		/// Has no setter, so this list is left out of the Properties map and reaches XML only as
		/// the StartTime attributes written by SaveToXml.
		/// </summary>
		public List<bool> IsStartTimeEnabled
		{
			get
			{
				return isStartTimeEnabled;
			}
		}

		/// <summary>
		/// SubscribeZone keeps this list sorted and free of duplicates.
		/// </summary>
		public List<int> SubscribedZoneList
		{
			get
			{
				return zoneSubscriptionList;
			}
		}

		public ScheduledDays ScheduleDays
		{
			get
			{
				return m_ScheduleDays;
			}
			set
			{
				m_ScheduleDays = value;
			}
		}

		public ScheduleTypes ScheduleType
		{
			get
			{
				return m_ScheduleType;
			}
			set
			{
				m_ScheduleType = value;
			}
		}

		public int IntervalDays
		{
			get
			{
				return m_intervalDays;
			}
			set
			{
				m_intervalDays = value;
			}
		}

		public int SeasonalAdjust
		{
			get
			{
				return m_seasonalAdjust;
			}
			set
			{
				m_seasonalAdjust = value;
			}
		}

		#endregion

		#region Constructors

		public Program(int index)
		{
			this.index = index;
			m_useAdvisor = false;
			zoneSubscriptionList = new List<int>();
			startTimes = new List<DateTime>();
			isStartTimeEnabled = new List<bool>();
			m_intervalDays = 1;
			m_ScheduleDays = ScheduledDays.Sunday | ScheduledDays.Monday | ScheduledDays.Tuesday | ScheduledDays.Wednesday | ScheduledDays.Thursday | ScheduledDays.Friday | ScheduledDays.Saturday;
			m_ScheduleType = ScheduleTypes.IntervalDays;
			m_seasonalAdjust = 100;

			// Fills Globals.MaximumStartTime slots, each at noon today and disabled, so both
			// parallel lists start with the same length.
			for(int i = 0; i < Globals.MaximumStartTime; i++)
			{
				startTimes.Add(new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, 12, 0, 0));//always start in day time
				isStartTimeEnabled.Add(false);
			}

			// GetProperties also returns any public properties inherited from XmlStorable. Only
			// those with a setter are mapped, which leaves out IsStartTimeEnabled and
			// SubscribedZoneList.
			properties = new Dictionary<string, PropertyInfo>(StringComparer.Ordinal);
			var allProperties = typeof(Program).GetProperties();
			for(int i = 0; i < allProperties.Length; i++)
			{
				if(allProperties[i].CanWrite)
				{
					properties.Add(allProperties[i].Name, allProperties[i]);
				}
			}

			// StartTimes has a setter but is written as StartTime elements by SaveToXml, so it is
			// taken out of the map handed to the base.
			properties.Remove("StartTimes");
		}

		/// <summary>
		/// Copies a program into slot pIndex. Every zone in the current site must already have a
		/// Runtimes entry for both indices. Seasonal adjust and the advisor flag are not copied;
		/// they keep a new program's defaults.
		/// </summary>
		public Program(Program prog, int pIndex)
			: this(pIndex)
		{
			index = pIndex;

			foreach(Zone zoneInAList in Globals.CurrentSite.ZoneList)
			{
				// For each zone in the current site, the source's runtime entry is assigned to the
				// new index; this changes the zones, not this object.
				zoneInAList.Runtimes[pIndex] = zoneInAList.Runtimes[prog.Index];
			}

			// The new lists copy their elements, and the elements are value types, so later edits
			// to either program's lists do not reach the other.
			zoneSubscriptionList = new List<int>(prog.SubscribedZoneList);
			startTimes = new List<DateTime>(prog.StartTimes);
			isStartTimeEnabled = new List<bool>(prog.IsStartTimeEnabled);
			m_intervalDays = prog.IntervalDays;
			m_ScheduleDays = prog.ScheduleDays;
			m_ScheduleType = prog.ScheduleType;
		}

		#endregion

		#region Public Instance Methods
		/// <summary>
		/// Adding keeps the list sorted: subscribing 2 to [1, 3] gives [1, 2, 3]. A zone that is
		/// already present is left alone.
		/// </summary>
		public void SubscribeZone(int zoneIndex)
		{
			if(!zoneSubscriptionList.Contains(zoneIndex))
			{
				zoneSubscriptionList.Add(zoneIndex);
				zoneSubscriptionList.Sort();
			}
		}

		public void UnsubscribeZone(int zoneIndex)
		{
			if(zoneSubscriptionList.Contains(zoneIndex))
			{
				zoneSubscriptionList.Remove(zoneIndex);
			}
		}

		public bool IsZoneSubscribed(int zoneIndex)
		{
			return zoneSubscriptionList.Contains(zoneIndex);
		}

		public void AddScheduleDay(ScheduledDays day)
		{
			m_ScheduleDays |= day;
		}

		public void RemoveScheduleDay(ScheduledDays day)
		{
			// Clears only the given flags: removing Sunday from all seven days leaves Monday
			// through Saturday, and removing a day that is not set changes nothing.
			m_ScheduleDays = m_ScheduleDays & (~day);
		}

		public override void SaveToXml(XmlWriter writer)
		{
			writer.WriteStartElement(Program.StorageString);

			writer.WriteStartElement("StartTimes");
			// IsStartTimeEnabled is indexed by the StartTimes count, so the two lists must be the
			// same length.
			for(int i = 0; i < StartTimes.Count(); i++)
			{
				writer.WriteStartElement("StartTime");
				writer.WriteAttributeString("IsEnabled", IsStartTimeEnabled[i].ToString());
				writer.WriteValue(StartTimes[i]);
				writer.WriteEndElement();
			}
			writer.WriteEndElement();

			writer.WriteStartElement("SubscribedZones");
			// An empty list is written as the text None rather than as no children; LoadFromXml
			// detects that text node and steps over it.
			if(SubscribedZoneList.Count == 0)
			{
				writer.WriteValue("None");
			}

			foreach(var i in SubscribedZoneList)
			{
				writer.WriteStartElement("ZoneNum");
				writer.WriteValue(i);
				writer.WriteEndElement();
			}
			writer.WriteEndElement();

			// Base properties are written after the two hand-written blocks and inside the Program
			// element, in the order LoadFromXml reads them.
			base.SaveToXml(writer);
			writer.WriteEndElement();
		}

		protected override Dictionary<string, PropertyInfo> Properties
		{
			get
			{
				return properties;
			}
		}

		public override string ToString()
		{
			return index.ToString();
		}

		public override void LoadFromXml(XmlReader reader, HashSet<string> storageStrings)
		{
			// Expects the reader on the Program start tag; this read moves it to the first child,
			// StartTimes.
			reader.Read(); // PROGRAM

			if(string.Equals(reader.LocalName, "StartTimes", StringComparison.Ordinal))
			{
				reader.Read();
				startTimes.Clear();
				isStartTimeEnabled.Clear();
				// For each StartTime, the loop reads the IsEnabled attribute, steps to the text
				// and parses it, then steps over the end tag onto the next sibling. This fixed
				// stepping assumes one text node per element and no whitespace nodes between
				// elements.
				while(string.Equals(reader.LocalName, "StartTime", StringComparison.Ordinal))
				{
					isStartTimeEnabled.Add(bool.Parse(reader.GetAttribute(0)));

					reader.ReadAttributeValue();
					reader.Read();
					startTimes.Add(DateTime.Parse(reader.Value));
					reader.Read();
					reader.Read();
				}
				// Steps past the StartTimes end tag onto SubscribedZones.
				reader.Read();
			}

			if(string.Equals(reader.LocalName, "SubscribedZones", StringComparison.Ordinal))
			{
				reader.Read();
				zoneSubscriptionList.Clear();
				// Only the None text has a value here; an element start such as ZoneNum has none,
				// so a list with zones skips this step.
				if(reader.HasValue)
				{
					 reader.Read();
				}
				
				while(string.Equals(reader.LocalName, "ZoneNum", StringComparison.Ordinal))
				{
					reader.Read();
					zoneSubscriptionList.Add(int.Parse(reader.Value));
					reader.Read();
					reader.Read();
				}
			}

			// When SubscribedZones was present, the reader arrives here on its end tag, in both
			// the None case and the zone-list case.
			base.LoadFromXml(reader, storageStrings);
		}

		#endregion
	}
	#endregion Program Class  Declaration
}
