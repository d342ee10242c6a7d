/*
 * Defines the enumerations for humidity, wind, schedules, weekdays, time of day and zone settings;
 * some members carry Description text for display.
 */
using System.ComponentModel;
using System.Windows.Controls;
using System.Windows;

namespace Welnedor
{
    public enum HumidityTypes
    {
        [Description("High: >60%")]
        High = 0,
        [Description("Medium: 30-60%")]
        Medium = 1,
        [Description("Low: <30%")]
        Low = 2,
    }

    /// <summary>
    /// Off is 2 though it is declared last; the explicit values, not the order, give each member
    /// its number.
    /// </summary>
    public enum ScheduleTypes
    {
        WateringDays = 0,
        IntervalDays = 1,
        OddDays = 3,
        EvenDays = 4,
        Off = 2,
    }

    /// <summary>
    /// One bit per day, so days combine with |; for example Monday | Wednesday is 0x02 | 0x08 =
    /// 0x0A.
    /// </summary>
    public enum ScheduledDays
    {
        None = 0x00,
        Sunday = 0x01,
        Monday = 0x02,
        Tuesday = 0x04,
        Wednesday = 0x08,
        Thursday = 0x10,
        Friday = 0x20,
        Saturday = 0x40
    }

    public enum TimeMeridiem
    {
        AM = 0x00,
        PM = 0x01,
    }

    public enum WeatherHumidity
    {
        HIGH = 0x00,
        MEDIUM = 0x01,
        LOW = 0x02,
    }

    public enum WeatherWind
    {
        HIGH = 0x00,
        MEDIUM = 0x01,
        LOW = 0x02,
        NONE = 0x03,
    }

    public enum WindTypes
    {
        [Description("High: >10 MPH")]
        High = 0,
        [Description("Medium: 5-10 MPH")]
        Medium = 1,
        [Description("Low: 1-5 MPH")]
        Low = 2,
        None = 3,
    }

    /// <summary>
    /// NotSpecified is -1, outside the 0 to 3 range of the real exposures; ZonePlants follows the
    /// same pattern.
    /// </summary>
    public enum ZoneExposure
    {
        NotSpecified = -1,
        FULL_SUN = 0x00,
        PARTIAL_SUN = 0x01,
        PARTIAL_SHADE = 0x02,
        FULL_SHADE = 0x03,
    }
    public enum ZonePlants
    {
        NotSpecified = -1,
        GRASS = 0x00,
        PLANTER = 0x01,
        SHRUBS = 0x02,
        TREES = 0x03
    }
}
