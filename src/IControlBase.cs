/*
 * Contract that lets SessionStorageUtility save, restore and highlight a custom control.
 */
namespace IXNERIA.Utilities.Common
{
    public interface IControlBase
    {
        object GetStorageValue();
        void SetStorageValue(object value);
        void HighlightControl();
    }
}
