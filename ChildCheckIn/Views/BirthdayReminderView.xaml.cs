/*
 * A dialog window that keeps its state in a BirthdayReminderViewModel it creates itself. The
 * window uses that view model as its data context and gives it a back reference. RecipientList and
 * SelectedCard pass straight through to the view model.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;
using ChildCheckIn.ViewModels;

namespace ChildCheckIn.Views
{
	/// <summary>
	/// Interaction logic for BirthdayReminderView.xaml
	/// </summary>
	public partial class BirthdayReminderView : Window
	{
		#region Methods

		public BirthdayReminderView()
		{
			InitializeComponent();

			DataContext = _vm;
			_vm.View = this;
		}

		#region event handlers

		private void DisplayBirthdayCardsScreenButtonClick(object sender, RoutedEventArgs e)
		{
			// Setting DialogResult to true makes ShowDialog return true, which sets this button
			// apart from other ways of closing.
			DialogResult = true;
			Close();
		}

		/// <summary>
		/// Opens help file to topic associated with this dialog
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		[SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "1", Justification = "Not needed")]
		private void HelpButtonClick(object sender, RoutedEventArgs e)
		{
			System.Windows.Forms.Help.ShowHelp(null, @"ChildCheckIn.chm", System.Windows.Forms.HelpNavigator.Topic, @"SetupPreferences.htm");
		}

		#endregion

		#endregion

		#region Properties

		public List<Models.CardModel> RecipientList
		{
			get { return _vm.RecipientList; }
			set { _vm.RecipientList = value; }
		}

		public String SelectedCard
		{
			get { return _vm.SelectedCard; }
			set { _vm.SelectedCard = value; }
		}

		#endregion

		#region Data members

		/// <summary>
		/// The field initializer creates the view model before the constructor runs, so the
		/// pass-through properties work even before the window is shown.
		/// </summary>
		private readonly BirthdayReminderViewModel _vm = new BirthdayReminderViewModel();

		#endregion

	}
}
