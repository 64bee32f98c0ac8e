// Stand-in for the ComponentOne numeric box: a text box that holds a whole number in Value.
using System.Globalization;
using System.Windows;
using System.Windows.Controls;

namespace C1.WPF
{
    public class C1NumericBox : TextBox
    {
        public static readonly DependencyProperty ValueProperty = DependencyProperty.Register(
            "Value", typeof(double), typeof(C1NumericBox),
            new FrameworkPropertyMetadata(0d, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnValueChanged));

        public double Value
        {
            get { return (double)GetValue(ValueProperty); }
            set { SetValue(ValueProperty, value); }
        }

        public C1NumericBox()
        {
            Text = "0";
        }

        private static void OnValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var box = (C1NumericBox)d;
            string text = ((double)e.NewValue).ToString(CultureInfo.CurrentCulture);
            if (box.Text != text)
            {
                box.Text = text;
            }
        }

        protected override void OnTextChanged(TextChangedEventArgs e)
        {
            base.OnTextChanged(e);
            double value;
            if (double.TryParse(Text, NumberStyles.Number, CultureInfo.CurrentCulture, out value) && value != Value)
            {
                Value = value;
            }
        }
    }
}
