using System.Windows;
using System.Windows.Forms;
using ChildCheckIn.ViewModels;

namespace ChildCheckIn.Views
{
  /// <summary>
  /// Window for the program's preferences (Setup > Options).
  /// </summary>
  public partial class SetUpOptionsWindow
  {
    #region Fields

    private readonly SetUpOptionsViewModel _vm = new SetUpOptionsViewModel();

    #endregion

    #region Constructor

    /// <summary>
    /// Instantiates the SetUpOptionsWindow Object.
    /// </summary>
    public SetUpOptionsWindow()
    {
      InitializeComponent();

      DataContext = _vm;
      _vm.View = this;
    }

    #endregion //Constructor

    #region Methods

    private void WindowLoaded(object sender, RoutedEventArgs e)
    {
      _vm.Initialize();
    }

    private void BrowseToLogoButtonClick(object sender, RoutedEventArgs e)
    {
      _vm.BrowseToLogo();
    }

    private void CancelButtonClick(object sender, RoutedEventArgs e)
    {
      DialogResult = false;
      Close();
    }

    private void HelpButtonClick(object sender, RoutedEventArgs e)
    {
      Help.ShowHelp(null, "ChildCheckIn.chm", HelpNavigator.Topic, "SetupPreferences.htm");
    }

    /// <summary>
    /// The window stays open when the settings are not valid, so they can be corrected.
    /// </summary>
    private void OkButtonClick(object sender, RoutedEventArgs e)
    {
      if(_vm.SettingsSaved())
      {
        DialogResult = true;
        Close();
      }
    }

    private void RemoveLogoButtonClick(object sender, RoutedEventArgs e)
    {
      _vm.RemoveLogo();
    }

    #endregion //Methods
  }
}
