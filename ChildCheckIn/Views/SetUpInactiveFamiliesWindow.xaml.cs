/*
 * Code-behind for the window that deletes inactive families and workers: it binds a
 * SetUpInactiveFamiliesViewModel, gives it the window, and passes each click to it. The Families
 * and Workers buttons switch the view model's list between Parents and Workers, and both select
 * links call one shared method with true or false. OK closes with a true result only after the
 * settings save, while Cancel closes with false.
 */
using System.Windows;
using ChildCheckIn.ViewModels;
using System.Windows.Controls;
using System.Windows.Forms;

namespace ChildCheckIn.Views
{
  /// <summary>
  /// Window for deleting the inactive families after the specified number of weeks.
  /// </summary>
  public partial class SetUpInactiveFamiliesWindow
  {
    #region Fields

    private readonly SetUpInactiveFamiliesViewModel _vm = new SetUpInactiveFamiliesViewModel();

    #endregion

    #region Constructor

    /// <summary>
    /// Instantiates the SetUpInactiveFamiliesWindow Object.
    /// </summary>
    public SetUpInactiveFamiliesWindow()
    {
      InitializeComponent();

      DataContext = _vm;
      _vm.View = this;
    }

    #endregion //Constructor

    #region Methods

    private void WindowLoaded(object sender, RoutedEventArgs e)
    {
      // Initialize runs on Loaded, after the constructor has already set View.
      _vm.Initialize();
    }

    private void CancelButtonClick(object sender, RoutedEventArgs e)
    {
      // Cancel never calls SaveSettings, so settings entered here are not saved by this path.
      DialogResult = false;
      Close();
    }

    private void DeleteFamilyButtonClick(object sender, RoutedEventArgs e)
    {
      _vm.DeleteOneFamily();
    }

    private void DeleteNowButtonClick(object sender, RoutedEventArgs e)
    {
      _vm.DeleteInactiveFamiliesAndWorkers();
    }

    private void DeleteWorkerButtonClick(object sender, RoutedEventArgs e)
    {
      _vm.DeleteOneWorker();
    }

    private void FamiliesButtonClick(object sender, RoutedEventArgs e)
    {
      _vm.SelectedListType = ListType.Parents;
    }

    private void HelpButtonClick(object sender, RoutedEventArgs e)
    {
      Help.ShowHelp(null, "ChildCheckIn.chm", HelpNavigator.Topic, "DeleteFamiliesAndWorkers.htm");
    }

    /// <summary>
    /// When SaveSettings returns false, DialogResult stays unset and the window remains open;
    /// saving comes first because setting DialogResult ends a modal dialog.
    /// </summary>
    private void OkButtonClick(object sender, RoutedEventArgs e)
    {
      if(_vm.SaveSettings())
      {
        DialogResult = true;
        Close();
      }
    }

    private void RefreshInactiveStatusButtonClick(object sender, RoutedEventArgs e)
    {
      _vm.RefreshInactiveStatus();
    }

    private void SelectAllLinkClicked(object sender, RoutedEventArgs e)
    {
      _vm.SelectOrUnselectAll(true);
    }

    private void UnselectAllLinkClicked(object sender, RoutedEventArgs e)
    {
      _vm.SelectOrUnselectAll(false);
    }

    private void WorkersButtonClick(object sender, RoutedEventArgs e)
    {
      _vm.SelectedListType = ListType.Workers;
    }

    #endregion //Methods
  }
}
