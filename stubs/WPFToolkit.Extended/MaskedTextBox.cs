// Stand-in for the Extended WPF Toolkit masked text box: a text box that keeps its Text in the shape of
// Mask, where '0' is a place for a digit and any other character is shown as it is; a place not yet typed
// shows "_", so Text reads e.g. "(555) 123-4567" or "(555) ___-____".
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Xceed.Wpf.Toolkit
{
    public class MaskedTextBox : TextBox
    {
        private const char PromptChar = '_';

        public static readonly DependencyProperty MaskProperty = DependencyProperty.Register(
            "Mask", typeof(string), typeof(MaskedTextBox), new FrameworkPropertyMetadata("", OnMaskChanged));

        public string Mask
        {
            get { return (string)GetValue(MaskProperty); }
            set { SetValue(MaskProperty, value); }
        }

        private static void OnMaskChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((MaskedTextBox)d).ApplyMask();
        }

        // Text set from the binding, pasted or cut is put back in the shape of the mask.
        protected override void OnTextChanged(TextChangedEventArgs e)
        {
            base.OnTextChanged(e);
            ApplyMask();
        }

        // A typed digit fills the next place from the caret on, after the selected places are cleared;
        // anything else typed is left out.
        protected override void OnPreviewTextInput(TextCompositionEventArgs e)
        {
            if (string.IsNullOrEmpty(Mask))
            {
                base.OnPreviewTextInput(e);
                return;
            }
            e.Handled = true;
            if (!e.Text.Any(char.IsDigit))
            {
                return;
            }
            char[] text = ClearPlaces(SelectionStart, SelectionLength);
            int index = NextPlace(SelectionStart, 1);
            foreach (char digit in e.Text.Where(char.IsDigit))
            {
                if (index == Mask.Length)
                {
                    break;
                }
                text[index] = digit;
                index = NextPlace(index + 1, 1);
            }
            SetText(new string(text), index);
        }

        // Backspace clears the place before the caret, Delete the one after it, either the selected places.
        protected override void OnPreviewKeyDown(KeyEventArgs e)
        {
            if ((e.Key == Key.Back || e.Key == Key.Delete) && !string.IsNullOrEmpty(Mask))
            {
                e.Handled = true;
                int start = SelectionStart;
                int length = SelectionLength;
                if (length == 0)
                {
                    start = e.Key == Key.Back ? NextPlace(start - 1, -1) : NextPlace(start, 1);
                    length = 1;
                }
                if (start >= 0 && start < Mask.Length)
                {
                    SetText(new string(ClearPlaces(start, length)), start);
                }
                return;
            }
            base.OnPreviewKeyDown(e);
        }

        // A text already in the shape of the mask keeps its places; any other text keeps its digits, in order.
        private void ApplyMask()
        {
            if (string.IsNullOrEmpty(Mask))
            {
                return;
            }
            string current = Text;
            bool fits = current.Length == Mask.Length && Enumerable.Range(0, Mask.Length).All(i =>
                IsPlace(i) ? current[i] == PromptChar || char.IsDigit(current[i]) : current[i] == Mask[i]);
            string places = new string(current.Where((c, i) => fits ? IsPlace(i) : char.IsDigit(c)).ToArray());
            var text = new StringBuilder();
            int next = 0;
            foreach (char c in Mask)
            {
                text.Append(c != '0' ? c : next < places.Length ? places[next++] : PromptChar);
            }
            string masked = text.ToString();
            if (masked != current)
            {
                int prompt = masked.IndexOf(PromptChar);
                SetText(masked, prompt < 0 ? masked.Length : prompt);
            }
        }

        private bool IsPlace(int index)
        {
            return Mask[index] == '0';
        }

        // The first place from index on, going by step; -1 or Mask.Length when there is none.
        private int NextPlace(int index, int step)
        {
            while (index >= 0 && index < Mask.Length && !IsPlace(index))
            {
                index += step;
            }
            return index;
        }

        private char[] ClearPlaces(int start, int length)
        {
            char[] text = Text.ToCharArray();
            for (int i = start; i < start + length && i < text.Length; i++)
            {
                text[i] = IsPlace(i) ? PromptChar : text[i];
            }
            return text;
        }

        private void SetText(string text, int caretIndex)
        {
            Text = text;
            CaretIndex = caretIndex;
        }
    }
}
