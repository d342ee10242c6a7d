/*
 * Holds the watering restriction settings (schedule type, days, interval and pump options) and
 * stores them through the XmlStorable base inside a Restrictions element.
 */
namespace Welnedor.DataStructures
{
	#region Using Directives

	using System;
	using System.Collections.Generic;
	using System.Xml;
	using System.Reflection;

	#endregion

    #region Restriction Class Declaration
    public class Restriction : XmlStorable
	{
		#region Public Static Fields

		public static readonly string StorageString = "Restrictions";

		#endregion

		#region Public Instance Properties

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

		public bool HasPump
		{
			get
			{
				return m_hasPump;
			}
			set
			{
				m_hasPump = value;
			}
		}

		public int PumpDelay
		{
			get
			{
				return m_pumpDelay;
			}
			set
			{
				m_pumpDelay = value;
			}
		}

		#endregion

		#region Constructors

		public Restriction()
		{
			// A new restriction has no days selected and no pump; IntervalDays is not set here and
			// starts at 0.
			m_ScheduleType = ScheduleTypes.WateringDays;
			m_ScheduleDays = ScheduledDays.None;
			m_hasPump = false;
			m_pumpDelay = 0;

			// Every public property with a setter goes into the map, so adding a settable property
			// adds it to what the base receives with no other change here.
			properties = new Dictionary<string, PropertyInfo>(StringComparer.Ordinal);
			var allProperties = typeof(Restriction).GetProperties();
			for(int i = 0; i < allProperties.Length; i++)
			{
				if(allProperties[i].CanWrite)
				{
					properties.Add(allProperties[i].Name, allProperties[i]);
				}
			}
		}
		#endregion
		#region Public Instance Methods
		public void AddScheduleDay(ScheduledDays day)
		{
			m_ScheduleDays |= day;
		}

		public void RemoveScheduleDay(ScheduledDays day)
		{
			// Clears only the given flags; removing a day that is not set changes nothing.
			m_ScheduleDays = m_ScheduleDays & (~day);
		}

		public override void SaveToXml(XmlWriter writer)
		{
			writer.WriteStartElement(Restriction.StorageString);

			// The base output is wrapped in a Restrictions element, with nothing written by hand
			// around it.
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

		public override void LoadFromXml(XmlReader reader, HashSet<string> storageStrings)
		{

			// Adds nothing to the base load; all of this class's stored state goes through the
			// Properties map.
			base.LoadFromXml(reader, storageStrings);
		}

		#endregion

		#region Non-Public Instance Fields

		private ScheduleTypes m_ScheduleType;
		private ScheduledDays m_ScheduleDays;
		private int m_intervalDays;
		private bool m_hasPump;
		private int m_pumpDelay;
		private Dictionary<string, PropertyInfo> properties;

		#endregion
	}
	#endregion Restriction Class  Declaration
}
