using System.Windows;
using System.Windows.Forms;
using ChildCheckIn.ViewModels;

namespace ChildCheckIn.Views
{
  /// <summary>
  /// Window for deleting the attendance records after the specified number of weeks.
  /// </summary>
  public partial class SetUpAttendanceDeletionWindow
  {
    #region Fields

    private readonly SetUpAttendanceDeletionViewModel _vm = new SetUpAttendanceDeletionViewModel();

    #endregion

    #region Constructor

    /// <summary>
    /// Instantiates the SetUpAttendanceDeletionWindow Object.
    /// </summary>
    public SetUpAttendanceDeletionWindow()
    {
      InitializeComponent();

      // The view model is set as DataContext and given this window before Loaded runs Initialize,
      // so bindings and any dialogs it shows have their target ready.
      DataContext = _vm;
      _vm.View = this;
    }

    #endregion //Constructor

    #region Methods

    private void WindowLoaded(object sender, RoutedEventArgs e)
    {
      _vm.Initialize();
    }

    /// <summary>
    /// Delete Now acts at once and Cancel does not undo it; Cancel only skips saving the settings.
    /// </summary>
    private void CancelButtonClick(object sender, RoutedEventArgs e)
    {
      DialogResult = false;
      Close();
    }

    private void DeleteNowButtonClick(object sender, RoutedEventArgs e)
    {
      _vm.DeleteAttendance();
    }

    private void HelpButtonClick(object sender, RoutedEventArgs e)
    {
      // A null parent lets the Windows Forms help viewer open without a Forms owner, since this is
      // a WPF window.
      Help.ShowHelp(null, "ChildCheckIn.chm", HelpNavigator.Topic, "DeleteAttendance.htm");
    }

    /// <summary>
    /// Settings are saved before DialogResult is set, because setting DialogResult closes a modal
    /// dialog. The window stays open when SaveSettings returns false.
    /// </summary>
    private void OkButtonClick(object sender, RoutedEventArgs e)
    {
      if (_vm.SaveSettings())
      {
        DialogResult = true;
        Close();
      }
    }

    #endregion //Methods
  }
}
