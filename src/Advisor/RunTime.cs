using System;
using System.Linq;

namespace Welnedor.Advisor
{
    /// <summary>
    /// Computes suggested run time, cycles, soak time and allowable depletion days for one zone.
    /// The instance keeps the last zone in a field, so it should not be shared between concurrent
    /// calls.
    /// </summary>
    public class RunTime
    {
        private double AllowableDepletionDays = 1;
        private double SolarRadiation;
        private int PlantType;
        private ZoneData zone = new ZoneData();

        #region Calculate Run Time For Interval Zone
        public RunTimeReturnValue CalculateRunTime_Interval(ZoneData Zone)
        {
            zone = Zone;

            // A plant type of -1 is written back into the caller's ZoneData as 0.
            if (zone.PlantType == -1)
                zone.PlantType = 0;

            PlantType = zone.PlantType;

            double suggestedRunTime;
            double suggestedSoakTime;
            double suggestedCycles;
            double infiltrationRunTime = 1 ;
            // Root depth in meters times available water per unit depth gives stored water.
            // Dividing by 0.0254 converts it to inches.
            double totalAvailableWater = CalculateRootDepth() * AvailableWater() / 0.0254;
            double maxSwing = CalculateManagementAllowableDepletion() * totalAvailableWater;

            double dailyEvapotranspirationRate = CalculateDailyFAO56EvapotranspirationRate(Zone.Month, Zone.Day, Zone.Latitude, Zone.Exposure, Zone.MaxTemperature, Zone.MinTemperature, Zone.Humidity, Zone.Wind, Zone.SensorHeight, Zone.Altitude);
            double cropCoefficient = CalculateCropCoefficient();
            double evaporationCoefficient = 1;
            double evapotranspiration = 1;
            double rootZoneDepletion = 0;
            double[] soilTypeDrainageRate = new double[3] { 0.08, 0.15, 0.16 };
            // rootZoneDepletion is zero here, so this first pass assumes no depletion.
            evaporationCoefficient = CalculateEvaporationCoefficient(soilTypeDrainageRate[Zone.SoilType], rootZoneDepletion, cropCoefficient);
            evapotranspiration = (cropCoefficient + evaporationCoefficient) * dailyEvapotranspirationRate;
            // Example: a 0.5 in swing with ET of 5.08 mm/day (0.2 in) gives 2.5, which Math.Round
            // turns into 2 days under banker's rounding. The result is at least 1.
            AllowableDepletionDays = Math.Max(Math.Round(maxSwing / (evapotranspiration / 25.4)), 1);

            // The stress coefficient is used to reduce crop evapotranspiration. As the soil dries out...
            // the plant reduces its transpiration and changes soil evaporation.
            // Here the plant's transpiration rate is reduced as it enters into the "yellow" or stressed state.
            // Ks ranges from [0, 1]. Ks is "1" when the plant is wet, and "0" when it has reached its wilting point.
            // At its critical depletion, juse before it wilts the stress coefficient is used to decelerate the plant's transpiration rate.

            // Therefore transpiration from the plant = stress coefficient * crop coefficient * reference evapotranspiration(ET).

            double baseRunTime;
            for (int day = 1; day <= AllowableDepletionDays; day++)
            {                
                double stressCoefficient = CalculateStressCoefficient(soilTypeDrainageRate[Zone.SoilType], rootZoneDepletion);
                evaporationCoefficient = CalculateEvaporationCoefficient(soilTypeDrainageRate[Zone.SoilType], rootZoneDepletion, cropCoefficient);
                evapotranspiration = (stressCoefficient * cropCoefficient + evaporationCoefficient) * dailyEvapotranspirationRate;
                // The value of soil moisture deficit (SMD) increases on subsequent days as moisture is lost to evapotranspiration.
                // SMD_New = SMD_Pre + ET
                // SMD_New is the soil moisture deficit on the current day.
                // SMD_Pre is the soil moisture detifit from the previous day.
                // ET is the amount of water lost to evaporation and plant transpiration on the current day.
                rootZoneDepletion += evapotranspiration;
            }

            // Millimeters of depletion over the precipitation rate converted to mm/h gives
            // minutes. Example: 10 mm at 0.8 in/h is about 20.3 mm/h, which gives about 30
            // minutes.
            baseRunTime = rootZoneDepletion * 60 / (CalculatePrecipitationRate() * 25.4);

            baseRunTime *= Zone.PercentAdjust / 100.0; //Use percent adjust, given that the value is taking the site percent and adjusting it with the hidden profile percent
            baseRunTime = Math.Round(baseRunTime);
            // The run time is clamped to 1 to 1439 minutes, one day's length.
            if (baseRunTime < 1)
            {
                baseRunTime = 1;
            }
            else if (baseRunTime > 1439)
            {
                baseRunTime = 1439;
            }
            System.Console.WriteLine("Timepod initial runtime: " + baseRunTime.ToString());
            //This block of code will check if a watering cycle is necessary
            if (CalculatePrecipitationRate() > CalculateInfiltrationRate())
            {
                // infiltrationRunTime is the minutes needed to soak the full allowable swing into
                // the soil at the infiltration rate.
                infiltrationRunTime = Math.Floor(maxSwing * 60 / CalculateInfiltrationRate());
                double newAdjust = (CalculateInfiltrationRate() / CalculatePrecipitationRate()) * 60.0;
                // newAdjust is how many minutes of watering per hour the soil can absorb. Example:
                // infiltration 0.2 and precipitation 0.8 give 15 minutes, so a 40-minute base
                // needs 3 cycles.
                suggestedCycles = Math.Ceiling(baseRunTime / newAdjust);
                suggestedRunTime = Math.Round(baseRunTime / suggestedCycles);
            }
            else
            {
                suggestedRunTime = baseRunTime;
                suggestedCycles = 1;
            }

            // When cycles equal the depletion days, both are forced to 1. This also drops the soak
            // time to zero.
            if (suggestedCycles == AllowableDepletionDays)
            {
                suggestedCycles = AllowableDepletionDays = 1;
            }

            if (suggestedCycles > 1)
            {
                suggestedSoakTime = Math.Round( ( infiltrationRunTime - suggestedRunTime * suggestedCycles )/ suggestedCycles);
                // A computed soak under 10 minutes, including a negative one, is replaced with 30.
                if (suggestedSoakTime < 10)
                    suggestedSoakTime = 30;
            }
            else
            {
                suggestedSoakTime = 0;
            }

            System.Console.WriteLine("TimePod Runtime: " + suggestedRunTime.ToString() + " Base: " + baseRunTime.ToString() + " Cycles: " + suggestedCycles.ToString() + " Soak: " + suggestedSoakTime.ToString() + " Allowable Days: " + AllowableDepletionDays);

            return new RunTimeReturnValue((int) Math.Round(suggestedRunTime), (int) Math.Round(suggestedCycles), (int) Math.Round(suggestedSoakTime), (int) AllowableDepletionDays);
        }
        #endregion

