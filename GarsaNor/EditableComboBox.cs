using System.Windows.Controls;

namespace GarsaNor
{
    /// <summary>
    /// A combo box whose text can be typed as well as chosen from its list.
    /// </summary>
    public class EditableComboBox : ComboBox
    {
        public EditableComboBox()
        {
            IsEditable = true;
        }
    }
}
