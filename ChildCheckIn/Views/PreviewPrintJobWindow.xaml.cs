/*
 * Code-behind for a print dialog that passes every property through to a view model it creates and
 * uses as its data context. Write-only setters hand input such as badges, print elements and
 * display flags to the view model. Printed, ReportChoice and the window bounds can be read back
 * from the view model after the dialog closes. The Print button asks the view model to print and
 * then closes the window. Help opens a topic in one help file, chosen by the report choice.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using ChildCheckIn.ViewModels;
using ChildCheckIn.Interfaces;
using System.Windows.Forms;

namespace ChildCheckIn.Views
{
	public partial class PreviewPrintJobWindow
    {
        private readonly PreviewPrintJobViewModel _vm = new PreviewPrintJobViewModel();

        /// <summary>
        /// These setters have no getter, so this input can only be read back through the view
        /// model.
        /// </summary>
        public List<IBadge> BadgeList { set { _vm.BadgeList = value; } }
        public bool DisplayNumCopies { set { _vm.DisplayNumCopies = value; } }
        public bool DisplayPrintOption{ set { _vm.DisplayPrintOption = value; } }
        public string PrintButtonTooltip { set { _vm.PrintButtonTooltip = value; } }
        public List<UIElement> PrintList { set { _vm.PrintList = value; } }
        public bool Printed { get { return _vm.Printed; } }
        public ReportChoice ReportChoice { get { return _vm.ReportChoice; } set { _vm.ReportChoice = value; } }
        public double WindowHeight { get { return _vm.WindowHeight; } set { _vm.WindowHeight = value; } }
        public double WindowLeft { get { return _vm.WindowLeft; } set { _vm.WindowLeft = value; } }
        public double WindowTop { get { return _vm.WindowTop; } set { _vm.WindowTop = value; } }
        public double WindowWidth { get { return _vm.WindowWidth; } set { _vm.WindowWidth = value; } }

		public PreviewPrintJobWindow()
		{
			InitializeComponent();

            DataContext = _vm;
            _vm.View = this;
        }

        private void HelpButtonClick(object sender, RoutedEventArgs e)
        {
            // FamilyInfoForm opens the family form topic, and any other report choice falls back
            // to the badge printing topic.
            if (ReportChoice == ReportChoice.FamilyInfoForm)
                Help.ShowHelp(null, "ChildCheckIn.chm", HelpNavigator.Topic, "PrintFamilyInfoForm.html");
            else
                Help.ShowHelp(null, "ChildCheckIn.chm", HelpNavigator.Topic, "BatchPrintBadges.htm");
        }

        private void PrintButtonClick(object sender, RoutedEventArgs e)
        {
            // Close only runs once Print returns, and the caller learns the outcome by reading
            // Printed.
            _vm.Print();
            Close();
        }

        private void WindowActivated(object sender, EventArgs e)
        {
            // Clears any wait cursor left by the caller, which would otherwise stay over this
            // window; null gives every control its own cursor again.
            Mouse.OverrideCursor = null;
        }

        private void WindowLoaded(object sender, RoutedEventArgs e)
        {
            // UpdateLayout makes sure measure and arrange have run for the content after loading.
            UpdateLayout();
        }
	}
}