        #region Calculate Run Time For Interval Zone
        /// <summary>
        /// SmartPod variant. It uses the site's MaxET and fixed 50% depletion instead of the daily
        /// FAO-56 simulation, and ignores PercentAdjust.
        /// </summary>
        public RunTimeReturnValue CalculateRunTime_Interval(ZoneData Zone, Boolean smartPod)
        {
            zone = Zone;

            if (zone.PlantType == -1)
                zone.PlantType = 0;
            if (zone.SoilType == -1)
                zone.SoilType = 0; // Sand
            
            PlantType = zone.PlantType;

            double suggestedRunTime;
            double precipitationRate = CalculatePrecipitationRate();
            double infiltrationRate = CalculateInfiltrationRate();
            double cropCoefficient = CalculateCropCoefficient();
            double allowableDepletion = 50;
            double MaxET = Globals.CurrentSite.MaxET;
            // Inches per foot times feet, times 0.5 depletion, gives the water in inches the root
            // zone may lose.
            double waterHoldingCapacity = AvailableWater(smartPod) * CalculateRootDepth(smartPod) * (allowableDepletion / 100); // ((in / ft) * ft = in)
            // The site MaxET is scaled by the crop coefficient and divided by the precipitation
            // rate, giving the base runtime value used below.
            double baseRunTime = MaxET * CalculateCropCoefficient() / precipitationRate;
            double CycleCal;
            double SoakTimeCal = 0;
            double MaxETHolder;

            if (precipitationRate <= infiltrationRate)
            {
                MaxETHolder = baseRunTime;
                CycleCal = 1;
            }
            else
            {
                // Minutes per hour the soil can take. Cycles are the base over that, rounded up.
                MaxETHolder = (infiltrationRate / precipitationRate) * 60;
                CycleCal = Math.Ceiling(baseRunTime / MaxETHolder);
                SoakTimeCal = (waterHoldingCapacity * 60) / infiltrationRate;
                // The soak time is capped at 180 minutes.
                if (SoakTimeCal > 180) //Max soak time of 180 minutes, in the case that the default value cannot be activated effectively
                {
                    SoakTimeCal = 180;
                }
            }
            suggestedRunTime = Math.Ceiling(baseRunTime / CycleCal);
            // Allowable days are taken as the holding capacity in inches rounded up, so 0.36 in
            // gives 1 day.
            AllowableDepletionDays = Math.Ceiling(waterHoldingCapacity);
            
            System.Console.WriteLine("SmartPod Runtime: " + suggestedRunTime.ToString() + " Base: " + baseRunTime.ToString() + " Cycles: " + CycleCal.ToString() + " Soak: " + SoakTimeCal.ToString() + " Allowable Days: " + AllowableDepletionDays);

            return new RunTimeReturnValue((int) Math.Round(suggestedRunTime), (int) Math.Floor(CycleCal), (int) SoakTimeCal,
            (int) AllowableDepletionDays);
        }
        #endregion

