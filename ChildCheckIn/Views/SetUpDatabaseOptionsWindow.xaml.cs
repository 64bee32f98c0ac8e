/*
 * Code-behind for the database options window: it makes a SetUpDatabaseOptionsViewModel the data
 * context, gives it a reference back to the window, and passes each click to a view-model method.
 * Unchecking the shared-database option asks before switching the computer name to ".", the local
 * database. Closing while the shared database is selected is blocked until the photo path names an
 * existing directory, and a changed path is saved at that point.
 */
using System.Windows;
using ChildCheckIn.ViewModels;
using GarsaNor;
using System.Windows.Controls;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;

namespace ChildCheckIn.Views
{
  /// <summary>
  /// Window for configuration the database options for computer name and photos path.
  /// </summary>
  public partial class SetUpDatabaseOptionsWindow
  {
    #region Fields

    /// <summary>
    /// Set only in WindowClosing when a changed photo path is saved and never cleared afterwards;
    /// exposed through ListReloadRequired.
    /// </summary>
    private bool _listReloadRequired;

    private readonly SetUpDatabaseOptionsViewModel _vm = new SetUpDatabaseOptionsViewModel();

    #endregion

    #region Constructor

    /// <summary>
    /// Instantiates the SetUpDatabaseOptionsWindow Object.
    /// </summary>
    public SetUpDatabaseOptionsWindow()
    {
      InitializeComponent();
      DataContext = _vm;
      // The view model receives the window here, so View is already set before Initialize runs in
      // SetUpDatabaseOptionsWindowLoaded.
      _vm.View = this;
    }

    #endregion //Constructor

    #region Properties

    /// <summary>
    /// Sets a value indicating whether or not this window will be creating a backup automatically.
    /// </summary>
    public bool AutoCreateBackup
    {
      set { _vm.AutoCreateBackup = value; }
    }

    /// <summary>
    /// Gets a value indicating whether or not the list of photos needs to be reloaded.
    /// </summary>
    public bool ListReloadRequired
    {
      get { return _listReloadRequired; }
    }

    #endregion //Properties

    #region Methods

    private void SetUpDatabaseOptionsWindowLoaded(object sender, RoutedEventArgs e)
    {
      _vm.Initialize();
    }

    private void ConnectToSharedDatabaseUnchecked(object sender, RoutedEventArgs e)
    {
      // Nothing is asked when the global computer name is already "." or the entered name is
      // blank; the option then simply stays unchecked.
      if(GlobalVariables.ComputerName != ".")
      {
        if(!string.IsNullOrWhiteSpace(_vm.ComputerName))
        {
          bool? useLocalDatabase = IxvotraMessageBox.ShowDialog(string.Format(
            "Would you like to stop connecting to the shared database at '{0}' and use the local database instead?",
            _vm.ComputerName), "Confirm Change", "Yes", "No");

          // A null result is handled like No, setting the shared option back to true; with Yes the
          // name becomes "." and is saved at once, without Apply.
          if(useLocalDatabase == true)
          {
            _vm.ComputerName = ".";
            _vm.SaveComputerName();
          }
          else
            _vm.ConnectToSharedDatabase = true;
        }
      }
    }

    private void CreateBackupButtonClick(object sender, RoutedEventArgs e)
    {
      _vm.CreateBackup();
    }

    private void HelpButtonClick(object sender, RoutedEventArgs e)
    {
      Help.ShowHelp(null, "ChildCheckIn.chm", HelpNavigator.Topic, "SetUpDatabaseOptions.htm");
    }

    private void ApplyButtonClick(object sender, RoutedEventArgs e)
    {
      // The photo path is saved only when it is non-blank and names an existing directory, while
      // the computer name is saved on every click.
      if(!string.IsNullOrWhiteSpace(_vm.PhotoPath) && Directory.Exists(_vm.PhotoPath))
        _vm.SavePhotoPath();

      _vm.SaveComputerName();
    }

    private void BrowseToPhotosButtonClick(object sender, RoutedEventArgs e)
    {
      _vm.BrowseToPhotos();
    }

    private void ComputerNameChanged(object sender, TextChangedEventArgs e)
    {
      // Any edit of the name clears the tested flag, so a successful test of an earlier name does
      // not carry over to the new one.
      _vm.IsConnectionTested = false;
    }

    private void DisplayAdvancedDatabaseSettingsClicked(object sender, RoutedEventArgs e)
    {
      _vm.DisplayAdvancedSettings = !_vm.DisplayAdvancedSettings;
      // The label follows the toggled flag, so it reads "Hide Advanced Settings" while the
      // advanced settings are shown.
      _vm.AdvancedSettingsText = _vm.DisplayAdvancedSettings ? "Hide Advanced Settings" : "Display Advanced Settings";
    }

    private void OpenBackupLocationButtonClick(object sender, RoutedEventArgs e)
    {
      if(Directory.Exists(_vm.BackupPath))
        Process.Start("explorer.exe", _vm.BackupPath);
    }

    private void RestoreBackupButtonClick(object sender, RoutedEventArgs e)
    {
      _vm.RestoreBackup();
    }

    private void TestConnectionButtonClick(object sender, RoutedEventArgs e)
    {
      _vm.TestConnection();
    }

    private void WindowClosing(object sender, CancelEventArgs e)
    {
      // The checks run only when the shared database is selected; otherwise the window closes
      // without saving the photo path. Setting e.Cancel keeps the window open after the message,
      // and a path equal to GlobalVariables.PhotoPath is neither saved nor flagged for reload.
      if(_vm.ConnectToSharedDatabase)
      {
        if(string.IsNullOrWhiteSpace(_vm.PhotoPath))
        {
          IxvotraMessageBox.ShowDialog("Please set up the path to the photos directory.", "Missing Photos Location", "", "", false, MessageType.Exclamation);
          e.Cancel = true;
        }
        else if(!Directory.Exists(_vm.PhotoPath))
        {
          IxvotraMessageBox.ShowDialog("Please enter or select a valid path for the photos directory.", "Invalid Photos Location", "", "", false, MessageType.Exclamation);
          e.Cancel = true;
        }
        else if(GlobalVariables.PhotoPath != _vm.PhotoPath)
        {
          _vm.SavePhotoPath();
          _listReloadRequired = true;
        }
      }
    }

    #endregion //Methods
  }
}
