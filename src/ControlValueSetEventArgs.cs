/*
 * Carries the ID of the control that SessionStorageUtility has just restored, for handlers of its
 * ControlValueSet event.
 */
using System;

namespace IXNERIA.Utilities.Common
{
    public class ControlValueSetEventArgs : EventArgs
    {
        private string _ControlId;

        public string ControlId
        {
            get { return _ControlId; }
        }

        private ControlValueSetEventArgs()
        {
        }

        public ControlValueSetEventArgs(string ControlId)
        {
            _ControlId = ControlId;
        }
    }
}
