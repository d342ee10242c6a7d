using System;
using System.Reflection;
using Welnedor;
using Welnedor.Advisor;
using Xunit;

public class AdvisorTests
{
    // The zone dialog lists slopes None, Low, Medium, High and stores the chosen index in Zone.Slope,
    // so the flattest choice is stored as 0 and the steepest as 3 (ZoneSlope's names run the other way).
    const ZoneSlope Flat = (ZoneSlope)0, Steep = (ZoneSlope)3;

    // A zone as the program hands it to the advisor: zone choices as stored, site weather (°F, %, mph)
    // through InputTranslate, a mid-July day at the default latitude, the wind sensor at 2 m.
    static ZoneData Zone(ZoneSoil soil, ZoneSlope slope, ZoneSprinkler sprinkler,
        ZoneExposure exposure = ZoneExposure.FULL_SUN, double percentAdjust = 100)
    {
        var t = new InputTranslate();
        return new ZoneData
        {
            Month = 7, Day = 15, Latitude = 39.0, Altitude = 100, SensorHeight = 2,
            MaxTemperature = t.FahrenheitToCelsius(85), MinTemperature = t.FahrenheitToCelsius(85),
            Humidity = t.GetHumidity(45), Wind = t.GetWind(7),
            Exposure = t.GetExposure(exposure), Slope = t.GetSlope(slope),
            PlantType = (int)ZonePlants.GRASS, SoilType = (int)soil, SprinklerType = (int)sprinkler,
            PercentAdjust = percentAdjust,
        };
    }

    static RunTimeReturnValue Run(ZoneData zone) => new RunTime().CalculateRunTime_Interval(zone);

    [Theory]
    [InlineData(ZoneSoil.CLAY, ZoneSprinkler.FIXED_SPRAY)]        // soak as computed
    [InlineData(ZoneSoil.SAND, ZoneSprinkler.SINGLE_STREAM_ROTOR)] // computed soak under 10, replaced
    public void WaterFallingFasterThanTheSoilTakesItIsSplitIntoCyclesWithASoak(ZoneSoil soil, ZoneSprinkler sprinkler)
    {
        var steep = Run(Zone(soil, Steep, sprinkler));
        var flat = Run(Zone(soil, Flat, sprinkler));

        Assert.True(steep.SuggestedCycles > 1, "cycles: " + steep.SuggestedCycles);
        Assert.True(steep.SuggestedSoakTime >= 10, "soak: " + steep.SuggestedSoakTime);
        // A steeper slope takes water more slowly, so it never needs fewer cycles.
        Assert.True(steep.SuggestedCycles > flat.SuggestedCycles, $"steep {steep.SuggestedCycles}, flat {flat.SuggestedCycles}");
    }

    [Fact]
    public void SoilThatTakesTheWaterAsFastAsItFallsGetsOneCycleAndNoSoak()
    {
        var r = Run(Zone(ZoneSoil.SAND, Flat, ZoneSprinkler.DRIP));

        Assert.Equal(1, r.SuggestedCycles);
        Assert.Equal(0, r.SuggestedSoakTime);
        Assert.True(r.SuggestedRunTime > 1, "run time: " + r.SuggestedRunTime);
    }

    [Fact]
    public void PercentAdjustScalesTheRunTime()
    {
        var full = Run(Zone(ZoneSoil.SAND, Flat, ZoneSprinkler.DRIP));
        var half = Run(Zone(ZoneSoil.SAND, Flat, ZoneSprinkler.DRIP, percentAdjust: 50));

        Assert.InRange(half.SuggestedRunTime, full.SuggestedRunTime / 2 - 1, full.SuggestedRunTime / 2 + 1);
    }

    // The exposure is the sunshine fraction of the solar radiation: shade takes no more water.
    [Fact]
    public void AShadedZoneNeedsNoMoreWaterThanTheSameZoneInFullSun()
    {
        var sun = Run(Zone(ZoneSoil.SAND, Flat, ZoneSprinkler.DRIP, ZoneExposure.FULL_SUN));
        var shade = Run(Zone(ZoneSoil.SAND, Flat, ZoneSprinkler.DRIP, ZoneExposure.FULL_SHADE));

        Assert.True(shade.SuggestedRunTime <= sun.SuggestedRunTime, $"shade {shade.SuggestedRunTime} min, sun {sun.SuggestedRunTime} min");
    }

    // InputTranslate gives humidity as a fraction, while FAO-56's upper limit on the crop coefficient
    // takes it in percent. At FAO-56's reference climate, 45 % and 2 m/s, humidity and wind add nothing
    // to that limit, so a freshly watered July lawn's soil evaporation is its table value, 0.05.
    [Fact]
    public void AtTheReferenceClimateHumidityAddsNothingToSoilEvaporation()
    {
        var zone = Zone(ZoneSoil.SAND, Flat, ZoneSprinkler.FIXED_SPRAY);
        zone.Wind = 2;
        var runTime = new RunTime();
        runTime.CalculateRunTime_Interval(zone);
        MethodInfo evaporation = typeof(RunTime).GetMethod("CalculateEvaporationCoefficient", BindingFlags.NonPublic | BindingFlags.Instance);

        // Sand's capacity, no depletion yet, the lawn's July basal crop coefficient.
        double coefficient = (double)evaporation.Invoke(runTime, new object[] { 0.08, 0.0, 0.80 });

        Assert.Equal(0.05, coefficient, 3);
    }

    [Theory]
    [InlineData(29.9, 0.15)]
    [InlineData(30, 0.45)]
    [InlineData(60, 0.45)]
    [InlineData(60.1, 0.80)]
    public void HumidityBands(double percent, double expected)
    {
        Assert.Equal(expected, new InputTranslate().GetHumidity(percent));
    }

    [Theory]
    [InlineData(1, 0)]
    [InlineData(1.1, 3)]
    [InlineData(5, 3)]
    [InlineData(5.1, 7.5)]
    [InlineData(10, 7.5)]
    [InlineData(10.1, 13)]
    public void WindBands(double mph, double expected)
    {
        Assert.Equal(expected, new InputTranslate().GetWind(mph));
    }

    [Fact]
    public void AnUnknownSlopeReadsAsFivePercent()
    {
        Assert.Equal(0.05, new InputTranslate().GetSlope(ZoneSlope.NotSpecified));
    }

    [Fact]
    public void AnUndefinedExposureThrows()
    {
        Assert.ThrowsAny<Exception>(() => new InputTranslate().GetExposure(ZoneExposure.NotSpecified));
    }
}
