/*
 * Converts zone settings and weather readings into the numeric factors the run-time calculations
 * use: Celsius temperature, a sunshine fraction, a slope fraction, a humidity fraction and a
 * banded wind value. Every method is stateless.
 */
using System;

namespace Welnedor.Advisor
{
    public class InputTranslate
    {
        public double FahrenheitToCelsius(double fahrenheit)
        {
            // For example, 77 °F gives (5/9) * 45 = 25 °C.
            return (5.0 / 9.0) * (fahrenheit - 32);
        }

        public double GetExposure(ZoneExposure exposure)
        {
            // The value is the sunshine fraction of the solar radiation, so full sun is the largest.
            // An exposure value outside the four cases throws, unlike GetSlope, which falls back.
            double Exposure = 0;
            switch (exposure)
            {
                case ZoneExposure.FULL_SUN:
                    Exposure = 0.40;
                    break;
                case ZoneExposure.PARTIAL_SUN:
                    Exposure = 0.35;
                    break;
                case ZoneExposure.PARTIAL_SHADE:
                    Exposure = 0.30;
                    break;
                case ZoneExposure.FULL_SHADE:
                    Exposure = 0.25;
                    break;
                default:
                    throw new Exception("The value \"" + exposure.ToString() + "\" is unaccounted for.");
            }
            return Exposure;
        }

        /// <summary>
        /// The values are slope fractions of 5%, 8%, 12% and 16%. They line up with the thresholds
        /// in RunTime.CalculateInfiltrationRate. Any unlisted enum value falls back to the NONE
        /// value, 0.05.
        /// </summary>
        public double GetSlope(ZoneSlope slope)
        {
            double Slope = 0;
            switch (slope)
            {
                case ZoneSlope.NONE:
                    Slope = 0.05;
                    break;
                case ZoneSlope.LOW:
                    Slope = 0.08;
                    break;
                case ZoneSlope.MEDIUM:
                    Slope = 0.12;
                    break;
                case ZoneSlope.HIGH:
                    Slope = 0.16;
                    break;
                default:
                    Slope = 0.05;
                    break;
            }
            return Slope;
        }

        /// <summary>
        /// Returns one of three fixed fractions, not the reading itself. Above 60 gives 0.80, below
        /// 30 gives 0.15, and 30 to 60 inclusive gives 0.45. For example, 45 maps to 0.45.
        /// </summary>
        public double GetHumidity(double humidity)
        {
            double Humidity = 0;
            if (humidity > 60)
            {
                Humidity = 0.80;
            }
            else if (humidity < 30)
            {
                Humidity = 0.15;
            }
            else
            {
                Humidity = 0.45;
            }
            return Humidity;
        }

        /// <summary>
        /// Replaces a reading with a representative value for its band. Above 10 gives 13, above 5
        /// up to 10 gives 7.5, and above 1 up to 5 gives 3. A reading of 1 or less, negatives
        /// included, gives 0. The non-short-circuit &amp; behaves like &amp;&amp; here, because
        /// both operands are plain comparisons.
        /// </summary>
        public double GetWind(double wind)
        {
            double Wind = 0;
            if (wind > 10)
            {
                Wind = 13;
            }
            else if (wind <= 10 & wind > 5)
            {
                Wind = 7.5;
            }
            else if (wind <= 5 & wind > 1)
            {
                Wind = 3;
            }
            else
            {
                Wind = 0;
            }
            return Wind;
        }
    }
}
