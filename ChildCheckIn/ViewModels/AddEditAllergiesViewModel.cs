/*
 * Holds the child whose allergies are added or edited, plus its window, and reports each change of
 * the selected child.
 */
using ChildCheckIn.Views;
using ChildCheckIn.Models;
using System.Windows;
using GarsaNor;

namespace ChildCheckIn.ViewModels
{
 class AddEditAllergiesViewModel : BindableClassBase
 {
  ChildModel _selectedChildModel;
  public ChildModel SelectedChildModel
  {
   get
   {
    return _selectedChildModel;
   }
   set
   {
    _selectedChildModel = value;
    // Fires on every assignment, even when the same child is set again.
    OnPropertyChanged("SelectedChildModel");
   }
  }

  public AddEditAllergiesWindow View { get; set; }
 }
}
