/*
 * Adds a number of days, months or years to a date and, by default, returns the last day the
 * period still covers.
 */
using System;
using System.Web.UI ;
using System.Web.UI.HtmlControls ;
using System.Web.UI.WebControls ;

namespace IXNERIA.Utilities.Common
{
    public enum enuDateDurationType
    {
        Days = 0,
        Months = 1,
        Years = 2
    };

    public static class Util
    {
        #region "Static Functions"

        /// <summary>
        /// Example: 1 January plus one month gives 1 February, then 31 January when inclusive. An
        /// unrecognised type leaves DateTime.MinValue, and the inclusive step then throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        public static DateTime AddDateDuration(DateTime Date, int Duration, enuDateDurationType DurationType, bool DateIsInclusive = true)
        {
            DateTime TargetDate = DateTime.MinValue;

            if (DurationType == enuDateDurationType.Days)
            {
                TargetDate = Date.AddDays(Duration);
            }
            else if (DurationType == enuDateDurationType.Months)
            {
                TargetDate = Date.AddMonths(Duration);
            }
            else if (DurationType == enuDateDurationType.Years)
            {
                TargetDate = Date.AddYears(Duration);
            }

            if (DateIsInclusive)
            {
                TargetDate = TargetDate.AddDays(-1);
            }

            return TargetDate;
        }

        #endregion
    }
}
