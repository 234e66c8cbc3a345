/*
 * Checks Util.AddDateDuration, which by default counts the start day in the span, so its results
 * land one day before plain date arithmetic would.
 */
using System;
using IXNERIA.Utilities.Common;
using Xunit;

public class UtilTests
{
    [Fact]
    public void AddsDurationsEndingADayEarlierWhenInclusive()
    {
        DateTime start = new DateTime(2024, 1, 1);
        Assert.Equal(new DateTime(2024, 1, 10), Util.AddDateDuration(start, 10, enuDateDurationType.Days));
        Assert.Equal(new DateTime(2024, 1, 31), Util.AddDateDuration(start, 1, enuDateDurationType.Months));
        Assert.Equal(new DateTime(2025, 12, 31), Util.AddDateDuration(start, 2, enuDateDurationType.Years));
        // With the flag false, one month from 1 January gives 1 February.
        Assert.Equal(new DateTime(2024, 2, 1), Util.AddDateDuration(start, 1, enuDateDurationType.Months, false));
    }
}
