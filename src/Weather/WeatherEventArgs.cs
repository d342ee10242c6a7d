using System;
using System.Collections.Generic;

namespace Welnedor.Weather
{
    /// <summary>
    /// The averaged forecast for one location; ET is in millimeters.
    /// </summary>
    public class WeatherObject
    {
        public int AverageTemperature { get; set; }
        public int AverageHumidity { get; set; }
        public int AverageWindSpeed { get; set; }
        public double ET { get; set; }
    }

    public class WeatherCompletedAsyncEventArgs : EventArgs
    {
        public WeatherCompletedAsyncEventArgs(WeatherObject result, string uniqueLocationString)
        {
            Result = result;
            UniqueLocationString = uniqueLocationString;
        }

        public WeatherObject Result { get; private set; }

        /// <summary>
        /// The location ID or postal code the weather was retrieved for.
        /// </summary>
        public string UniqueLocationString { get; private set; }
    }

    public class MultipleLocationsFoundEventArgs : EventArgs
    {
        public MultipleLocationsFoundEventArgs(Dictionary<string, string> locationToIdDict)
        {
            LocationToIdDict = locationToIdDict;
        }

        /// <summary>
        /// Station names mapped to their location IDs.
        /// </summary>
        public Dictionary<string, string> LocationToIdDict { get; private set; }
    }

    public class WeatherLoadFailedEventArgs : EventArgs
    {
        public WeatherLoadFailedEventArgs(WeatherLoadFailureReason failureReason)
        {
            FailureReason = failureReason;
        }

        public WeatherLoadFailureReason FailureReason { get; private set; }
    }
}
