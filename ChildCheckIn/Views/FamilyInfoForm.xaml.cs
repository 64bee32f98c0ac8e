/*
 * Hands out the control's print layout element for printing, with its bindings pointed at the
 * control itself.
 */
using System.Data.SqlClient;
using System.Windows;
using System.Windows.Controls;
namespace ChildCheckIn.Views
{
    /// <summary>
    /// Interaction logic for FamilyInfoForm.xaml
    /// </summary>
    public partial class FamilyInfoForm : UserControl
    {
        #region Constructor
        public FamilyInfoForm()
        {
            InitializeComponent();
        }
        #endregion

        #region Events

        public UIElement UIElementToPrint
        {
            get
            {
                // The layout is detached from this control's logical tree so another parent can
                // take it, and every read of this property repeats that and resets DataContext.
                this.RemoveLogicalChild(printLayout);
                printLayout.DataContext = this;
                return printLayout;

            }

        }

        #endregion

    }
}
