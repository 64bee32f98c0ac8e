using System.Collections.Generic;
using System.Linq;
using ChildCheckIn.Models;
using ChildCheckIn.Views;
using GarsaNor;

namespace ChildCheckIn.ViewModels
{
    /// <summary>
    /// View model behind the authorized adults window: the people besides the guardians who may
    /// pick up a family's children. The family keeps them as one comma-separated string
    /// (FamilyModel.AuthorizedAdults), which this list is read from and written back to on OK.
    /// </summary>
    class AddEditAuthorizedAdultsViewModel : BindableClassBase
    {
        private List<AuthorizedAdultModel> _adultList = new List<AuthorizedAdultModel>();
        private AuthorizedAdultModel _selectedAdult;
        private FamilyModel _selectedFamilyModel;

        #region PROPERTIES
        public List<AuthorizedAdultModel> AdultList
        {
            get { return _adultList; }
            set
            {
                _adultList = value;
                OnPropertyChanged("AdultList");
            }
        }

        public bool IsAdultSelected
        {
            get { return SelectedAdult != null; }
        }

        public AuthorizedAdultModel SelectedAdult
        {
            get { return _selectedAdult; }
            set
            {
                _selectedAdult = value;
                OnPropertyChanged("SelectedAdult");
                OnPropertyChanged("IsAdultSelected");
            }
        }

        /// <summary>
        /// Setting the family fills the list from its comma-separated names, the same way the
        /// family builds its check-out list.
        /// </summary>
        public FamilyModel SelectedFamilyModel
        {
            get { return _selectedFamilyModel; }
            set
            {
                _selectedFamilyModel = value;
                OnPropertyChanged("SelectedFamilyModel");
                AdultList = (value == null || value.AuthorizedAdults == null)
                    ? new List<AuthorizedAdultModel>()
                    : value.AuthorizedAdults.Split(',')
                           .Where(name => !string.IsNullOrWhiteSpace(name))
                           .Select(name => new AuthorizedAdultModel { Name = name.Trim() })
                           .ToList();
            }
        }

        public AddEditAuthorizedAdultsWindow View { get; set; }
        #endregion PROPERTIES

        #region METHODS
        public void AddAdult()
        {
            var adult = new AuthorizedAdultModel { Name = "" };
            // A new list makes the setter raise AdultList, so the grid shows the added row.
            AdultList = new List<AuthorizedAdultModel>(AdultList) { adult };
            SelectedAdult = adult;
        }

        /// <summary>
        /// Writes the names back to the family as "Ann Lee, Bob Hill", dropping blank rows. A name
        /// holding a comma would split into two adults, so it is refused and false is returned.
        /// </summary>
        public bool RefreshAuthorizedAdults()
        {
            if (SelectedFamilyModel == null) return true;

            List<string> names = AdultList.Where(adult => !string.IsNullOrWhiteSpace(adult.Name)).Select(adult => adult.Name.Trim()).ToList();
            string nameWithComma = names.FirstOrDefault(name => name.Contains(","));
            if (nameWithComma != null)
            {
                IxvotraMessageBox.ShowDialog(string.Format("'{0}' contains a comma.  Please enter each adult on a separate line without commas.", nameWithComma), "Invalid", "", "", false, MessageType.Error);
                return false;
            }

            SelectedFamilyModel.AuthorizedAdults = string.Join(", ", names);
            return true;
        }

        public void RemoveAdult()
        {
            if (SelectedAdult == null) return;

            List<AuthorizedAdultModel> tempList = AdultList.ToList();
            tempList.Remove(SelectedAdult);
            AdultList = tempList;
            SelectedAdult = null;
        }
        #endregion METHODS
    }
}
