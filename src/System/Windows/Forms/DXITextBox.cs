using System.Windows.Forms;

namespace System.Windows.Forms
{
    public class DXITextBox : TextBox
    {
        /// <summary>
        /// Every key, including Tab, arrows and Enter, goes to the box instead of dialog
        /// navigation.
        /// </summary>
        protected override bool IsInputKey(Keys keyData)
        {
            return true;
        }
    }

    public class DXIListView : ListView
    {
        /// <summary>
        /// Every key goes to the list, as in DXITextBox.
        /// </summary>
        protected override bool IsInputKey(Keys keyData)
        {
            return true;
        }
    }
}
