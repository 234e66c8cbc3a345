/*
 * Gives composite server controls do-nothing defaults for the IControlBase members, so a derived
 * control overrides only the storage or highlight behaviour it needs.
 */
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI;


namespace IXNERIA.Utilities.Common
{
    public class CompositeControlBaseClass : CompositeControl, IControlBase
    {
        /// <summary>
        /// Without an override, SessionStorageUtility stores this empty string for the control, and
        /// restoring hands it back to the empty SetStorageValue.
        /// </summary>
        public virtual object GetStorageValue()
        {
            return "";
        }

        public virtual void SetStorageValue(object parStrVal)
        {
            //Virtual method so that inheriting controls can implement their own logic
            //Empty Method here so that level inheriting control does not have to put the method unneccessarily.
        }

        public virtual void HighlightControl()
        {
            //Virtual method so that inheriting controls can implement their own logic
            //Empty Method here so that level inheriting control does not have to put the method unneccessarily.
        }
    }
}
