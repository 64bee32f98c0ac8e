using System.Windows.Controls;

namespace GarsaNor
{
    /// <summary>
    /// The text box the library's windows use for their entry fields.
    /// </summary>
    public class TextBoxEx : TextBox
    {
    }
}
