// Stand-in for the ComponentOne schedule date list: the dates a C1Calendar shows as selected.
using System;
using System.Collections.ObjectModel;

namespace C1.WPF.Schedule
{
    public class DateList : ObservableCollection<DateTime>
    {
    }
}
