/*
 * A dialog for choosing e-mail recipients, with all list state held in its own
 * SelectEmailRecipientsViewModel. Its buttons switch the view model between the parents list and
 * the workers list, and select or clear every entry. The Loaded event starts the view model's
 * initialization. OK has the view model build the recipient list and then closes with a true
 * result.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;
using ChildCheckIn.ViewModels;

namespace ChildCheckIn.Views
{
	/// <summary>
	/// Interaction logic for SelectEmailRecipientsWindow.xaml
	/// </summary>
	public partial class SelectEmailRecipientsWindow
	{
		#region Methods

		public SelectEmailRecipientsWindow()
		{
			InitializeComponent();

			DataContext = _vm;
			_vm.View = this;
		}

		#region Event handlers

		private void WindowLoaded(Object sender, RoutedEventArgs e)
		{
			// This runs once the window has loaded, after the constructor has already given the
			// view model its View reference.
			_vm.Initialize();
		}

		private void CancelButtonClick(object sender, RoutedEventArgs e)
		{
			// Cancel returns false without building the recipient list.
			DialogResult = false;
			Close();
		}

		private void FamiliesButtonClick(object sender, RoutedEventArgs e)
		{
			_vm.SelectedListType = ListType.Parents;
		}

		/// <summary>
		/// Opens help file to topic associated with this dialog
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		[SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "1", Justification = "Not needed")]
		private void HelpButtonClick(object sender, RoutedEventArgs e)
		{
			System.Windows.Forms.Help.ShowHelp(null, @"ChildCheckIn.chm", System.Windows.Forms.HelpNavigator.Topic, @"SendEmail.html");
		}

		private void OkButtonClick(object sender, RoutedEventArgs e)
		{
			// The list is built before DialogResult is set, so SelectedRecipientAddresses is ready
			// when ShowDialog returns.
			_vm.BuildRecipientList();
			DialogResult = true;
			Close();
		}

		private void WorkersButtonClick(object sender, RoutedEventArgs e)
		{
			_vm.SelectedListType = ListType.Workers;
		}

		private void SelectAllLinkClicked(object sender, RoutedEventArgs e)
		{
			_vm.SelectOrUnselectAll(true);
		}

		private void UnselectAllLinkClicked(object sender, RoutedEventArgs e)
		{
			_vm.SelectOrUnselectAll(false);
		}
		#endregion

		#endregion

		#region Properties

		public String SelectedRecipientAddresses
		{
			get { return _vm.SelectedRecipientAddresses; }
			set { _vm.SelectedRecipientAddresses = value; }
		}

		#endregion

		#region Data members

		private readonly SelectEmailRecipientsViewModel _vm = new SelectEmailRecipientsViewModel();
		#endregion

	}
}