        #region Calculate Daily ETO
        /// <summary>
        /// Daily reference ET in mm/day from the FAO-56 Penman-Monteith form. Temperatures are in
        /// °C, altitude in meters, and humidity is a fraction.
        /// </summary>
        private double CalculateDailyFAO56EvapotranspirationRate(int Month, int Day, double Latitude, double Exposure, double MaxTemperature, double MinTemperature, double Humidity, double Wind, double SensorHeight, double Altitude)
        {
            //  Day =  Day Of Year
            //  LAT = Site Latitude
            //  EXP = Percentage Of Sun or Shade
            //  MaxTemp = Daily Period Max Temperature
            //  MinTemp = Daily Period Min Temperature
            //  Humidity = Daily Period Max Humidity, If its looking for a percent of exposure form a period of a day. This variable is " ( double ) ( ( Period Maximum % Humidity ) + ( Period Minimum % Humidity ) / 2 )
            //  Wind = Daily Period Average Wind
            //  Sensor Height = The height of the wind sensor, *Can be directly adjusted by the sensor Configuration*
            //  Altitude = Site Altitude

            double windSpeedMeterPerSecond = Wind * ( 4.87 / (Math.Log(67.8 * SensorHeight - 5.42)));
            // Atmospheric pressure in kPa falls with altitude. It is 101.3 at sea level.
            double atmosphericPressure = 101.3 * (Math.Pow((293.0 - 0.0065 * Altitude) / 293.0, 5.26));
            double averageTemperature = (MaxTemperature + MinTemperature) / 2.0;
            // The slope of the saturation vapor-pressure curve at the mean temperature.
            double vaporPressureCurveSlope = 4098 * (0.6108 * Math.Exp((17.27 * averageTemperature) / (averageTemperature + 237.3))) / (Math.Pow(averageTemperature + 237.3, 2));
            double psychrometricConstant = 0.000665 * atmosphericPressure;
            double es_max = 0.6108 * Math.Exp((17.27 * MaxTemperature) / (MaxTemperature + 237.3));
            double es_min = 0.6108 * Math.Exp((17.27 * MinTemperature) / (MinTemperature + 237.3));
            double es_mean = (es_max + es_min) / 2.0;
            // Actual vapor pressure is taken as es at the minimum temperature, scaled by humidity.
            double ea = es_min * Humidity; //expected vapor pressure
            //   * The vapor pressure is a function of temperature.     
        	//     * At temperatures below 0 deg C, formula (7.9) should be modified. For estimates at temperatures    
        	//     below 0 deg C the vapour pressure over ice (instead of liquid water) should be calculated.    

            double dn = 0;
            double albedo = 0.23;
            double daysBetweenDates = 0;
            int[] preMonth = new int[13];
            preMonth[0] = 0;
            double inverseRelativeDistance;
            double declinationOfSun;
            double sunSetAngle;
            double extraterrestrialSolarRadiation;
            double netLongWaveRadiation;
            double clearSkySolarRadiation;
            double netShortWaveRadiation;
            double netRadiation;

            // Day of year uses the current calendar year, so a February date in a leap year shifts
            // later days by one.
            for (int mnt = 1; mnt < preMonth.Length; mnt++)
            {
                preMonth[mnt] = DateTime.DaysInMonth(DateTime.Now.Year, mnt);
            }

            for (int mnt = Month - 1; mnt > 0; mnt--)
            {
                daysBetweenDates += preMonth[mnt];
            }
            daysBetweenDates += Day;

            // Computation of evapotranspiration, Equation 6 in Allen R.G. et al. 1998    
            double phi = (Math.PI * Latitude) / 180.0;
                
                // Inverse relative distance of Earth to Sun calculated with equation (23)
                inverseRelativeDistance = 1 + 0.033 * Math.Cos((2 * Math.PI * daysBetweenDates) / 365.0);

                // Solar declination is calculated using equation (24)
                declinationOfSun = 0.409 * Math.Sin(((2 * Math.PI / 365) * daysBetweenDates) - 1.39);

                // Sunset Angle calculated using equation (25)
                sunSetAngle = Math.Acos(-1.0 * Math.Tan(phi) * Math.Tan((declinationOfSun)));

                // Extraterrestrial Radiation, MJ m-2 day-1
                extraterrestrialSolarRadiation = ((24.0 * 60.0 / Math.PI) * 0.0820 
                                                 * inverseRelativeDistance 
                                                 * (sunSetAngle * Math.Sin(phi) * Math.Sin(declinationOfSun) 
                                                 + Math.Cos(phi) * Math.Cos(declinationOfSun) * Math.Sin(sunSetAngle))) ;

                // Solar Radiation calculated using empirical equation (35);
                SolarRadiation = (0.25 + 0.5 * Exposure) * extraterrestrialSolarRadiation ;

                // Clear Sky Solar Radiation calculated using equation (37). Used if no observed values provided.
                clearSkySolarRadiation = 0.752 * extraterrestrialSolarRadiation;

                // Computation of net shortwave radiation, MJ/(m2 day-1)
                netShortWaveRadiation = (1.0 - albedo) * SolarRadiation;    // Eq. 38

                // Long-wave radiation estimation from Eqs. 39 & 40
                netLongWaveRadiation = 4.903E-9 * ((Math.Pow(MaxTemperature + 273.16, 4)   // Stefan fixed variable 4.903 (W/m/K4)
                    + Math.Pow(MinTemperature + 273.16, 4)) / 2.0)
                    * (0.34 - 0.14 * Math.Sqrt(ea)) * ((1.35 * SolarRadiation / clearSkySolarRadiation) - 0.35);

                // Using Eq. 17
                netRadiation = netShortWaveRadiation - netLongWaveRadiation;

            // dn is soil heat flux, held at zero, as usual for daily steps. The 900/(T+273) term
            // is the FAO-56 daily grass reference.
            return (0.408*vaporPressureCurveSlope*(netRadiation - dn)+psychrometricConstant*(900.0/(averageTemperature+273.0))*windSpeedMeterPerSecond*(es_mean-ea))/(vaporPressureCurveSlope+psychrometricConstant*(1.0+0.34*windSpeedMeterPerSecond)); 
        }
        #endregion

