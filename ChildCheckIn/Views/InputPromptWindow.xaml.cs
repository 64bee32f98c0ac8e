using System.Windows;

namespace ChildCheckIn.Views
{
    /// <summary>
    /// A small dialog that asks for one line of text, such as the activation code or a new family
    /// or worker ID. The caller sets Title, Prompt and Value, and reads Value after ShowDialog
    /// returns true.
    /// </summary>
    public partial class InputPromptWindow
    {
        public InputPromptWindow()
        {
            InitializeComponent();
        }

        public string Prompt
        {
            get { return PromptText.Text; }
            set { PromptText.Text = value; }
        }

        public string Value
        {
            get { return ValueText.Text; }
            set { ValueText.Text = value; }
        }

        private void OkButtonClick(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
            Close();
        }

        private void WindowLoaded(object sender, RoutedEventArgs e)
        {
            ValueText.Focus();
            ValueText.SelectAll();
        }
    }
}
