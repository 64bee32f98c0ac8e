/*
 * Holds a list of family models and the selected one for the window kept in View, raising a change
 * notification on each property set so bound controls refresh. Initialize selects the first
 * family, so it should run after FamilyList is filled.
 */
using System.Collections.Generic;
using GarsaNor;
using ChildCheckIn.Models;
using ChildCheckIn.ViewModels;
using ChildCheckIn.Views;

namespace ChildCheckIn.ViewModels
{
    class MatchWorkerToFamilyViewModel : BindableClassBase
    {
        private List<FamilyModel> _familyList = new List<FamilyModel>();

        /// <summary>
        /// Bindings refresh only when the whole list is replaced, because adding items to the
        /// existing List raises no notification.
        /// </summary>
        public List<FamilyModel> FamilyList
        {
            get { return _familyList; }
            set
            {
                _familyList = value;
                OnPropertyChanged("FamilyList");
            }
        }

        private FamilyModel _selectedFamilyModel;

        public FamilyModel SelectedFamilyModel
        {
            get { return _selectedFamilyModel; }
            set
            {
                _selectedFamilyModel = value;
                OnPropertyChanged("SelectedFamilyModel");
                
            }
        }

        public MatchWorkerToFamilyInfoWindow View { get; set; }

        public void Initialize()
        {
            // If the list is empty, the selection is left unchanged.
            if (FamilyList.Count > 0)
            {
                SelectedFamilyModel = FamilyList[0];
            }

        }

    }
}