        #region Calculate Precipitation Rates
        private double CalculatePrecipitationRate()
        {
            double[] precipitationArr = {
                0.6, //bubbler
                0.8, //spray head
                1.6, //micro spray
                0.2, //porous hose
                4, //impact
                0.4, //rotary
                0.9, //rotator
                0.55 //drip
            };
            // The SprinklerType index must be 0 to 7 in the listed order. The rates are in inches
            // per hour.
            return precipitationArr[zone.SprinklerType];
        }
        #endregion

        #region Calculate Management Allowable Depletion
        private double CalculateManagementAllowableDepletion()
        {
            double[,] managementAllowableDepletionArr = {
                { 0.40, 0.45, 0.46 },
                { 0.30, 0.35, 0.36 },
                { 0.25, 0.30, 0.36 },
                { 0.15, 0.20, 0.21 }
            };

            // Rows are PlantType 0 to 3 and columns are SoilType 0 to 2. Out-of-range values
            // throw.
            return managementAllowableDepletionArr[PlantType, zone.SoilType];
        }
        #endregion

        #region Calculate CROP Coefficient
        private double CalculateCropCoefficient()
        {
            double[,] cropCoefficientArr = {
                { 0.75, 0.80, 0.80 }, // Cool Season Grass
                { 0.20, 0.30, 0.25 }, // Flowering Groundcover
                { 0.30, 0.65, 0.50 }, // Shrub Roses
                { 0.75, 0.95, 0.80 } // warm Seasoned Cultivars
            };
            double initial = cropCoefficientArr[PlantType, 0];
            double mid = cropCoefficientArr[PlantType, 1];
            double final = cropCoefficientArr[PlantType, 2];

            double eqDay = 0;
            int[] preMonth = new int[13];
            preMonth[0] = 0;
            for (int mnt = 1; mnt < preMonth.Length; mnt++)
            {
                preMonth[mnt] = DateTime.DaysInMonth(DateTime.Now.Year, mnt);
            }
            for (int mnt = zone.Month - 1; mnt > 0; mnt--)
            {
                eqDay += preMonth[mnt];
            }
            eqDay += zone.Day;
            double cCoef;

            switch (zone.Month)
            { 
                case 1: // January
                case 2: // February
                    cCoef = initial;
                    break;
                case 3: // March
                case 4: // April
                case 5: // May
                    // Crop coefficient is linear from March 1 to June 1. eqDay 59 is Feb 28 and
                    // span 92, giving mid-value on day 151. In a leap year the schedule shifts by
                    // a day.
                    cCoef = initial + ((eqDay - 59) / 92) * (mid - initial);
                    break;
                case 6: // June
                case 7: // July
                case 8: // August
                    cCoef = mid;
                    break;
                case 9: // September
                    // The September and November ramps run 30 days starting from eqDay 243 and
                    // 304.
                    cCoef = mid + ((eqDay - 243) / 30) * (final - mid);
                    break;
                case 10: // October
                    cCoef = final;
                    break;
                case 11: // November
                    cCoef = final + ((eqDay - 304) / 30) * (initial - final);
                    break;
                case 12: // December
                    cCoef = initial;
                    break;
                default:
                    cCoef = initial;
                    break;
            }
            
            return cCoef;
        }
        #endregion

