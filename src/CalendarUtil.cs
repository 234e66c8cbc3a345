/*
 * Turns a date string in a known Gregorian format into the same day written in another calendar:
 * it is parsed with en-US formatting, then written out with the formatting of the culture picked
 * for the calendar type.
 */
using System;
using System.Globalization;


namespace IXNERIA.Utilities.Common
{
    public enum enuCalendarType
    {
        Gregorian = 0,
        Hijri = 1
    };

    public class CalendarUtil
    {
        #region "Public Methods"

        /// <summary>
        /// Accepts a member name such as "Hijri" or a number such as "1"; an unknown name throws,
        /// while an undefined number like "7" parses and is then rejected by the conversion's
        /// switch.
        /// </summary>
        public enuCalendarType GetCalendarTypeFromValue(string value)
        {
            return (enuCalendarType)Enum.Parse(typeof(enuCalendarType), value);
        }

        public string ConvertFromGregorianDateToGivenCalendarTypeDate(string strGregorianDate, string strGregorianDateFormat, enuCalendarType enuCalendarType, string strOtherDateFormat)
        {
            string strCultureForCalendarType = "";

            CultureInfo objGregorianCultureInfo = new CultureInfo("en-US");

            switch (enuCalendarType)
            {
                case enuCalendarType.Gregorian:
                    strCultureForCalendarType = "en-US";
                    break;

                case enuCalendarType.Hijri:
                    // The Hijri reading comes only from writing the date with ar-SA formatting;
                    // the parsed DateTime itself stays Gregorian.
                    strCultureForCalendarType = "ar-SA";
                    break;
            }

            if (string.IsNullOrEmpty(strCultureForCalendarType))
            {
                throw new ArgumentException("Invalid Calendar Type supplied to function 'ConvertFromGregorianDateToGivenCalendarTypeDate'");
            }

            CultureInfo objCultureInfo = new CultureInfo(strCultureForCalendarType);

            DateTime gregorianDate = DateTime.ParseExact(strGregorianDate, strGregorianDateFormat, objGregorianCultureInfo.DateTimeFormat, DateTimeStyles.AllowWhiteSpaces);

            return gregorianDate.ToString(strOtherDateFormat, objCultureInfo.DateTimeFormat);

        }
        #endregion
    }
}
