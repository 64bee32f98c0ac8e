using System.Collections.Generic;
using System.Windows;
using ChildCheckIn.Models;
using ChildCheckIn.ViewModels;

namespace ChildCheckIn.Views
{
	/// <summary>
	/// Lists the families whose guardian has a new worker's name, so that the worker's address,
	/// phones and e-mail can be copied from the chosen one.
	/// </summary>
	public partial class MatchWorkerToFamilyInfoWindow
	{
		private readonly MatchWorkerToFamilyViewModel _vm = new MatchWorkerToFamilyViewModel();


		public MatchWorkerToFamilyInfoWindow()
		{
			InitializeComponent();
			DataContext = _vm;
			_vm.View = this;
		}


		/// <summary>
		/// Callers set the families to choose from before showing the dialog.
		/// </summary>
		public List<FamilyModel> FamilyList
		{
			set { _vm.FamilyList = value; }
		}


		/// <summary>
		/// The family chosen, read after the dialog returns true.
		/// </summary>
		public FamilyModel SelectedFamily
		{
			get { return _vm.SelectedFamilyModel; }
		}


		private void CancelButtonClick(object sender,
		                               RoutedEventArgs e)
		{
			DialogResult = false;
			Close();
		}


		private void MatchWorkerToFamilyInfoWindowLoaded(object sender,
		                                                 RoutedEventArgs e)
		{
			// The first family starts selected.
			_vm.Initialize();
		}


		private void OkButtonClick(object sender,
		                           RoutedEventArgs e)
		{
			// Without a family there is nothing to copy, so OK then stays open.
			if (SelectedFamily == null)
			{
				return;
			}
			DialogResult = true;
			Close();
		}
	}
}
