/*
 * Checks CalendarUtil's conversion of Gregorian date text into Gregorian or Hijri output, and its
 * reading of calendar types from a name or a number.
 */
using System;
using IXNERIA.Utilities.Common;
using Xunit;

public class CalendarUtilTests
{
    readonly CalendarUtil util = new CalendarUtil();

    [Fact]
    public void ConvertsGregorianTextToGregorianOrHijri()
    {
        Assert.Equal("11/03/2024", util.ConvertFromGregorianDateToGivenCalendarTypeDate("2024-03-11", "yyyy-MM-dd", enuCalendarType.Gregorian, "dd/MM/yyyy"));
        // The input keeps a leading space and is still read with the yyyy-MM-dd format.
        Assert.Equal("1445/09/01", util.ConvertFromGregorianDateToGivenCalendarTypeDate(" 2024-03-11", "yyyy-MM-dd", util.GetCalendarTypeFromValue("Hijri"), "yyyy/MM/dd"));
    }

    [Fact]
    public void ReadsTypesByNameOrNumberAndRejectsUnknownOnes()
    {
        Assert.Equal(enuCalendarType.Hijri, util.GetCalendarTypeFromValue("1"));
        Assert.Throws<ArgumentException>(() => util.GetCalendarTypeFromValue("Julian"));
        // Both calls sit inside the lambda, so the test passes whether the number 7 is refused
        // when it is read or when it is used for conversion.
        Assert.Throws<ArgumentException>(() => util.ConvertFromGregorianDateToGivenCalendarTypeDate("2024-03-11", "yyyy-MM-dd", util.GetCalendarTypeFromValue("7"), "yyyy/MM/dd"));
    }
}
