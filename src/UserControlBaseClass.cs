/*
 * User-control counterpart of CompositeControlBaseClass, with the same empty-string storage value
 * and do-nothing setter and highlight for derived controls to override.
 */
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI;


namespace IXNERIA.Utilities.Common
{
    public class UserControlBaseClass : UserControl, IControlBase
    {
        public virtual object GetStorageValue()
        {
            return "";
        }

        public virtual void SetStorageValue(object value)
        {
        }

        public virtual void HighlightControl()
        {
        }
    }
}
