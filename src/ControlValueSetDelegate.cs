/*
 * Signature of SessionStorageUtility.ControlValueSet handlers, which receive the restored
 * control's ID.
 */
namespace IXNERIA.Utilities.Common
{
    public delegate void ControlValueSetDelegate(object sender, ControlValueSetEventArgs e);
}
