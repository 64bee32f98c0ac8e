// Stand-in for the ComponentOne schedule calendar: a read-only WPF Calendar that shows the month of
// MinDate to MaxDate with SelectedDates marked. Clicks reach this control (MouseLeftButtonUp), not
// the calendar underneath, so the user cannot change the marked dates.
using System;
using System.Collections.Specialized;
using System.Windows.Controls;
using System.Windows.Media;

namespace C1.WPF.Schedule
{
    public class C1Calendar : ContentControl
    {
        private readonly Calendar _calendar = new Calendar { SelectionMode = CalendarSelectionMode.MultipleRange, IsHitTestVisible = false };
        private DateList _selectedDates;

        public C1Calendar()
        {
            // A ContentControl's template draws no Background, so a transparent Border takes the
            // mouse: clicks and the ToolTip reach this control, not the calendar underneath.
            Content = new Border { Background = Brushes.Transparent, Child = _calendar };
            SelectedDates = new DateList();
        }

        public DateTime MaxDate
        {
            get { return _calendar.DisplayDateEnd ?? DateTime.MaxValue; }
            set { _calendar.DisplayDateEnd = value; }
        }

        public DateTime MinDate
        {
            get { return _calendar.DisplayDateStart ?? DateTime.MinValue; }
            set
            {
                _calendar.DisplayDateStart = value;
                _calendar.DisplayDate = value;
            }
        }

        public DateList SelectedDates
        {
            get { return _selectedDates; }
            set
            {
                if (_selectedDates != null)
                {
                    _selectedDates.CollectionChanged -= SelectedDatesChanged;
                }
                _selectedDates = value ?? new DateList();
                _selectedDates.CollectionChanged += SelectedDatesChanged;
                SelectedDatesChanged(this, null);
            }
        }

        private void SelectedDatesChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            _calendar.SelectedDates.Clear();
            foreach (var date in _selectedDates)
            {
                _calendar.SelectedDates.Add(date);
            }
        }
    }
}