        #region Stress Coefficient
        private double CalculateStressCoefficient(double TotalAvailableWaterHoldingCapacity, double RootZoneDepletion)
        {
            // Application of dry soil conditions
            // In cases for which the soil water content in the root zone becomes
            // dry, the stress coefficient is used as a means to derate transpiration

            double[] depletionFractionArr = { 0.45, 0.40, 0.50, 0.50 };
            // TAW in millimeters is 1000 × the given capacity × root depth in meters. Callers pass
            // the drainage-rate table value as capacity.
            double TAW = 1000 * TotalAvailableWaterHoldingCapacity * CalculateRootDepth();
            double RAW = depletionFractionArr[PlantType] * TAW;
            double stressCoefficient = 1.0;

            if (RootZoneDepletion > RAW)
            {
                // rapid plant stress reaction ...
                stressCoefficient = ((TAW - RootZoneDepletion) / (TAW - RAW));
            }
            else
            {
                stressCoefficient = 1.0;
            }
            return stressCoefficient;
        }

        #endregion

        #region Evaporation Coefficient

        // Kr the evaporation reduction coefficient; Kr is used to decrease soil water evaporation…  
        // when the topsoil becomes dry.
        // Kr is a function of the readily evaporable quantity of water and the remaining available 
        // evaporable water in the soil. The limiting factor is the evaporative demand of the air in the vicinity of the crop. 
        // The soil water supply should exceed a certain critical level if it is to have an effect on the rate of evaporative loss.
        // The critical level where the rate of evaporation diminishes from Kr =1 is a function of the distinct soil classes. 
        // Kr =1 if Dej<=REW, where Dej is the depletion of soil evaporation at day j, and REW is the readily evaporable water.
        // Kr=0 if Dej= Tew, where Tew is the total evaporable water in the surface soil.
        private double CalculateEvaporationCoefficient(double TotalAvailableWaterHoldingCapacity, double RootZoneDepletion,
        double BasalCropCoefficient)
        {
            //Plant Type:	Warm Season Grass: 0	Turf Grass: 1    Vegetation: 2	Shrubs: 3
            double[] averagePlantHeight = { 0.12, 0.5, 1, 3 }; //Convert to distance
            double[,] evaporationStressCoef = {
                { 0.05, 0.05, 0.05 }, //Warm Season Grass
                { 0.1, 0.1, 0.1 },    //Turf
                { 0.1, 0.05, 0.1 },   //Veg
                { 0.05, 0.05, 0.05 }  //Shrubs
            };
            int seasonType = 0;
            // Season column 2 is September to November, 1 is June to August, and 0 is the rest.
            if (zone.Month >= /*September*/ 9  && zone.Month <= /*November*/ 11)
            {
                seasonType = 2;
            }
            else if (zone.Month >= /*June*/ 6  && zone.Month <= /*August*/ 8)
            {
                seasonType = 1;
            }
            double stressCoefficient = evaporationStressCoef[PlantType, seasonType];

            // Upper limit in Kcb based on plant height
            double correctedDynamicBasalCropCoefficient = BasalCropCoefficient + stressCoefficient + (0.04 * (zone.Wind - 2) - 0.004 * (zone.Humidity * 100 - 45)) *
            Math.Pow(averagePlantHeight[PlantType] / 3, 0.3);

            double[] MulchEvaporationCoef = { 1, 1, 1, 0.4, 0.8, 0.8, 1, 1 };
            double KrUpper = MulchEvaporationCoef[zone.SprinklerType];
            // This is a fractional-cover style exponent on plant height. If the corrected
            // coefficient equals 0.15, it divides by zero.
            double interimStep = (Math.Pow((((BasalCropCoefficient - 0.15) / ((correctedDynamicBasalCropCoefficient) - 0.15))), 1 + (0.5 * averagePlantHeight[PlantType])));
            double minimumInFractionalEV = Math.Min((1.0 - interimStep), KrUpper);

            double effectiveRootDepthSoil = 0.1; // in meters
            double TEW = 1000 * TotalAvailableWaterHoldingCapacity * effectiveRootDepthSoil;
            double[] REW = { 5, 9, 10 };
            double Kr;

            // Depletion beyond readily evaporable water lowers Kr linearly. It reaches 0 when
            // depletion equals total evaporable water.
            if (RootZoneDepletion > REW[zone.SoilType])
            {
                Kr = ((TEW - RootZoneDepletion) / (TEW - REW[zone.SoilType]));
            }
            else
            {
                Kr = 1;
            }

            // The result is clamped at or above zero.
            return Math.Max(0, Math.Min((Kr) * (correctedDynamicBasalCropCoefficient - BasalCropCoefficient), minimumInFractionalEV * correctedDynamicBasalCropCoefficient));
        }
        #endregion

