// Stand-in for the Extended WPF Toolkit time picker: a text box that shows and parses a time of day in
// Value.
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;

namespace Xceed.Wpf.Toolkit
{
    public class TimePicker : TextBox
    {
        public static readonly DependencyProperty ValueProperty = DependencyProperty.Register(
            "Value", typeof(DateTime?), typeof(TimePicker),
            new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnValueChanged));

        // Set while typed text updates Value, so the text being typed is not rewritten.
        private bool _isTyping;

        public DateTime? Value
        {
            get { return (DateTime?)GetValue(ValueProperty); }
            set { SetValue(ValueProperty, value); }
        }

        private static void OnValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var picker = (TimePicker)d;
            var value = (DateTime?)e.NewValue;
            string text = value.HasValue ? value.Value.ToString("t", CultureInfo.CurrentCulture) : "";
            if (!picker._isTyping && picker.Text != text)
            {
                picker.Text = text;
            }
        }

        // The typed time keeps the date part of the current value, as the toolkit's picker does.
        protected override void OnTextChanged(TextChangedEventArgs e)
        {
            base.OnTextChanged(e);
            DateTime time;
            if (DateTime.TryParse(Text, CultureInfo.CurrentCulture, DateTimeStyles.NoCurrentDateDefault, out time))
            {
                DateTime value = (Value ?? DateTime.Today).Date + time.TimeOfDay;
                if (value != Value)
                {
                    _isTyping = true;
                    Value = value;
                    _isTyping = false;
                }
            }
        }
    }
}
