using System.Windows;
using ChildCheckIn.ViewModels;
using System.Windows.Forms;

namespace ChildCheckIn.Views
{
  /// <summary>
  /// Window holding the parameters for setting up mailing labels.
  /// </summary>
  public partial class MailingLabelParametersWindow
  {
    #region Fields

    private readonly CardParametersViewModel _vm = new CardParametersViewModel();

    #endregion

    #region Constructor

    /// <summary>
    /// Instantiates the MailingLabelParametersWindow Object.
    /// </summary>
    public MailingLabelParametersWindow()
    {
      InitializeComponent();

      // The same order as the other setup windows: DataContext and View are set here, and the Show
      // and TypeOfCard values the caller sets before showing reach the view model before Loaded
      // runs Initialize.
      DataContext = _vm;
      _vm.View = this;
    }

    #endregion //Constructor

    #region Properties

    /// <summary>
    /// Sets a value indicating whether or not to show the gender choices on this window.
    /// </summary>
    public bool ShowClassGenderChoices
    {
      set { _vm.ShowClassGenderChoices = value; }
    }

    /// <summary>
    /// Sets a value indicating whether or not to show the class list on this window.
    /// </summary>
    public bool ShowClassList
    {
      set { _vm.ShowClassList = value; }
    }

    /// <summary>
    /// Sets a value indicating whether or not to show the choice for including inactive families.
    /// </summary>
    public bool ShowIncludeInactiveChoice
    {
      set { _vm.ShowIncludeInactiveChoice = value; }
    }

    /// <summary>
    /// Sets a value indicating whether or not to show the program list on this window.
    /// </summary>
    public bool ShowProgramList
    {
      set { _vm.ShowProgramList = value; }
    }

    /// <summary>
    /// Gets or sets the type of mailing label to print.
    /// </summary>
    public MailType TypeOfCard
    {
      get { return _vm.TypeOfCard; }
      set { _vm.TypeOfCard = value; }
    }

    #endregion //Properties

    #region Methods

    private void WindowLoaded(object sender, RoutedEventArgs e)
    {
      _vm.Initialize();
    }

    private void DisplayMailingLabelsRecipientsButtonClick(object sender, RoutedEventArgs e)
    {
      _vm.DisplayLabelRecipients();
    }

    private void HelpButtonClick(object sender, RoutedEventArgs e)
    {
      // Opens the mailing labels topic in the compiled help file with no Forms owner window.
      Help.ShowHelp(null, "ChildCheckIn.chm", HelpNavigator.Topic, "MailingLabels.htm");
    }

    #endregion //Methods
  }
}
