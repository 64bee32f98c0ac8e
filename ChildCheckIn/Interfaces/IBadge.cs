/*
 * A printable badge with change notifications, exposing the element to print, whether to print a
 * barcode, and the child, family, worker and children it carries.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using ChildCheckIn.Models;

namespace ChildCheckIn.Interfaces
{
    public interface IBadge : INotifyPropertyChanged
    {
        bool PrintBarcode { get; }
        UIElement UIElementToPrint { get; }
        ChildModel BadgeChildModel { get; set; }
        FamilyModel BadgeFamilyModel { get; set; }
        WorkerModel BadgeWorkerModel { get; set; }
        List<ChildModel> ChildList { get; set; }
    }
}
