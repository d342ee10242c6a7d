/*
 * Checks that GetEnumerationDescription returns a value's Description text when it has one, and
 * otherwise its name split into words.
 */
using System;
using Welnedor;
using Welnedor.Tools;
using Xunit;

public class EnumToolsTests
{
    [Theory]
    [InlineData(HumidityTypes.High, "High: >60%")]          // has a Description
    [InlineData(ScheduleTypes.IntervalDays, "Interval Days")] // has none
    public void TheDescriptionWinsOtherwiseTheSpacedName(Enum value, string expected)
    {
        Assert.Equal(expected, value.GetEnumerationDescription());
    }
}