        #region Root Depth
        private double CalculateRootDepth()
        {
            //Increase/decrease the root depth, based on the plant type
            double rootDepth;
            double rootDepthMultiplier = 0.0254;
            //Plant Type:	Cool Season Grass: 1    Groundcover: 2	Shrub Roses: 3	Warm Seasoned Cultivars: 4
            double[,,] rootDepthArr = {
                {
                { 4, 7, 5 },
                { 3.5, 6.5, 4.5 },
                { 2.5, 5.5, 3.5 }
            }, //cool season grass
                {
                { 2.7, 4.1, 3.7 },
                { 2.2, 3.6, 3.2 },
                { 1.7, 3.1, 2.7 }
            }, //groundcover (veg)
                {
                { 7.5, 12.5, 8.5 },
                { 7, 12, 8 },
                { 6.5, 11.5, 7.5 }
            }, //shrubs
                {
                { 20, 24, 21 },
                { 19, 23, 20 },
                { 18, 22, 19 }
            } //warm season grass
            };
            double dayOfLinear = 0;
            int[] preMonth = new int[13];
            preMonth[0] = 0;
            for (int mnt = 1; mnt < preMonth.Length; mnt++)
            {
                preMonth[mnt] = DateTime.DaysInMonth(DateTime.Now.Year, mnt);
            }
            for (int mnt = zone.Month - 1; mnt > 0; mnt--)
            {
                dayOfLinear += preMonth[mnt];
            }
            dayOfLinear += zone.Day;
            // A soil type of -1 is written back to the zone as 0 before the lookup. PlantType has
            // no such guard here.
            if (zone.SoilType == -1)
                zone.SoilType = 0; // Sand
            double startingMonth = rootDepthArr[zone.PlantType, zone.SoilType, 0];
            double middleMonth = rootDepthArr[zone.PlantType, zone.SoilType, 1];
            double endingMonth = rootDepthArr[zone.PlantType, zone.SoilType, 2];

            switch (zone.Month)
            {
                case 1: //January
                case 2: //February
                    rootDepth = startingMonth;
                    break;
                case 3: //March
                case 4: //April
                case 5: //May
                    // Same seasonal ramp as the crop coefficient, applied to depth in inches.
                    // Example for cool grass on sand: 4 in Jan to Feb, 7 in by June.
                    rootDepth = startingMonth + ((dayOfLinear - 59) / 92) * (middleMonth - startingMonth);
                    break;
                case 6: //June
                case 7: //July
                case 8: //August
                    rootDepth = middleMonth;
                    break;
                case 9: //September
                    rootDepth = middleMonth + ((dayOfLinear - 243) / 30) * (endingMonth - middleMonth);
                    break;
                case 10: //October
                    rootDepth = endingMonth;
                    break;
                case 11: //November
                    rootDepth = endingMonth + ((dayOfLinear - 304) / 30) * (startingMonth - endingMonth);
                    break;
                case 12: //December
                    rootDepth = startingMonth;
                    break;
                default:
                    rootDepth = startingMonth;
                    break;
            }
            // The result is converted from inches to meters.
            rootDepth = rootDepth * rootDepthMultiplier;
            
            return rootDepth;
        }

