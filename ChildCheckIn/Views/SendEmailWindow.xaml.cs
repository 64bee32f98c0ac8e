using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using ChildCheckIn.ViewModels;

namespace ChildCheckIn.Views
{
	/// <summary>
	/// Interaction logic for SendEmailWindow.xaml
	/// </summary>
	public partial class SendEmailWindow
	{
		#region Data members

		private readonly SendEmailViewModel _vm = new SendEmailViewModel();

		/// <summary>
		/// True while a Ctrl shortcut toggles a font flag, so any selection-change handling during
		/// that toggle is skipped.
		/// </summary>
		private bool _settingFont;

		#endregion

		#region Methods

		public SendEmailWindow()
		{
			InitializeComponent();

			DataContext = _vm;
			_vm.View = this;
		}

		#region Event handlers

		private void SendEmailWindowLoaded(object sender, RoutedEventArgs e)
		{
			_vm.Initialize();
		}

		private void CancelButtonClick(object sender, RoutedEventArgs e)
		{
			_vm.CancelSend();
			// CancelSend runs here and then again from WindowClosing, because Close raises the
			// Closing event.
			DialogResult = false;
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
			System.Windows.Forms.Help.ShowHelp(null, @"ChildCheckIn.chm", System.Windows.Forms.HelpNavigator.Topic, @"SendEmail.html");
		}

		private void MessageKeyUp(object sender, KeyEventArgs e)
		{
			if (!Keyboard.IsKeyDown(Key.LeftCtrl) && !Keyboard.IsKeyDown(Key.RightCtrl))
				return;

			_settingFont = true;
			if (e.Key == Key.B)
				_vm.IsBold = !_vm.IsBold;
			else if (e.Key == Key.I)
				_vm.IsItalics = !_vm.IsItalics;
			else if (e.Key == Key.U)
				_vm.IsUnderline = !_vm.IsUnderline;
			_settingFont = false;
		}

		private void MessageSelectionChanged(object sender, EventArgs e)
		{
			if (Message.Selection == null || _settingFont || _vm.IgnoreMessageChangedEvent)
				return;

			// This flag is raised while values are copied from the selection and lowered at the
			// end, so the view model can tell these assignments apart from the user's own font
			// choices.
			_vm.IgnoreFontSelections = true;
			if (Message.Selection.FontFamily != null)
				_vm.SelectedFont = _vm.FontList.FirstOrDefault(font => font.Source == Message.Selection.FontFamily.Source);
			// A selection with mixed sizes can report no size, and 12 is used in that case.
			_vm.SelectedFontSize = Message.Selection.FontSize ?? 12;
			_vm.IsBold = Message.Selection.FontWeight == FontWeights.Bold;
			_vm.IsItalics = Message.Selection.FontStyle == FontStyles.Italic;
			_vm.IsUnderline = Message.Selection.TextDecorations != null;
			_vm.IgnoreFontSelections = false;
		}

		private void RemoveAttachmentButtonClick(object sender, RoutedEventArgs e)
		{
			_vm.RemoveAttachments();
		}

		private void SelectAttachmentButtonClick(object sender, RoutedEventArgs e)
		{
			_vm.PromptForAttachments();
		}

		private void SelectRecipientsButtonClick(object sender, RoutedEventArgs e)
		{
			_vm.SelectRecipients();
		}

		private void SendButtonClick(object sender, RoutedEventArgs e)
		{
			_vm.SendTheMessage();
		}

		private void WindowClosing(object sender, CancelEventArgs e)
		{
			_vm.CancelSend();
		}
		#endregion

		#endregion
	}
}
