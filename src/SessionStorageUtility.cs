/*
 * Saves chosen controls' values from a page into the ASP.NET session and puts them back later, and
 * also keeps arbitrary keyed values. All instances in a session share one case-insensitive
 * dictionary of screens, each screen holding its own case-insensitive key/value dictionary, and
 * only one screen is kept at a time. Control values are converted to text and encrypted with the
 * GUID-keyed helper on the way in, then decrypted on the way out; StoreValue and GetValue keep
 * objects as they are. Restoring raises ControlValueSet for some control kinds so the page can
 * react.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Xml.Linq;

namespace IXNERIA.Utilities.Common
{
    /** Purpose: A utility to perform session storage and recovery on controls on a page
    **/
    public class SessionStorageUtility
    {
        #region "Class Level Variables"

        /// <summary>
        /// Its Guidkey is set from the constructor's GUID, so restoring reads stored text through
        /// whatever GUID the restoring instance was given.
        /// </summary>
        MWIPWD.clsMWIPWD objclsMWIPWD = new MWIPWD.clsMWIPWD();

        #endregion
        /// <summary>
        /// Raised only for TextBox, DropDownList, CheckBox and IControlBase targets; radio buttons,
        /// radio lists and checkbox lists are set without it.
        /// </summary>
        public event ControlValueSetDelegate ControlValueSet;

        string _UniqueId;

        string _GUID;

        /// <summary>
        /// A fixed key, so every instance in the session reads and writes the same StorageList.
        /// </summary>
        string SessionKey = "__StorageUtilDynamicSessionStorageList";

        #region "Constructor"

        /**Default Constructor - Instance initialization is not allowed by defult constructor.
        Thus initialized private (reached at compiled and intellisence level*/
        
        /** UniqueID -- Gives the uniqueness to the Class instance in the Session.
         * The Class instance is saved onto the Session with the UniquID enclosed with 
         * "__StorageUtilDynamicSessionStorageList.  
         */        
        private SessionStorageUtility()
        {
        }

        public SessionStorageUtility(string UniqueID, string GUID)
            : this()
        {
            this._UniqueId = UniqueID;
            this._GUID = GUID;
            objclsMWIPWD.Guidkey = GUID;
        }

        #endregion

        #region "Properties"

        /**Session Level variable
         * Provides Session level variable
         */
        private Dictionary<string, Dictionary<string, object>> StorageList
        {
            get
            {
                // Created on first use; needs a current request with session state, since
                // HttpContext.Current and its Session are read directly.
                if (HttpContext.Current.Session[SessionKey] == null)
                {
                    var list = new Dictionary<string, Dictionary<string, object>>(StringComparer.InvariantCultureIgnoreCase);
                    HttpContext.Current.Session[SessionKey] = list;
                }
                return (Dictionary<string, Dictionary<string, object>>)HttpContext.Current.Session[SessionKey];
            }
        }

        /** UniqueId gives the operating screen name*/
        private string UniqueId
        {
            get
            {
                return this._UniqueId;
            }
        }

        private string GUID
        {
            get
            {
                return this._GUID;
            }
        }

        #endregion

        #region "Private Methods"

        /** GetInternalDictonary method returns Dictionary object to store & retrieve 
         * key-value pairs on to the storage
         */
        private Dictionary<string, object> GetInternalDictionary()
        {
            // Switching screens wipes everything: with entries under "ScreenA", the first access
            // under "ScreenB" clears ScreenA's values before creating ScreenB's dictionary.
            if (!StorageList.ContainsKey(UniqueId))
            {
                StorageList.Clear();
                StorageList[UniqueId] = new Dictionary<string, object>(StringComparer.InvariantCultureIgnoreCase);
            }
            return StorageList[UniqueId];
        }

        /// <summary>
        /// Produces what StoreControlValues converts to text: strings for text and list selections,
        /// and booleans (written "True"/"False") for RadioButton and CheckBox. A null control, such
        /// as an ID that FindControl missed, or a control of none of these kinds gives an empty
        /// string.
        /// </summary>
        private object GetControlValue(Control control)
        {
            if (control == null)
            {
                return string.Empty;
            }

            if (control is TextBox)
            {
                return ((TextBox)control).Text;
            }
            if (control is DropDownList)
            {
                return ((DropDownList)control).SelectedValue;
            }
            if (control is RadioButton)
            {
                return ((RadioButton)control).Checked;
            }
            if (control is RadioButtonList)
            {
                return ((RadioButtonList)control).SelectedValue;
            }
            if (control is CheckBox)
            {
                return ((CheckBox)control).Checked;
            }
            if (control is CheckBoxList)
            {
                // Selected values are joined with a trailing comma, so items "1" and "3" selected
                // give "1,3,".
                StringBuilder builder = new StringBuilder();

                foreach (ListItem item in ((CheckBoxList)control).Items)
                {
                    if (item.Selected)
                    {
                        builder.Append(item.Value + ",");
                    }
                }

                return builder.ToString();
            }
            if (control is IControlBase)
            {
                return ((IControlBase)control).GetStorageValue();
            }

            return string.Empty;
        }

        /// <summary>
        /// Receives the decrypted text; Convert.ToBoolean turns "True"/"False" back into the
        /// checked state. Because RadioButton derives from CheckBox, its earlier branch is what
        /// keeps radio buttons from raising the event.
        /// </summary>
        private void SetControlValue(Control control, object value)
        {
            if (control == null)
            {
                return;
            }

            bool isSupported = false;
            
            if (control is TextBox)
            {
                ((TextBox)control).Text = value.ToString();
                isSupported = true;
            }
            else
            if (control is DropDownList)
            {
                ((DropDownList)control).SelectedValue = value.ToString();
                isSupported = true;
            }
            else
                if (control is RadioButton)
                {
                    ((RadioButton)control).Checked = Convert.ToBoolean(value);
                }
                else
                    if (control is RadioButtonList)
                    {
                        ((RadioButtonList)control).SelectedValue = value.ToString();
                    }
                    else
                        if (control is CheckBox)
                        {
                            ((CheckBox)control).Checked = Convert.ToBoolean(value);
                            isSupported = true;
                        }
                        else
                            if (control is CheckBoxList)
                            {
                                // Splitting "1,3," gives "1", "3" and an empty piece; the selection
                                // is cleared, then matching items are selected.
                                string checkedValues = value.ToString();
                                string[] items = checkedValues.Split(',');
                                ((CheckBoxList)control).ClearSelection();

                                foreach (string item in items)
                                {
                                    foreach ( ListItem li in ((CheckBoxList)control).Items )
                                    {
                                        if ( li.Value == item )
                                        {
                                            li.Selected = true;
                                        }
                                    }
                                }
                            }
                            else
                               if (control is IControlBase)
                               {
                                   ((IControlBase)control).SetStorageValue(value);
                                    isSupported = true;
                                }

            //Call the registered delegates in the client program
            if (isSupported && ControlValueSet != null)
            {
                // Handlers get the control's ID, not its value, and run after the value has been
                // set.
                ControlValueSet.Invoke(this, new ControlValueSetEventArgs(control.ID));
            }
        }
        #endregion

        #region "Public Methods"

        /** StoreControlValues -- Stores identified control values.
         * controlIDs are identified and stores the control values onto
         * the Dynamic storage by means of Key-value pair
         */
        public void StoreControlValues(Page page, List<string> controlIds)
        {
            // FindControl searches only the page's own naming container; an ID it does not find
            // still gets an entry, the encrypted form of an empty string, which replaces any older
            // value.
            var storage = GetInternalDictionary();
            foreach (string controlId in controlIds)
            {
                storage[controlId] = objclsMWIPWD.EncryptData(Convert.ToString(GetControlValue(page.FindControl(controlId))));//No need of Generating new ID here for encryption, as controlID will be unique within the page, in most cases the page is master page & control is of master page (we dont support it)
            }
        }

       /** RestoreControlValues -- Restores identified controls with the values 
        * stored within the Dynamic Storage
        */ 
        public void RestoreControlValues(Page page, List<string> controlIds)
        {
            var storage = GetInternalDictionary();
            foreach (string controlId in controlIds)
            {
                // IDs that were never stored are skipped, so those controls keep their current
                // values.
                if (storage.ContainsKey(controlId))
                {
                    SetControlValue(page.FindControl(controlId), objclsMWIPWD.DecryptData(Convert.ToString(storage[controlId])));//No need of Generating new ID here for decryption, as controlID will be unique within the page, in most cases the page is master page & control is of master page (we dont support it)
                }
            }
        }

        public void StoreValue(string key, object value)
        {
            var storage = GetInternalDictionary();
            // Stored unencrypted and in the same dictionary as control entries, so a key matching
            // a control ID, in any letter case, replaces that control's saved value.
            storage[key] = value;
        }

        /// <summary>
        /// Returns empty string ("") if key not found
        /// </summary>
        public object GetValue(string key)
        {
            // Like every access here, this may first clear other screens' storage; a control entry
            // read this way comes back still encrypted.
            var storage = GetInternalDictionary();
            if (storage.ContainsKey(key))
            {
                return storage[key];
            }
            return string.Empty;
        }

        public void ClearStorage(string UniqueKey)
        {
            // Removes one screen's slot by name, ignoring letter case; an unknown name does
            // nothing, and the next access for that screen starts with an empty dictionary.
            this.StorageList.Remove(UniqueKey);
        }
        #endregion
    }
}
