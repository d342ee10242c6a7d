using System;

namespace Welnedor.Advisor
{
    /// <summary>
    /// Inputs for one zone's run-time calculation. Integer fields are indexes into the lookup
    /// tables in RunTime, so they must stay within those table sizes.
    /// </summary>
    public class ZoneData
    {
        public int Month { get; set; } //Currently Active Month

        public int Day { get; set; } // Current Day of the Month

        public double Latitude { get; set; } //Current Site Latitude

        /// <summary>
        /// Holds the fraction from InputTranslate.GetExposure, 0.25 to 0.40. It enters solar
        /// radiation as 0.25 + 0.5 × Exposure.
        /// </summary>
        public double Exposure { get; set; } // Percentage of Shadow/Sun; Partial or Full

        public double MaxTemperature { get; set; } //Max Recorded Temperature for this day in the Last 24 Hours

        public double MinTemperature { get; set; } //Min Recorded Temperature for this day in the Last 24 hours

        /// <summary>
        /// A fraction, such as 0.45 for 45 percent, as InputTranslate.GetHumidity gives it. It enters
        /// vapor pressure directly as a multiplier.
        /// </summary>
        public double Humidity { get; set; } //Avg Recorded Humidity for this day in the Last 24 Hours

        public double Wind { get; set; } //Avg Wind Speed for this day in the Last 24 Hours

        public double SensorHeight { get; set; } // Height of the wind sensor - Default: 2m

        /// <summary>
        /// Meters. The pressure formula assumes meters above sea level.
        /// </summary>
        public double Altitude { get; set; } // Altitude of the Site

        /// <summary>
        /// Row index 0 to 3. The value -1 is turned into 0 by RunTime.
        /// </summary>
        public int PlantType { get; set; } // Plant Type

        public double CustomRootDepth { get; set; }

        public int SoilType { get; set; } // 0 Sand | 1 Loam | 2 Clay

        // Slope Percentages:
        // None: 5% | Low: 8% | Medium: 12% | High: 16%
        // No Grade: 1 | Slight: 2 | Moderate: 3 | Steep: 4
        public double Slope { get; set; }

        //The Sprinkler type for the zone - Can be either bubbler, drip, impact, etc.
        public int SprinklerType { get; set; }

        public double CustomIrrigationRate { get; set; }

        //Percent adjustment of current run time, CANNOT exceed 100% - Hidden Value for developer usage
        public double PercentAdjust { get; set; }
    }
}
