using System.Collections.Generic;
using System.Windows;
using ChildCheckIn.Models;

namespace ChildCheckIn.Views
{
	/// <summary>
	/// Edits a family's further phone numbers: the emergency phone and phones 3 to 10, each with
	/// its type and, for emergency numbers, a name and relationship. The caller passes a copy of
	/// the family and copies the numbers back after OK.
	/// </summary>
	public partial class AddEditPhoneNumbersWindow
	{
		private FamilyModel _selectedFamilyModel;


		public AddEditPhoneNumbersWindow()
		{
			InitializeComponent();
		}


		/// <summary>
		/// The phone types offered; the guardian 2 entries only when the family has a second
		/// guardian. The labels are those of PhoneTypeToStringConverter.
		/// </summary>
		public List<string> PhoneTypeList
		{
			get
			{
				var list = new List<string> { "", "Emergency", "Home", "Guardian 1 Cell", "Guardian 1 Work" };
				if (_selectedFamilyModel != null && !string.IsNullOrWhiteSpace(_selectedFamilyModel.Name2))
				{
					list.Add("Guardian 2 Cell");
					list.Add("Guardian 2 Work");
				}
				return list;
			}
		}


		/// <summary>
		/// Callers set the family before showing the dialog. The bindings start only then, when
		/// the data context is set, so each type list is filled before its selection is matched.
		/// </summary>
		public FamilyModel SelectedFamilyModel
		{
			get { return _selectedFamilyModel; }
			set
			{
				_selectedFamilyModel = value;
				DataContext = null;
				DataContext = this;
			}
		}


		private void CancelButtonClick(object sender,
		                               RoutedEventArgs e)
		{
			DialogResult = false;
			Close();
		}


		private void HelpButtonClick(object sender,
		                             RoutedEventArgs e)
		{
			System.Windows.Forms.Help.ShowHelp(null,
			                                   "ChildCheckIn.chm",
			                                   System.Windows.Forms.HelpNavigator.Topic,
			                                   "AddFamily.htm");
		}


		private void OkButtonClick(object sender,
		                           RoutedEventArgs e)
		{
			DialogResult = true;
			Close();
		}
	}
}
