/*
 * The text box that the library's Windows Forms controls, such as TimeMaskedEdit, derive from.
 */
using System.Windows.Forms;

namespace UtilityLibrary.WinControls
{
	public class TextBoxEx : TextBox
	{
	}
}
