/*
 * Code-behind that forwards the recipient list window's button and link clicks to a
 * CardParametersViewModel. The view model is taken from the window's DataContext when the window
 * loads, so every handler works on the instance that the opener supplied. Preview and print each
 * save settings afterwards.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using ChildCheckIn.ViewModels;
using Application = System.Windows.Application;
using MessageBox = System.Windows.MessageBox;

namespace ChildCheckIn.Views
{
    /// <summary>
    /// Interaction logic for RecipientListWindow.xaml
    /// </summary>
    public partial class RecipientListWindow
    {
        /// <summary>
        /// Starts as a fresh instance so the field is never unassigned before load; WindowLoaded
        /// replaces it.
        /// </summary>
        private CardParametersViewModel _vm = new CardParametersViewModel();

        public RecipientListWindow()
        {
            InitializeComponent();
        }

        private void WindowLoaded(object sender, RoutedEventArgs e)
        {
            // A DataContext of any other type makes this cast throw InvalidCastException.
            _vm = (CardParametersViewModel) DataContext;
        }

        private void LabelButtonClick(object sender, RoutedEventArgs e)
        {
            //This method takes the tag property of the Label button clicked and sets it to be the selected label in the viewmodel
            var labelButton = sender as Button;
            if (labelButton != null)
            {
                // The Tag goes through its string form, so a Tag of 3 or "3" both select label 3;
                // a non-numeric Tag throws FormatException.
                _vm.SelectedLabel = Convert.ToInt32(labelButton.Tag.ToString());
            }
        }

        /// <summary>
        /// Any MailType other than Birthday or MailingLabels falls through to the miss-you topic.
        /// </summary>
        private void HelpButtonClick(object sender, RoutedEventArgs e)
        {
            //Launches different help depending on the type of mail setup being performed
            if (_vm.TypeOfCard == MailType.Birthday)
                System.Windows.Forms.Help.ShowHelp(null, "ChildCheckIn.chm", System.Windows.Forms.HelpNavigator.Topic, "BirthdayCardsAndLabels.htm");
            else if (_vm.TypeOfCard == MailType.MailingLabels)
                System.Windows.Forms.Help.ShowHelp(null, "ChildCheckIn.chm", System.Windows.Forms.HelpNavigator.Topic, "MailingLabels.htm");
            else
                System.Windows.Forms.Help.ShowHelp(null, "ChildCheckIn.chm", System.Windows.Forms.HelpNavigator.Topic, "MissYouCardsAndLabels.htm");
            
        }

        private void PreviewCardsPreviewButtonClick(object sender, RoutedEventArgs e)
        {
            _vm.Preview();
            // Settings are saved only after Preview returns, so an exception in Preview skips the
            // save.
            _vm.SaveSettings();
        }

        private void PrintCardsButtonClick(object sender, RoutedEventArgs e)
        {
            _vm.Print();
            // Same order as preview: settings are saved only once Print returns.
            _vm.SaveSettings();
        }

        private void SelectAllLinkClicked(object sender, RoutedEventArgs e)
        {
            // The flag picks the action: true selects all recipients, false (below) clears them.
            _vm.SelectOrUnselectAll(true);
        }

        private void UnselectAllLinkClicked(object sender, RoutedEventArgs e)
        {
            _vm.SelectOrUnselectAll(false);
        }

     
    }
}