        /// <summary>
        /// SmartPod root depth is fixed per plant type in feet, with no season or soil.
        /// </summary>
        private double CalculateRootDepth(bool smartPod)
        {
            double[] rootDepthArr = {
                5,    //CoolGrass
				3.5,  //Groundcover
				6,    //ShrubRoses
				14,    //WarmGrass
				};
            return rootDepthArr[zone.PlantType];
        }
        #endregion

        #region Water Availability
        /// <summary>
        /// SmartPod available water is in inches per foot for SoilType 0 to 2.
        /// </summary>
        private double AvailableWater(bool smartPod)
        {
            double[] waterAvailArr = { 0.06, 0.12, 0.17 };

            return waterAvailArr[zone.SoilType];
        }
        #endregion

        #region Infiltration Rate
        private double CalculateInfiltrationRate()
        {
            double[,] infiltrationRateArr = {
                { 1.06, 0.85, 0.645, 0.42, 0.27 }, //Sand
                { 0.54, 0.43, 0.33, 0.22, 0.14 }, //Loamy Sand
                { 0.20, 0.20, 0.16, 0.10, 0.05 }  //Sandy Clay
			//5% Grade        15% Grade      13% Grade      8% Grade    5% Grage
            };
            int infilCurrent = 0;
            // Thresholds are checked steepest first. A slope under 0.05 uses column 0, the flat,
            // highest-rate column.
            if (zone.Slope >= 0.16)
            {
                infilCurrent = 1;
            }
            else if (zone.Slope >= 0.12)
            {
                infilCurrent = 2;
            }
            else if (zone.Slope >= 0.08)
            {
                infilCurrent = 3;
            }
            else if (zone.Slope >= 0.05)
            {
                infilCurrent = 4;
            }
            else
            {
                infilCurrent = 0;
            }
            return infiltrationRateArr[zone.SoilType, infilCurrent];
        }

        private double AvailableWater()
        {
            double[] waterAvailArr = { 0.083, 0.14, 0.12 };

            return waterAvailArr[zone.SoilType];
        }
        #endregion
    }
    /// <summary>
    /// Whole-minute results. Values are rounded by the caller before they are stored.
    /// </summary>
    public class RunTimeReturnValue
    {
        /// <summary>
        /// Gets the initial suggest run time for this zone.
        /// </summary>
        public int SuggestedRunTime { get; private set; }

        /// <summary>
        /// Gets how many cycles you need to water this zone safely.
        /// </summary>
        public int SuggestedCycles { get; private set; }

        /// <summary>
        /// Gets the suggested soak time to insert between cycles.
        /// </summary>
        public int SuggestedSoakTime { get; private set; }

        /// <summary>
        /// Gets the allowable depletion days required for the TimePod.
        /// </summary>
        public int AllowableDepletionDays { get; private set; }

        public RunTimeReturnValue(int suggestedRunTime, int suggestedCycles, int suggestedSoakTime, int allowableDepletionDays)
        {
            SuggestedRunTime = suggestedRunTime;
            SuggestedCycles = suggestedCycles;
            SuggestedSoakTime = suggestedSoakTime;
            AllowableDepletionDays = allowableDepletionDays;
        }
    }
}
