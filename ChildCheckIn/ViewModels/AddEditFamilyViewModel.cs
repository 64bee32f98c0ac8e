/*
 * Backs the window that adds or edits one family and its children. It holds the family being
 * edited and a working list of child models, and fills the city and zip code drop-downs from the
 * ZipCodes table. It opens helper dialogs, most of which edit copies that are written back only on
 * OK, and builds parent and child badges to preview or print. Setting SelectedFamilyModel reloads
 * the children from the database, so set it before calling Initialize, which reads the family's
 * City and phone fields. FamilySaved runs FieldsVerified, settles the batch-print choice, then
 * calls SaveFamilyInfo, which stages the Family and Child rows in one context and commits them
 * with a single SaveChanges call.
 */
namespace ChildCheckIn.ViewModels
{
    using System;
    using System.Collections.Generic;
    using System.Data.Entity;
    using System.IO;
    using System.Linq;
    using System.Text.RegularExpressions;
    using System.Windows;
    using System.Windows.Documents;
    using System.Windows.Media;
    using System.Windows.Controls;
    using Data;
    using Helpers;
    using Models;
    using Microsoft.Win32;
    using GarsaNor;
    using OpenFileDialog = Microsoft.Win32.OpenFileDialog;
    using Thickness = System.Windows.Thickness;
    using Views;

    /// <summary>
    /// View model for the add/edit family window. Setters raise change notification through
    /// OnPropertyChanged. Public methods that change a list copy it, change the copy and assign it
    /// back, so the setter raises the notification and bindings get a new reference.
    /// </summary>
    class AddEditFamilyViewModel : BindableClassBase
    {
        /// <summary>
        /// Working set of the family's children. Adds, removals and edits made here reach the
        /// database only when SaveFamilyInfo runs SaveChildrenInfo.
        /// </summary>
        private List<ChildModel> _childList = new List<ChildModel>();
        private List<string> _cityList = new List<string>();
        /// <summary>
        /// ChildModelNeedsBadgePrintedChangedEvent sets this to whether any child is ticked, but
        /// FamilySaved and the public setter can also change it. It controls whether child badges
        /// are built in preview and print, and SaveChildrenInfo ANDs it with each child's own flag.
        /// </summary>
        private bool _printChildrensBadges;
        /// <summary>
        /// Only the BatchPrint value is tested, in FamilySaved.
        /// </summary>
        private PrintChoice _printChoiceSelection;
        private ChildModel _selectedChildModel;
        /// <summary>
        /// Most methods read this without a null check, so they need a family to be assigned first;
        /// only a few return early on null.
        /// </summary>
        private FamilyModel _selectedFamilyModel;
        /// <summary>
        /// Zip codes for the family's current city. SaveAreaCodeAndZipCodes writes each entry back
        /// as a ZipCode row for that city.
        /// </summary>
        private List<string> _zipCodeList = new List<string>();

        #region PROPERTIES
        public List<ChildModel> ChildList
        {
            get { return _childList; }
            set
            {
                _childList = value;
                OnPropertyChanged("ChildList");
            }
        }

        public List<string> CityList
        {
            get { return _cityList; }
            set
            {
                _cityList = value;
                OnPropertyChanged("CityList");
            }
        }

        /// <summary>
        /// Derived from SelectedChildModel and has no setter, so the SelectedChildModel setter
        /// raises its change notification.
        /// </summary>
        public bool IsChildSelected
        {
            get { return SelectedChildModel != null; }
        }

        /// <summary>
        /// True when editing a stored family. It chooses update over insert in SaveFamilyInfo and
        /// skips the duplicate-name scan in FamilyNameLostFocus. It also decides whether Initialize
        /// fills only blank phones, and it lets FamilyAlreadyExists ignore the family's own row.
        /// SaveFamilyInfo sets it after a successful save.
        /// </summary>
        public bool IsModifyingFamily { get; set; }

        /// <summary>
        /// The list is rebuilt on every read, so it reflects Name2 at that moment. It is only
        /// re-read when something raises PhoneTypeList.
        /// </summary>
        public List<string> PhoneTypeList
        {
            get
            {
                List<string> list = new List<string>{ "", "Home", "Guardian 1 Cell", "Guardian 1 Work" };

                // The two guardian 2 entries are added only when Name2 is non-blank. A family with
                // a second guardian name gets six entries; one without gets four.
                if (SelectedFamilyModel != null && !string.IsNullOrWhiteSpace(SelectedFamilyModel.Name2))
                {
                    list.Add("Guardian 2 Cell");
                    list.Add("Guardian 2 Work");
                }

                return list;
            }
        }

        public bool PrintChildrensBadges
        {
            get { return _printChildrensBadges; }
            set
            {
                _printChildrensBadges = value;
                OnPropertyChanged("PrintChildrensBadges");
            }
        }

        public PrintChoice PrintChoiceSelection
        {
            get { return _printChoiceSelection; }
            set
            {
                _printChoiceSelection = value;
                OnPropertyChanged("PrintChoiceSelection");
            }
        }

        public ChildModel SelectedChildModel
        {
            get { return _selectedChildModel; }
            set
            {
                _selectedChildModel = value;
                OnPropertyChanged("SelectedChildModel");
                // Raised here because IsChildSelected has no setter that could raise it.
                OnPropertyChanged("IsChildSelected");
            }
        }

        public FamilyModel SelectedFamilyModel
        {
            get { return _selectedFamilyModel; }
            set
            {
                _selectedFamilyModel = value;
                // The phone types come first, so the phone type box has its list before its
                // selection is matched.
                OnPropertyChanged("PhoneTypeList");
                OnPropertyChanged("SelectedFamilyModel");
                // Replaces ChildList with the new family's stored children, so any unsaved child
                // edits in the old list are dropped.
                LoadChildList();
            }
        }

        /// <summary>
        /// Owner of the helper dialogs. FieldsVerified also uses it to focus or select the box that
        /// failed, so it must be set before those run.
        /// </summary>
        public AddEditFamilyWindow View { get; set; }

        public List<string> ZipCodeList
        {
            get { return _zipCodeList; }
            set
            {
                _zipCodeList = value;
                OnPropertyChanged("ZipCodeList");
            }
        }
        #endregion PROPERTIES

        #region METHODS

        /// <summary>
        /// Adds a blank child, selects it and recomputes PrintChildrensBadges. SelectedFamilyModel
        /// must be set, because its FamilyName seeds the child's LastName.
        /// </summary>
        public void AddChild()
        {
            List<ChildModel> tempList = ChildList.ToList();

            // ChildId -1 marks a new child, so SaveChildrenInfo inserts it rather than looking it
            // up. DateOfBirth starts at today, which FieldsVerified reads as not yet entered and
            // rejects.
            ChildModel childModel = new ChildModel
                 {
                     CheckedIn = false,
                     CheckedOut = false,
                     ChildId = -1,
                     DateOfBirth = DateTime.Today,
                     FamilyName = "",
                     FamilyNum = "-1",
                     FirstName = "",
                     Gender = GenderType.Boy,
                     Grade = GradeType.None,
                     LastName = SelectedFamilyModel.FamilyName,
                     NeedsBadgePrinted = true
                 };
            // Keeps PrintChildrensBadges in step whenever this child's badge box is toggled.
            childModel.NeedsBadgePrintedChangedEvent += ChildModelNeedsBadgePrintedChangedEvent;

            tempList.Add(childModel);
            ChildList = tempList;
            SelectedChildModel = childModel;
            // The new child starts with NeedsBadgePrinted true, so this call always turns
            // PrintChildrensBadges on.
            ChildModelNeedsBadgePrintedChangedEvent(this, null);
        }

        /// <summary>
        /// Adds the family's typed city to the drop-down if it is non-blank and not already listed,
        /// keeping the list sorted. List.Contains compares strings case-sensitively, so two
        /// spellings that differ only in case are both kept. Nothing is written to the database
        /// here.
        /// </summary>
        public void AddCityToList()
        {
            if (SelectedFamilyModel == null) return;
            if (!string.IsNullOrWhiteSpace(SelectedFamilyModel.City) && !CityList.Contains(SelectedFamilyModel.City))
            {
                List<string> tempList = new List<string>(CityList.ToArray()) {SelectedFamilyModel.City};
                tempList.Sort();
                CityList = tempList;
            }
        }

        public void AddZipCodeToList()
        {
            if (SelectedFamilyModel == null) return;
            // Tests the backing field and copies from the property, which refer to the same list.
            // Only non-blank codes not already present are added.
            if (!string.IsNullOrWhiteSpace(SelectedFamilyModel.ZipCode) && !_zipCodeList.Contains(SelectedFamilyModel.ZipCode))
            {
                List<string> tempList = new List<string>(ZipCodeList.ToArray()) { SelectedFamilyModel.ZipCode };
                tempList.Sort();
                ZipCodeList = tempList;
            }
        }

        /// <summary>
        /// Deletes every ZipCode row for the city, then removes it from the drop-down and blanks
        /// the family's City. A blank name returns before any query runs.
        /// </summary>
        public void DeleteCityFromList(string cityName)
        {
            if (string.IsNullOrWhiteSpace(cityName)) return;

            using (IXVOTRAEntities dataContext = new IXVOTRAEntities(GlobalVariables.ConnectionString))
            {
                foreach (ZipCode zipCode in dataContext.ZipCodes.Where(zipCode => zipCode.City == cityName).ToList())
                {
                    dataContext.ZipCodes.Remove(zipCode);
                }
                // Committed before the list is touched, so if SaveChanges throws, the list and the
                // family's City are left as they were.
                dataContext.SaveChanges();

                if (CityList.Contains(cityName))
                {
                    List<string> tempList = new List<string>(CityList.ToArray());
                    tempList.Remove(cityName);
                    CityList = tempList;
                }
                if (SelectedFamilyModel != null) SelectedFamilyModel.City = "";
            }
        }

        /// <summary>
        /// Removes every ZipCode row with this code, whatever city it belongs to. It then drops the
        /// code from the list and blanks the family's ZipCode.
        /// </summary>
        public void DeleteZipCodeFromList(string zipCode)
        {
            if (string.IsNullOrWhiteSpace(zipCode)) return;

            using (IXVOTRAEntities dataContext = new IXVOTRAEntities(GlobalVariables.ConnectionString))
            {
                foreach (ZipCode z in dataContext.ZipCodes.Where(zipcode => zipcode.ZipCode1 == zipCode).ToList())
                {
                    dataContext.ZipCodes.Remove(z);
                }
                dataContext.SaveChanges();

                if (ZipCodeList.Contains(zipCode))
                {
                    List<string> tempList = new List<string>(ZipCodeList.ToArray());
                    tempList.Remove(zipCode);
                    ZipCodeList = tempList;
                }
                if (SelectedFamilyModel != null) SelectedFamilyModel.ZipCode = "";
            }
        }

        /// <summary>
        /// The dialog edits a fresh ChildModel holding the selected child's condition flags and
        /// texts, so cancelling leaves the child unchanged. A child must be selected, because its
        /// fields are read without a null check.
        /// </summary>
        public void EditAllergies()
        {
            AddEditAllergiesWindow w = new AddEditAllergiesWindow
            {
                    Owner = View,
                    SelectedChildModel = new ChildModel
                    {
                            HasAdhd = SelectedChildModel.HasAdhd,
                            HasAllergy = SelectedChildModel.HasAllergy,
                            HasAsthma = SelectedChildModel.HasAsthma,
                            HasAutism = SelectedChildModel.HasAutism,
                            HasCornAllergy = SelectedChildModel.HasCornAllergy,
                            HasDiabetes = SelectedChildModel.HasDiabetes,
                            HasEggAllergy = SelectedChildModel.HasEggAllergy,
                            HasFishAllergy = SelectedChildModel.HasFishAllergy,
                            HasFruitAllergy = SelectedChildModel.HasFruitAllergy,
                            HasGarlicAllergy = SelectedChildModel.HasGarlicAllergy,
                            HasHearingLoss = SelectedChildModel.HasHearingLoss,
                            HasLatexAllergy = SelectedChildModel.HasLatexAllergy,
                            HasMilkAllergy = SelectedChildModel.HasMilkAllergy,
                            HasOatAllergy = SelectedChildModel.HasOatAllergy,
                            HasOtherAllergy = SelectedChildModel.HasOtherAllergy,
                            HasOtherSpecialNeed = SelectedChildModel.HasOtherSpecialNeed,
                            HasPeanutAllergy = SelectedChildModel.HasPeanutAllergy,
                            HasShellfishAllergy = SelectedChildModel.HasShellfishAllergy,
                            HasSoyAllergy = SelectedChildModel.HasSoyAllergy,
                            HasSpeechImpairment = SelectedChildModel.HasSpeechImpairment,
                            HasTreeNutAllergy = SelectedChildModel.HasTreeNutAllergy,
                            HasVisionImpairment = SelectedChildModel.HasVisionImpairment,
                            HasWheatAllergy = SelectedChildModel.HasWheatAllergy,
                            OtherAllergy = SelectedChildModel.OtherAllergy,
                            OtherSpecialNeed = SelectedChildModel.OtherSpecialNeed
                    }
            };
            if (w.ShowDialog() ?? false)
            {
                // Only runs on OK. Every flag and text passed in is copied back, including ones
                // the user did not change.
                SelectedChildModel.HasAdhd = w.SelectedChildModel.HasAdhd;
                SelectedChildModel.HasAllergy = w.SelectedChildModel.HasAllergy;
                SelectedChildModel.HasAsthma = w.SelectedChildModel.HasAsthma;
                SelectedChildModel.HasAutism = w.SelectedChildModel.HasAutism;
                SelectedChildModel.HasCornAllergy = w.SelectedChildModel.HasCornAllergy;
                SelectedChildModel.HasDiabetes = w.SelectedChildModel.HasDiabetes;
                SelectedChildModel.HasEggAllergy = w.SelectedChildModel.HasEggAllergy;
                SelectedChildModel.HasFishAllergy = w.SelectedChildModel.HasFishAllergy;
                SelectedChildModel.HasFruitAllergy = w.SelectedChildModel.HasFruitAllergy;
                SelectedChildModel.HasGarlicAllergy = w.SelectedChildModel.HasGarlicAllergy;
                SelectedChildModel.HasHearingLoss = w.SelectedChildModel.HasHearingLoss;
                SelectedChildModel.HasLatexAllergy = w.SelectedChildModel.HasLatexAllergy;
                SelectedChildModel.HasMilkAllergy = w.SelectedChildModel.HasMilkAllergy;
                SelectedChildModel.HasOatAllergy = w.SelectedChildModel.HasOatAllergy;
                SelectedChildModel.HasOtherAllergy = w.SelectedChildModel.HasOtherAllergy;
                SelectedChildModel.HasOtherSpecialNeed = w.SelectedChildModel.HasOtherSpecialNeed;
                SelectedChildModel.HasPeanutAllergy = w.SelectedChildModel.HasPeanutAllergy;
                SelectedChildModel.HasShellfishAllergy = w.SelectedChildModel.HasShellfishAllergy;
                SelectedChildModel.HasSoyAllergy = w.SelectedChildModel.HasSoyAllergy;
                SelectedChildModel.HasSpeechImpairment = w.SelectedChildModel.HasSpeechImpairment;
                SelectedChildModel.HasTreeNutAllergy = w.SelectedChildModel.HasTreeNutAllergy;
                SelectedChildModel.HasVisionImpairment = w.SelectedChildModel.HasVisionImpairment;
                SelectedChildModel.HasWheatAllergy = w.SelectedChildModel.HasWheatAllergy;
                SelectedChildModel.OtherAllergy = w.SelectedChildModel.OtherAllergy;
                SelectedChildModel.OtherSpecialNeed = w.SelectedChildModel.OtherSpecialNeed;

                // The list reference has not changed; raising ChildList makes bindings that show
                // these flags read them again.
                OnPropertyChanged("ChildList");
            }
        }

        public void EditAuthorizedAdults()
        {
            // Unlike the allergy and phone dialogs, this one gets SelectedFamilyModel itself
            // rather than a new model built from it. On OK, AuthorizedAdults is read back from the
            // window's model.
            AddEditAuthorizedAdultsWindow window = new AddEditAuthorizedAdultsWindow
                   {
                       Owner = View,
                       SelectedFamilyModel = SelectedFamilyModel
                   };

            if (window.ShowDialog() ?? false)
            {
                SelectedFamilyModel.AuthorizedAdults = window.SelectedFamilyModel.AuthorizedAdults;
            }
        }

        public void EditMorePhoneNumbers()
        {
            // The copy also carries Name2, but Name2 is not copied back on OK. Phone2 passes its
            // name, relationship and type but no number. EmergencyPhone and numbers 3 to 10 go
            // both ways.
            AddEditPhoneNumbersWindow w = new AddEditPhoneNumbersWindow
            {
                    Owner = View,
                    SelectedFamilyModel = new FamilyModel
                    {
                            Name2 = SelectedFamilyModel.Name2,
                            EmergencyPhone = SelectedFamilyModel.EmergencyPhone,
                            Phone2Name = SelectedFamilyModel.Phone2Name,
                            Phone2Relationship = SelectedFamilyModel.Phone2Relationship,
                            Phone2Type = SelectedFamilyModel.Phone2Type,
                            Phone3Name = SelectedFamilyModel.Phone3Name,
                            Phone3Number = SelectedFamilyModel.Phone3Number,
                            Phone3Relationship = SelectedFamilyModel.Phone3Relationship,
                            Phone3Type = SelectedFamilyModel.Phone3Type,
                            Phone4Name = SelectedFamilyModel.Phone4Name,
                            Phone4Number = SelectedFamilyModel.Phone4Number,
                            Phone4Relationship = SelectedFamilyModel.Phone4Relationship,
                            Phone4Type = SelectedFamilyModel.Phone4Type,
                            Phone5Name = SelectedFamilyModel.Phone5Name,
                            Phone5Number = SelectedFamilyModel.Phone5Number,
                            Phone5Relationship = SelectedFamilyModel.Phone5Relationship,
                            Phone5Type = SelectedFamilyModel.Phone5Type,
                            Phone6Name = SelectedFamilyModel.Phone6Name,
                            Phone6Number = SelectedFamilyModel.Phone6Number,
                            Phone6Relationship = SelectedFamilyModel.Phone6Relationship,
                            Phone6Type = SelectedFamilyModel.Phone6Type,
                            Phone7Name = SelectedFamilyModel.Phone7Name,
                            Phone7Number = SelectedFamilyModel.Phone7Number,
                            Phone7Relationship = SelectedFamilyModel.Phone7Relationship,
                            Phone7Type = SelectedFamilyModel.Phone7Type,
                            Phone8Name = SelectedFamilyModel.Phone8Name,
                            Phone8Number = SelectedFamilyModel.Phone8Number,
                            Phone8Relationship = SelectedFamilyModel.Phone8Relationship,
                            Phone8Type = SelectedFamilyModel.Phone8Type,
                            Phone9Name = SelectedFamilyModel.Phone9Name,
                            Phone9Number = SelectedFamilyModel.Phone9Number,
                            Phone9Relationship = SelectedFamilyModel.Phone9Relationship,
                            Phone9Type = SelectedFamilyModel.Phone9Type,
                            Phone10Name = SelectedFamilyModel.Phone10Name,
                            Phone10Number = SelectedFamilyModel.Phone10Number,
                            Phone10Relationship = SelectedFamilyModel.Phone10Relationship,
                            Phone10Type = SelectedFamilyModel.Phone10Type
                    }
            };
            if (w.ShowDialog() ?? false)
            {
                SelectedFamilyModel.EmergencyPhone = w.SelectedFamilyModel.EmergencyPhone;
                SelectedFamilyModel.Phone2Name = w.SelectedFamilyModel.Phone2Name;
                SelectedFamilyModel.Phone2Relationship = w.SelectedFamilyModel.Phone2Relationship;
                SelectedFamilyModel.Phone2Type = w.SelectedFamilyModel.Phone2Type;
                SelectedFamilyModel.Phone3Name = w.SelectedFamilyModel.Phone3Name;
                SelectedFamilyModel.Phone3Number = w.SelectedFamilyModel.Phone3Number;
                SelectedFamilyModel.Phone3Relationship = w.SelectedFamilyModel.Phone3Relationship;
                SelectedFamilyModel.Phone3Type = w.SelectedFamilyModel.Phone3Type;
                SelectedFamilyModel.Phone4Name = w.SelectedFamilyModel.Phone4Name;
                SelectedFamilyModel.Phone4Number = w.SelectedFamilyModel.Phone4Number;
                SelectedFamilyModel.Phone4Relationship = w.SelectedFamilyModel.Phone4Relationship;
                SelectedFamilyModel.Phone4Type = w.SelectedFamilyModel.Phone4Type;
                SelectedFamilyModel.Phone5Name = w.SelectedFamilyModel.Phone5Name;
                SelectedFamilyModel.Phone5Number = w.SelectedFamilyModel.Phone5Number;
                SelectedFamilyModel.Phone5Relationship = w.SelectedFamilyModel.Phone5Relationship;
                SelectedFamilyModel.Phone5Type = w.SelectedFamilyModel.Phone5Type;
                SelectedFamilyModel.Phone6Name = w.SelectedFamilyModel.Phone6Name;
                SelectedFamilyModel.Phone6Number = w.SelectedFamilyModel.Phone6Number;
                SelectedFamilyModel.Phone6Relationship = w.SelectedFamilyModel.Phone6Relationship;
                SelectedFamilyModel.Phone6Type = w.SelectedFamilyModel.Phone6Type;
                SelectedFamilyModel.Phone7Name = w.SelectedFamilyModel.Phone7Name;
                SelectedFamilyModel.Phone7Number = w.SelectedFamilyModel.Phone7Number;
                SelectedFamilyModel.Phone7Relationship = w.SelectedFamilyModel.Phone7Relationship;
                SelectedFamilyModel.Phone7Type = w.SelectedFamilyModel.Phone7Type;
                SelectedFamilyModel.Phone8Name = w.SelectedFamilyModel.Phone8Name;
                SelectedFamilyModel.Phone8Number = w.SelectedFamilyModel.Phone8Number;
                SelectedFamilyModel.Phone8Relationship = w.SelectedFamilyModel.Phone8Relationship;
                SelectedFamilyModel.Phone8Type = w.SelectedFamilyModel.Phone8Type;
                SelectedFamilyModel.Phone9Name = w.SelectedFamilyModel.Phone9Name;
                SelectedFamilyModel.Phone9Number = w.SelectedFamilyModel.Phone9Number;
                SelectedFamilyModel.Phone9Relationship = w.SelectedFamilyModel.Phone9Relationship;
                SelectedFamilyModel.Phone9Type = w.SelectedFamilyModel.Phone9Type;
                SelectedFamilyModel.Phone10Name = w.SelectedFamilyModel.Phone10Name;
                SelectedFamilyModel.Phone10Number = w.SelectedFamilyModel.Phone10Number;
                SelectedFamilyModel.Phone10Relationship = w.SelectedFamilyModel.Phone10Relationship;
                SelectedFamilyModel.Phone10Type = w.SelectedFamilyModel.Phone10Type;
            }
        }

        /// <summary>
        /// Runs after the family name is entered. A blank Guardian2LastName is always seeded with
        /// the family name, even when modifying. For a new family with a non-blank name, families
        /// stored under exactly that FamilyName are listed in an information box; the user is only
        /// warned and is not stopped.
        /// </summary>
        public void FamilyNameLostFocus(string familyName)
        {
            if (string.IsNullOrWhiteSpace(SelectedFamilyModel.Guardian2LastName))
            {
                SelectedFamilyModel.Guardian2LastName = familyName;
            }
            // Stops here when editing an existing family or when the name is blank, so the
            // database is not queried.
            if (IsModifyingFamily || string.IsNullOrWhiteSpace(familyName)) return;

            using (IXVOTRAEntities dataContext = new IXVOTRAEntities(GlobalVariables.ConnectionString))
            {
                List<Family> existingFamilyList = dataContext.Families.Where(existingFamily => existingFamily.FamilyName == familyName).ToList();
                if (existingFamilyList.Count == 0) return;

                string message = "The following families are currently set up with this last name:\r\n\r\n";
                foreach (Family existingFamily in existingFamilyList)
                {
                    if (!string.IsNullOrWhiteSpace(existingFamily.Name2))
                    {
                        // For example, Name1 "Ann", Name2 "Bob" and FamilyName "Lee" give the line
                        // "Ann and Bob Lee"; without Name2 it is "Ann Lee".
                        message += "      " + existingFamily.Name1 + " and " + existingFamily.Name2 + " " + existingFamily.FamilyName + "\r\n";
                    }
                    else
                    {
                        message += "      " + existingFamily.Name1 + " " + existingFamily.FamilyName + "\r\n";
                    }
                }
                message += "\r\nPlease ensure that you are not entering a duplicate family record.  If this is a new family that is different from the one(s) listed above, then press the OK button and continue setting up the family.";
                message += "\r\n\r\nIf you wish to change an existing family's information, select the family from the list on the Main Screen and press the 'Modify Family Info' button.";
                message += "\r\n\r\nIf the family is not listed on the Main Screen, select 'Display Inactive' below the list of names to see if the family has been marked as 'Inactive'.";

                IxvotraMessageBox.ShowDialog(message, "Duplicate Family?", "", "", false, MessageType.Information);
            }
        }

        /// <summary>
        /// Returns true only when validation passes and SaveFamilyInfo commits. FieldsVerified runs
        /// first. The print checks come next and may still turn PrintChildrensBadges on, which must
        /// happen before saving because SaveChildrenInfo reads that flag to set each child's
        /// ToBePrinted.
        /// </summary>
        public bool FamilySaved()
        {
            if (!FieldsVerified()) return false;

            bool areChildrenSelected = AreChildrenSelected();

            // Choosing batch print with child badges wanted but no child ticked stops the save,
            // since there would be nothing to batch.
            if (_printChildrensBadges && _printChoiceSelection== PrintChoice.BatchPrint)
            {
                //  there needs to be at least one child selected to do batch printing
                if (!areChildrenSelected)
                {
                    IxvotraMessageBox.ShowDialog("You have indicated that the children's badges should be set up for batch printing, however, there are no children selected.\n\nPlease select the children whose badges should be batch printed.", "Select Children", "", "", false, MessageType.Error);
                    return false;
                }
            }
            else if (SelectedFamilyModel.ToBePrinted && !_printChildrensBadges && areChildrenSelected)
            {
                //  children are selected, but not set up for batch printing - set them up!
                if (IxvotraMessageBox.ShowDialog("You have selected children but have not selected to 'batch print' the children's badges.\n\nWould you like to check the box?", "Confirm", "Check Box", "Don't Check Box", false, MessageType.Question) ?? false)
                {
                    // The else-if above applies when the parent badge is to print and children are
                    // ticked but the family-level flag was turned off afterwards. Only a true
                    // answer turns it back on. Declining still saves, and the ticked children are
                    // then stored with ToBePrinted false.
                    PrintChildrensBadges = true;
                }
            }

            // SaveFamilyInfo reports its own database errors, so true here means the family was
            // saved.
            return SaveFamilyInfo();
        }

        /// <summary>
        /// SelectedFamilyModel must already be set, because the lists and phone fields read it. It
        /// loads the city and zip lists, then fills phone fields with the default area code in
        /// parentheses; DefaultAreaCode "555" gives "(555)".
        /// </summary>
        public void Initialize()
        {
            LoadCityList();
            // Runs after the family's City is known, and may replace the family's ZipCode with the
            // first zip for that city.
            LoadZipCodesList();

            if (IsModifyingFamily)
            {
                // When modifying, only blank numbers get the prefix. A bare "(555)" is 5
                // characters, so SetFamilyFields still stores it as empty if the user adds
                // nothing.
                SelectedFamilyModel.EmergencyPhone = string.IsNullOrWhiteSpace(SelectedFamilyModel.EmergencyPhone) ? "(" + GlobalVariables.DefaultAreaCode + ")" : SelectedFamilyModel.EmergencyPhone;
                SelectedFamilyModel.HomePhone = string.IsNullOrWhiteSpace(SelectedFamilyModel.HomePhone) ? "(" + GlobalVariables.DefaultAreaCode + ")" : SelectedFamilyModel.HomePhone;
                SelectedFamilyModel.Phone3Number = string.IsNullOrWhiteSpace(SelectedFamilyModel.Phone3Number) ? "(" + GlobalVariables.DefaultAreaCode + ")" : SelectedFamilyModel.Phone3Number;
                SelectedFamilyModel.Phone4Number = string.IsNullOrWhiteSpace(SelectedFamilyModel.Phone4Number) ? "(" + GlobalVariables.DefaultAreaCode + ")" : SelectedFamilyModel.Phone4Number;
                SelectedFamilyModel.Phone5Number = string.IsNullOrWhiteSpace(SelectedFamilyModel.Phone5Number) ? "(" + GlobalVariables.DefaultAreaCode + ")" : SelectedFamilyModel.Phone5Number;
                SelectedFamilyModel.Phone6Number = string.IsNullOrWhiteSpace(SelectedFamilyModel.Phone6Number) ? "(" + GlobalVariables.DefaultAreaCode + ")" : SelectedFamilyModel.Phone6Number;
                SelectedFamilyModel.Phone7Number = string.IsNullOrWhiteSpace(SelectedFamilyModel.Phone7Number) ? "(" + GlobalVariables.DefaultAreaCode + ")" : SelectedFamilyModel.Phone7Number;
                SelectedFamilyModel.Phone8Number = string.IsNullOrWhiteSpace(SelectedFamilyModel.Phone8Number) ? "(" + GlobalVariables.DefaultAreaCode + ")" : SelectedFamilyModel.Phone8Number;
                SelectedFamilyModel.Phone9Number = string.IsNullOrWhiteSpace(SelectedFamilyModel.Phone9Number) ? "(" + GlobalVariables.DefaultAreaCode + ")" : SelectedFamilyModel.Phone9Number;
                SelectedFamilyModel.Phone10Number = string.IsNullOrWhiteSpace(SelectedFamilyModel.Phone10Number) ? "(" + GlobalVariables.DefaultAreaCode + ")" : SelectedFamilyModel.Phone10Number;
            }
            else
            {
                // A new family gets the prefix in every phone field and is marked ToBePrinted, so
                // a parent badge is produced by default.
                SelectedFamilyModel.EmergencyPhone = "(" + GlobalVariables.DefaultAreaCode + ")";
                SelectedFamilyModel.HomePhone = "(" + GlobalVariables.DefaultAreaCode + ")";
                SelectedFamilyModel.Phone3Number = "(" + GlobalVariables.DefaultAreaCode + ")";
                SelectedFamilyModel.Phone4Number = "(" + GlobalVariables.DefaultAreaCode + ")";
                SelectedFamilyModel.Phone5Number = "(" + GlobalVariables.DefaultAreaCode + ")";
                SelectedFamilyModel.Phone6Number = "(" + GlobalVariables.DefaultAreaCode + ")";
                SelectedFamilyModel.Phone7Number = "(" + GlobalVariables.DefaultAreaCode + ")";
                SelectedFamilyModel.Phone8Number = "(" + GlobalVariables.DefaultAreaCode + ")";
                SelectedFamilyModel.Phone9Number = "(" + GlobalVariables.DefaultAreaCode + ")";
                SelectedFamilyModel.Phone10Number = "(" + GlobalVariables.DefaultAreaCode + ")";
                SelectedFamilyModel.ToBePrinted = true;
            }
        }

        /// <summary>
        /// Shows badges in a preview window whose print option is turned off. It builds one parent
        /// badge when the family's ToBePrinted is set, and one child badge per ticked child when
        /// PrintChildrensBadges is on. When both are empty, a message is shown instead.
        /// </summary>
        public void PreviewPermanentBadges()
        {
            // MissingSelectedChildren shows its own error, so this only returns.
            if (MissingSelectedChildren()) return;

            List<UIElement> printList = new List<UIElement>();

            if (SelectedFamilyModel.ToBePrinted)
            {
                // The parent badge gets the whole child list, not only the ticked children.
                PermanentParentBadge parentUserControl = new PermanentParentBadge
                {
                        BadgeFamilyModel = SelectedFamilyModel,
                        ChildList = ChildList
                };
                printList.Add(parentUserControl);
            }

            if (PrintChildrensBadges)
            {
                    // build a bunch of child badge usercontrols for printing
                foreach (PermanentChildBadge childUserControl in ChildList.Where(child => child.NeedsBadgePrinted).Select(childModel => new PermanentChildBadge
                {
                    BadgeChildModel = childModel,
                    BadgeFamilyModel = SelectedFamilyModel,
                    ChildList = new List<ChildModel> { childModel }
                }).ToList())
                {
                    // With no second guardian name, Guardian2LastName is cleared on the badge's
                    // family model, so the badge shows no stray second surname.
                    if (string.IsNullOrWhiteSpace(childUserControl.BadgeFamilyModel.Name2))
                    {
                        childUserControl.BadgeFamilyModel.Guardian2LastName = "";
                    }
                    printList.Add(childUserControl);
                }

            }

            // Both sources can be empty: the parent badge is off and no child badges are wanted or
            // ticked.
            if (printList.Count == 0)
            {
                IxvotraMessageBox.ShowDialog("There are no badges selected to print.  Please check the boxes for the badges you would like to print.", "No Badges Selected", "", "", false, MessageType.Information);
                return;
            }

            // Owned by the application's main window rather than View, unlike the helper dialogs.
            new PreviewPrintJobWindow
            {
                    DisplayPrintOption = false,
                    PrintList = printList,
                    Owner = Application.Current.MainWindow,
                    Title = "Permanent Badges",
                    WindowHeight = 700,
                    WindowWidth = 700
            }.ShowDialog();
        }

        /// <summary>
        /// Same flow as PreviewPermanentBadges but with temporary badge controls. Each control gets
        /// a 1-unit black border in the preview.
        /// </summary>
        public void PreviewTemporaryBadges()
        {
            if (MissingSelectedChildren()) return;

            List<UIElement> printList = new List<UIElement>();

            if (SelectedFamilyModel.ToBePrinted)
            {
                TemporaryParentBadge parentUserControl = new TemporaryParentBadge
                {
                        BadgeFamilyModel = SelectedFamilyModel,
                        BorderBrush = Brushes.Black,
                        BorderThickness = new Thickness(1),
                        ChildList = ChildList
                };
                printList.Add(parentUserControl);
            }

            if (PrintChildrensBadges)
            {
                // Each child badge gets a one-item ChildList holding just its own child.
                foreach (TemporaryChildBadge childUserControl in ChildList.Where(child => child.NeedsBadgePrinted).Select(childModel => new TemporaryChildBadge
                {
                    BadgeChildModel = childModel,
                    BadgeFamilyModel = SelectedFamilyModel,
                    BorderBrush = Brushes.Black,
                    BorderThickness = new Thickness(1),
                    ChildList = new List<ChildModel> { childModel }
                }).ToList())
                {
                    if (string.IsNullOrWhiteSpace(childUserControl.BadgeFamilyModel.Name2))
                    {
                        childUserControl.BadgeFamilyModel.Guardian2LastName = "";
                    }
                    printList.Add(childUserControl);
                }
            }

            if (printList.Count == 0)
            {
                IxvotraMessageBox.ShowDialog("There are no badges selected to print.  Please check the boxes for the badges you would like to print.", "No Badges Selected", "", "", false, MessageType.Information);
                return;
            }

            new PreviewPrintJobWindow
            {
                    DisplayPrintOption = false,
                    Owner = Application.Current.MainWindow,
                    PrintList = printList,
                    Title = "Temporary Badges",
                    WindowHeight = 700,
                    WindowWidth = 700
            }.ShowDialog();
        }

        /// <summary>
        /// Prints without a preview. Each badge's UIElementToPrint is cast to Grid and placed in
        /// its own BlockUIContainer, one block per badge, inside a flow-document Section.
        /// PrintingHelper then prints that Section.
        /// </summary>
        public void PrintPermanentBadgesNow()
        {
            if (MissingSelectedChildren()) return;

            Section section = new Section();
            if (SelectedFamilyModel.ToBePrinted)
            {
                PermanentParentBadge parentUserControl = new PermanentParentBadge
                {
                    BadgeFamilyModel = SelectedFamilyModel,
                    ChildList = ChildList
                };

                // The parent badge is added first, so it comes before the children's badges in the
                // Section.
                Grid pageGrid = (Grid)parentUserControl.UIElementToPrint;
                section.Blocks.Add(new BlockUIContainer { Child = pageGrid });
            }

            // Unlike the preview, child badges here are given no ChildList.
            if (PrintChildrensBadges)
            {
                    // build a bunch of child badge usercontrols for printing
                foreach (PermanentChildBadge childUserControl in ChildList.Where(child => child.NeedsBadgePrinted).Select(childModel => new PermanentChildBadge
                {
                    BadgeChildModel = childModel,
                    BadgeFamilyModel = SelectedFamilyModel
                }).ToList())
                {
                    if (string.IsNullOrWhiteSpace(childUserControl.BadgeFamilyModel.Name2))
                    {
                        childUserControl.BadgeFamilyModel.Guardian2LastName = "";
                    }
                    Grid pageGrid = (Grid)childUserControl.UIElementToPrint;
                    section.Blocks.Add(new BlockUIContainer { Child = pageGrid });
                }
            }

            // An empty Section means neither the parent badge nor any child badge was chosen, so
            // nothing is sent to the printer.
            if (section.Blocks.Count == 0)
            {
                IxvotraMessageBox.ShowDialog("There are no badges selected to print.  Please check the boxes for the badges you would like to print.", "No Badges Selected", "", "", false, MessageType.Information);
                return;
            }

            PrintingHelper.PrintPermanentBadges(section);
        }

        /// <summary>
        /// Same flow as PrintPermanentBadgesNow with temporary badge controls, and without the
        /// borders used in the preview.
        /// </summary>
        public void PrintTemporaryBadgesNow()
        {
            if (MissingSelectedChildren()) return;

            Section section = new Section();
            if (SelectedFamilyModel.ToBePrinted)
            {
                TemporaryParentBadge parentUserControl = new TemporaryParentBadge
                {
                    BadgeFamilyModel = SelectedFamilyModel,
                    ChildList = ChildList
                };

                Grid pageGrid = (Grid)parentUserControl.UIElementToPrint;
                section.Blocks.Add(new BlockUIContainer { Child = pageGrid });
            }

            if (PrintChildrensBadges)
            {
                    // build a bunch of child badge usercontrols for printing
                foreach (TemporaryChildBadge childUserControl in ChildList.Where(child => child.NeedsBadgePrinted).Select(childModel => new TemporaryChildBadge
                {
                    BadgeChildModel = childModel,
                    BadgeFamilyModel = SelectedFamilyModel
                }).ToList())
                {
                    if (string.IsNullOrWhiteSpace(childUserControl.BadgeFamilyModel.Name2))
                    {
                        childUserControl.BadgeFamilyModel.Guardian2LastName = "";
                    }
                    Grid pageGrid = (Grid)childUserControl.UIElementToPrint;
                    section.Blocks.Add(new BlockUIContainer { Child = pageGrid });
                }
            }

            if (section.Blocks.Count == 0)
            {
                IxvotraMessageBox.ShowDialog("There are no badges selected to print.  Please check the boxes for the badges you would like to print.", "No Badges Selected", "", "", false, MessageType.Information);
                return;
            }

            PrintingHelper.PrintTemporaryBadges(section);
        }

        /// <summary>
        /// The photo window gets a new ChildModel holding only the child's names and current
        /// picture path. Only PicturePath is read back, and only on OK.
        /// </summary>
        public void PromptForChildsPicture()
        {
            if (SelectedChildModel == null) return;
            AddChildsPhotoWindow window = new AddChildsPhotoWindow
                   {
                       Owner = View,
                       SelectedChildModel = new ChildModel
                       {
                           FirstName = SelectedChildModel.FirstName,
                           LastName = SelectedChildModel.LastName,
                           PicturePath = SelectedChildModel.PicturePath
                       }
                   };

            if (window.ShowDialog() ?? false)
            {
                SelectedChildModel.PicturePath = window.SelectedChildModel.PicturePath;
            }
        }

        /// <summary>
        /// Lets the user pick an image file and stores only its file name as ParentsPicturePath. A
        /// file chosen outside the photo folder is copied into it first, unless a file of that name
        /// is already there.
        /// </summary>
        public void PromptForPicture()
        {
            if (SelectedFamilyModel == null) return;
            string photoFolderPath = GlobalVariables.PhotoPath;
            OpenFileDialog fileDialog = new OpenFileDialog
            {
                InitialDirectory = photoFolderPath,
                Filter = "Image Files(*.BMP;*.JPG;*.GIF;*.PNG;*.TIF)|*.BMP;*.JPG;*.GIF;*.PNG;*.TIF",
                RestoreDirectory = true
            };

            // The dialog returns bool?, and the cast unwraps it; cancelling gives false and ends
            // the method with nothing changed.
            if (!(bool)fileDialog.ShowDialog()) return;

            // The directory test is a plain string comparison with PhotoPath. If a same-named file
            // already exists in the folder, that file is used and the chosen one is not copied
            // over it.
            if (Path.GetDirectoryName(fileDialog.FileName) != photoFolderPath && !File.Exists(Path.Combine(photoFolderPath, Path.GetFileName(fileDialog.FileName))))
            {
                string destPath = Path.Combine(photoFolderPath, Path.GetFileName(fileDialog.FileName));
                try
                {
                    File.Copy(fileDialog.FileName, destPath);
                }
                catch (Exception ex)
                {
                    // A failed copy is reported with the inner exception's message if there is
                    // one, but the file name is still stored below.
                    IxvotraMessageBox.ShowDialog(string.Format("Unable to copy the selected file: {0} to: {1} - {2}", fileDialog.FileName, destPath, ex.InnerException == null ? ex.Message : ex.InnerException.Message), "Invalid", "", "", false, MessageType.Error);
                }
            }

            // Only the name is kept; readers such as RotatePhoto join it with PhotoPath.
            SelectedFamilyModel.ParentsPicturePath = Path.GetFileName(fileDialog.FileName);
        }

        /// <summary>
        /// PhoneTypeList depends on Name2, which this class does not watch. Without this call, the
        /// list is read again only when SelectedFamilyModel is set.
        /// </summary>
        public void RefreshPhoneTypeList()
        {
            OnPropertyChanged("PhoneTypeList");
        }

        /// <summary>
        /// Asks for confirmation, then removes the child from the working list only. Its stored
        /// Child row is deleted at the next save, when SaveChildrenInfo no longer finds its ChildId
        /// in the list.
        /// </summary>
        public void RemoveChild()
        {
            if (SelectedChildModel == null) return;

            // ShowDialog returns bool?; only an explicit false cancels, so a null result goes
            // ahead with the removal.
            if (IxvotraMessageBox.ShowDialog(string.Format("Remove the child '{0}'?", SelectedChildModel.ChildsName), "Confirm Removal", "Yes", "No", false, MessageType.Question) == false) return;

            List<ChildModel> tempList = ChildList.ToList();
            tempList.Remove(SelectedChildModel);
            ChildList = tempList;
        }

        /// <summary>
        /// Clears only the stored file name; the image file stays in the photo folder.
        /// </summary>
        public void RemovePhoto()
        {
            if (SelectedFamilyModel == null) return;
            SelectedFamilyModel.ParentsPicturePath = "";
        }

        public void RotatePhoto()
        {
            // Needs a family with a picture name. The full path is built the same way as in
            // PromptForPicture: PhotoPath joined with the stored file name.
            if (SelectedFamilyModel == null || string.IsNullOrEmpty(SelectedFamilyModel.ParentsPicturePath)) return;

            string path = Path.Combine(GlobalVariables.PhotoPath, SelectedFamilyModel.ParentsPicturePath);
            if (!File.Exists(path))
            {
                IxvotraMessageBox.ShowDialog(string.Format("The file: '{0}' cannot be located.", path), "Photo File Not Found", "", "", false, MessageType.Error);
                return;
            }

            // The file is loaded from disk, rotated 90 degrees clockwise, and saved back over the
            // same path.
            // Read through memory so the file is not held open when saved.
            using (var stream = new MemoryStream(File.ReadAllBytes(path)))
            using (System.Drawing.Image image = System.Drawing.Image.FromStream(stream))
            {
                image.RotateFlip(System.Drawing.RotateFlipType.Rotate90FlipNone);
                image.Save(path);
            }

            SelectedFamilyModel.ParentsPicturePath = SelectedFamilyModel.ParentsPicturePath;
        }

        /// <summary>
        /// Rewrites the ZipCode rows for the family's city. It deletes them and re-adds one row per
        /// entry in ZipCodeList with the family's current State ("" when null), so a changed state
        /// applies to every zip of that city. It may also store a new default area code, commits
        /// once, and only reports a failure.
        /// </summary>
        public void SaveAreaCodeAndZipCodes()
        {
            using (IXVOTRAEntities dataContext = new IXVOTRAEntities(GlobalVariables.ConnectionString))
            {
                // remove any dataContext.ZipCodes for this City
                foreach (ZipCode removeZip in dataContext.ZipCodes.Where(zipCode => zipCode.City == SelectedFamilyModel.City && !_cityList.Contains(zipCode.City)).ToList())
                {
                    dataContext.ZipCodes.Remove(removeZip);
                }
                // Removes every row for the city, including ones the loop above already marked;
                // the loop below recreates the rows that are still listed.
                foreach (ZipCode removeZip in dataContext.ZipCodes.Where(zipCode => zipCode.City == SelectedFamilyModel.City).ToList())
                {
                    dataContext.ZipCodes.Remove(removeZip);
                }

                    // add back the ones in the remaining original set to handle any modifications (in state value)
                foreach (ZipCode zipCode in _zipCodeList.Select(z => new ZipCode { City = SelectedFamilyModel.City, State = SelectedFamilyModel.State ?? "", ZipCode1 = z }).ToList())
                {
                    // Zip codes removed from ZipCodeList are not re-added, so they disappear for
                    // this city.
                    dataContext.ZipCodes.Add(zipCode);  // add the new zip code to the entity set
                }

                    // save any different area code
                if (!string.IsNullOrWhiteSpace(SelectedFamilyModel.HomePhone) && !SelectedFamilyModel.HomePhone.Contains("_") && SelectedFamilyModel.HomePhone.Trim().Length > 10)
                {
                    // Only a complete home phone gets here: non-blank, no "_" placeholder, longer
                    // than 10 characters. It is assumed to start with "(" like the prefilled
                    // value, so "(555) 123-4567" yields Substring(1, 3) = "555". That becomes both
                    // the stored default and the in-memory one used by Initialize.
                    dataContext.AppSettingsChildCheckIns.FirstOrDefault().DefaultAreaCode = SelectedFamilyModel.HomePhone.Substring(1, 3);
                    GlobalVariables.DefaultAreaCode = SelectedFamilyModel.HomePhone.Substring(1, 3);
                }

                try
                {
                    // Deletes, adds and the area-code change commit together; on failure the
                    // message uses the inner exception's text when there is one.
                    dataContext.SaveChanges();
                }
                catch (Exception ex)
                {
                    IxvotraMessageBox.ShowDialog("Unable to save the list of Cities and corresponding Zip Codes.\r\nHere's some additional info:" + (ex.InnerException == null ? ex.Message : ex.InnerException.Message), "Invalid", "", "", false, MessageType.Information);
                }
            }
        }

        /// <summary>
        /// Sets every child's badge flag to the given value, then raises ChildList so the
        /// checkboxes show the new values.
        /// </summary>
        public void SelectOrUnselectAll(bool selectAll)
        {
            foreach (ChildModel childModel in ChildList)
            {
                childModel.NeedsBadgePrinted = selectAll;
            }

            OnPropertyChanged("ChildList");
        }

        /// <summary>
        /// Run after a city is chosen. It takes the State of the first stored ZipCode row for that
        /// city, in database order, and reloads the zip list, which may also change the family's
        /// ZipCode. If the city has no rows, State is left as it was.
        /// </summary>
        public void SelectStateAndZip()
        {
            using (IXVOTRAEntities dataContext = new IXVOTRAEntities(GlobalVariables.ConnectionString))
            {
                foreach (ZipCode zipCode in dataContext.ZipCodes.Where(zipCode => zipCode.City == SelectedFamilyModel.City).ToList())
                {
                    SelectedFamilyModel.State = zipCode.State;
                    break;
                }
                LoadZipCodesList();
            }
        }

        public void TakePhoto()
        {
            // Gets SelectedFamilyModel itself. On OK, the window's PermanentPicturePath becomes
            // ParentsPicturePath.
            TakePhotoWindow window = new TakePhotoWindow
            {
                Owner = View,
                SelectedFamilyModel = SelectedFamilyModel
            };

            if (window.ShowDialog() ?? false)
            {
                SelectedFamilyModel.ParentsPicturePath = window.PermanentPicturePath;
            }
        }
        #endregion METHODS

        #region PRIVATE METHODS

        /// <summary>
        /// False for a null or empty list, true once at least one child is ticked.
        /// </summary>
        private bool AreChildrenSelected()
        {
            return ChildList != null && ChildList.Any(childModel => childModel.NeedsBadgePrinted);
        }

        /// <summary>
        /// The child being checked is itself in ChildList, so a count above 1 means another entry
        /// has the same first and last name. Two "Sam Lee" entries give 2 and fail. The match is
        /// exact: case-sensitive and untrimmed.
        /// </summary>
        private bool ChildAlreadyExists(ChildModel childModel)
        {
            return ChildList.Where(existingChild => existingChild.FirstName == childModel.FirstName && existingChild.LastName == childModel.LastName).ToList().Count > 1;
        }

        /// <summary>
        /// Looks for a stored family with the same trimmed FamilyName and Name1. For a new family,
        /// any match counts as a duplicate. When modifying, a match counts only if its FamilyNum
        /// differs from this family's FamilyId, so saving a family again does not clash with its
        /// own row.
        /// </summary>
        private bool FamilyAlreadyExists()
        {
            string familyName = SelectedFamilyModel.FamilyName.Trim();
            string name1 = SelectedFamilyModel.Name1.Trim();
            using (IXVOTRAEntities dataContext = new IXVOTRAEntities(GlobalVariables.ConnectionString))
            {
                Family existingFamily = dataContext.Families.Where(family => family.FamilyName == familyName && family.Name1 == name1).FirstOrDefault();
                if (existingFamily == null) return false;
                return !IsModifyingFamily || SelectedFamilyModel.FamilyId != existingFamily.FamilyNum;
            }
        }

        private static bool FamilyNumberAlreadyExists(string familyNumber)
        {
            // Blank numbers are reported as free without querying the database.
            if (string.IsNullOrWhiteSpace(familyNumber)) return false;

            using (IXVOTRAEntities dataContext = new IXVOTRAEntities(GlobalVariables.ConnectionString))
            {
                return dataContext.Families.Where(existingFamily => existingFamily.FamilyNum == familyNumber).FirstOrDefault() != null;
            }
        }

        /// <summary>
        /// Checks run in a fixed order and stop at the first failure. Each failure shows one
        /// message and, where the view has a matching box, selects or focuses it. Child errors have
        /// no box to focus.
        /// </summary>
        private bool FieldsVerified()
        {
            if (string.IsNullOrWhiteSpace(SelectedFamilyModel.FamilyName))
            {
                IxvotraMessageBox.ShowDialog("Please enter the 'Family Name'.", "Missing Information", "", "", false, MessageType.Error);
                View.FamilyName.Select(0, View.FamilyName.Text.Length);
                return false;
            }
            if (string.IsNullOrWhiteSpace(SelectedFamilyModel.Name1))
            {
                IxvotraMessageBox.ShowDialog("Please enter the 'Guardian's First Name'.", "Missing Information", "", "", false, MessageType.Error);
                View.Guardian1FirstName.Select(0, View.Guardian1FirstName.Text.Length);
                return false;
            }
            // Placed after the two name checks because FamilyAlreadyExists calls Trim on
            // FamilyName and Name1, which must not be null.
            if (FamilyAlreadyExists())
            {
                IxvotraMessageBox.ShowDialog("This family is already set up.\r\n\r\nIf you wish to change an existing family's information, select the family from the list on the Main Screen and press the 'Modify Family Info' button.\r\n\r\nIf the family is not listed on the Main Screen, select 'Display Inactive' below the list of names to see if the family has been marked as 'Inactive'.", "Duplicate Family", "", "", false, MessageType.Error);
                return false;
            }
            if (string.IsNullOrWhiteSpace(SelectedFamilyModel.Address))
            {
                IxvotraMessageBox.ShowDialog("Please enter an 'Address'.", "Missing Information", "", "", false, MessageType.Error);
                View.Address.Select(0, View.Address.Text.Length);
                return false;
            }
            if (string.IsNullOrWhiteSpace(SelectedFamilyModel.City))
            {
                IxvotraMessageBox.ShowDialog("Please enter or select the 'City'.", "Missing Information", "", "", false, MessageType.Error);
                View.City.Focus();
                return false;
            }
            if (string.IsNullOrWhiteSpace(SelectedFamilyModel.ZipCode))
            {
                IxvotraMessageBox.ShowDialog("Please enter or select the 'Zip Code'.", "Missing Information", "", "", false, MessageType.Error);
                View.ZipCode.Focus();
                return false;
            }
            if (!string.IsNullOrEmpty(SelectedFamilyModel.EmailAddress))
            {
                // Several addresses may be given, separated by ";". Outer spaces and semicolons
                // are trimmed first, then each part is trimmed. An empty part, as between ";;",
                // fails the pattern. The pattern needs a local part of at least two characters
                // that starts with a letter and ends with a letter or digit, and a domain with a
                // dot and a final label of at least two letters.
                foreach (string emailAddress in SelectedFamilyModel.EmailAddress.Trim(new[] { ' ', ';' }).Split(';').ToList())
                {
                    string cleanedUpEmailAddress = emailAddress.Trim();
                    if (!(Regex.IsMatch(cleanedUpEmailAddress, @"^[a-zA-Z][\w\.-]*[a-zA-Z0-9]@[a-zA-Z0-9][\w\.-]*[a-zA-Z0-9]\.[a-zA-Z][a-zA-Z\.]*[a-zA-Z]$")))
                    {
                        IxvotraMessageBox.ShowDialog(string.Format("{0} is not a valid e-mail address.", cleanedUpEmailAddress), "Invalid", "", "", false, MessageType.Error);
                        View.EmailAddress.Focus();
                        return false;
                    }
                }
            }
            // Only a fully entered home phone needs Phone1Type: non-blank, no "_" placeholder,
            // longer than 10 characters. The prefilled "(555)" passes without a type.
            if (!string.IsNullOrWhiteSpace(SelectedFamilyModel.HomePhone) &&
                !SelectedFamilyModel.HomePhone.Contains("_") &&
                SelectedFamilyModel.HomePhone.Trim().Length > 10 &&
                SelectedFamilyModel.Phone1Type == PhoneType.None)
            {
                IxvotraMessageBox.ShowDialog("Please select the 'Phone Type'.", "Missing Information", "", "", false, MessageType.Error);
                View.TypePhone1.Focus();
                return false;
            }
            // Every child is checked, in list order; the first failing child stops validation.
            foreach (ChildModel child in ChildList)
            {
                if (string.IsNullOrWhiteSpace(child.FirstName))
                {
                    IxvotraMessageBox.ShowDialog("Please enter the 'Child's First Name'.", "Missing Information", "", "", false, MessageType.Error);
                    return false;
                }
                if (string.IsNullOrWhiteSpace(child.LastName))
                {
                    IxvotraMessageBox.ShowDialog("Please enter the 'Child's Last Name'.", "Missing Information", "", "", false, MessageType.Error);
                    return false;
                }
                if (ChildAlreadyExists(child))
                {
                    IxvotraMessageBox.ShowDialog("This child is already set up.\r\n\r\nPlease enter a unique child name for this family.", "Duplicate Child", "", "", false, MessageType.Error);
                    return false;
                }
                // A birth date equal to today is read as not entered, because AddChild starts
                // every child there. This means a child born today cannot be saved.
                if (child.DateOfBirth.ToShortDateString() == DateTime.Today.ToShortDateString())
                {
                    IxvotraMessageBox.ShowDialog("Please enter the 'Date of Birth'.", "Missing Information", "", "", false, MessageType.Error);
                    return false;
                }
                // Compared with DateTime.Now, so any later date is rejected.
                if (child.DateOfBirth > DateTime.Now)
                {
                    IxvotraMessageBox.ShowDialog("Please enter a 'Date of Birth' that is not a future date.", "Invalid Date Selection", "", "", false, MessageType.Error);
                    return false;
                }
            }
            // Checked after the loop, which does nothing for an empty list.
            if (ChildList.Count == 0)
            {
                IxvotraMessageBox.ShowDialog("Please enter at least one child for the family.", "Missing Information", "", "", false, MessageType.Error);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Maps each stored Child of the family, ordered by first name, to a ChildModel and hooks
        /// its change event. It then replaces ChildList, recomputes PrintChildrensBadges and
        /// selects the first child. Returns at once when no family is set.
        /// </summary>
        private void LoadChildList()
        {
            if (_selectedFamilyModel == null) return;

            using (IXVOTRAEntities dataContext = new IXVOTRAEntities(GlobalVariables.ConnectionString))
            {
                // Matches on the family's FamilyId. For a new family, no rows are expected until
                // it is saved.
                List<Child> childList = dataContext.Children.Where(child => child.FamilyNum == _selectedFamilyModel.FamilyId).OrderBy(child => child.FirstName).ToList();
                List<ChildModel> tempList = new List<ChildModel>();
                // Gender and Grade are stored as numbers and cast back to their enums.
                // NeedsBadgePrinted is taken from the stored ToBePrinted.
                foreach (ChildModel childModel in childList.Select(child => new ChildModel
                {
                    CheckedIn = false,
                    CheckedOut = false,
                    ChildId = child.ChildNum,
                    DateOfBirth = child.DOB,
                    FamilyName = child.Family.FamilyName,
                    FirstName = child.FirstName,
                    Gender = (GenderType)child.Gender,
                    Grade = (GradeType)child.Grade,
                    HasAdhd = child.HasAdhd,
                    HasAllergy = child.HasAllergy,
                    HasAsthma = child.HasAsthma,
                    HasAutism = child.HasAutism,
                    HasCornAllergy = child.HasCornAllergy,
                    HasDiabetes = child.HasDiabetes,
                    HasEggAllergy = child.HasEggAllergy,
                    HasFishAllergy = child.HasFishAllergy,
                    HasFruitAllergy = child.HasFruitAllergy,
                    HasGarlicAllergy = child.HasGarlicAllergy,
                    HasHearingLoss = child.HasHearingLoss,
                    HasLatexAllergy = child.HasLatexAllergy,
                    HasMilkAllergy = child.HasMilkAllergy,
                    HasOatAllergy = child.HasOatAllergy,
                    HasOtherAllergy = child.HasOtherAllergy,
                    HasOtherSpecialNeed = child.HasOtherSpecialNeed,
                    HasPeanutAllergy = child.HasPeanutAllergy,
                    HasShellfishAllergy = child.HasShellfishAllergy,
                    HasSoyAllergy = child.HasSoyAllergy,
                    HasSpeechImpairment = child.HasSpeechImpairment,
                    HasTreeNutAllergy = child.HasTreeNutAllergy,
                    HasVisionImpairment = child.HasVisionImpairment,
                    HasWheatAllergy = child.HasWheatAllergy,
                    LastName = child.LastName,
                    NeedsBadgePrinted = child.ToBePrinted,
                    OtherAllergy = child.OtherAllergy,
                    OtherSpecialNeed = child.OtherSpecialNeed,
                    PicturePath = child.Picture
                }).ToList())
                {
                    childModel.NeedsBadgePrintedChangedEvent += ChildModelNeedsBadgePrintedChangedEvent;
                    tempList.Add(childModel);
                }
                ChildList = tempList;
                // Called once after the whole list is assigned, since the handler reads ChildList.
                // An empty list makes PrintChildrensBadges false.
                ChildModelNeedsBadgePrintedChangedEvent(this, null);
                // With no children, the previous SelectedChildModel is left as it was.
                if (ChildList.Count > 0)
                {
                    SelectedChildModel = ChildList[0];
                }
            }
        }

        /// <summary>
        /// Shared by every child model and also called directly with null arguments. Sender and
        /// args are not read; the flag is recomputed from the whole list.
        /// </summary>
        private void ChildModelNeedsBadgePrintedChangedEvent(object sender, EventArgs e)
        {
                // check if ANY of the children are selected to be printed
            PrintChildrensBadges = ChildList.Any(child => child.NeedsBadgePrinted);
        }

        /// <summary>
        /// Collects the distinct City values of all ZipCode rows into a new sorted backing list.
        /// The setter is bypassed, so CityList is raised by hand.
        /// </summary>
        private void LoadCityList()
        {
            _cityList = new List<string>();
            using (IXVOTRAEntities dataContext = new IXVOTRAEntities(GlobalVariables.ConnectionString))
            {
                foreach (ZipCode zipCode in dataContext.ZipCodes.ToList())
                {
                    if (!_cityList.Contains(zipCode.City))
                    {
                        _cityList.Add(zipCode.City);
                    }
                }
                _cityList.Sort();
                OnPropertyChanged("CityList");
            }
        }

        /// <summary>
        /// Builds the distinct, sorted zip codes for the family's current City. If the list is not
        /// empty and lacks the family's ZipCode, the first zip is chosen. For example, rows "10002"
        /// and "10001" with a blank family zip leave ZipCode as "10001". With no rows, the family's
        /// ZipCode is kept.
        /// </summary>
        private void LoadZipCodesList()
        {
            List<string> tempList = new List<string>();
            using (IXVOTRAEntities dataContext = new IXVOTRAEntities(GlobalVariables.ConnectionString))
            {
                foreach (ZipCode zipCode in dataContext.ZipCodes.Where(zipCode => zipCode.City == SelectedFamilyModel.City).ToList())
                {
                    if (!tempList.Contains(zipCode.ZipCode1))
                    {
                        tempList.Add(zipCode.ZipCode1);
                    }
                }
                tempList.Sort();
                ZipCodeList = tempList;
                if (tempList.Count > 0 && !tempList.Contains(SelectedFamilyModel.ZipCode))
                {
                    SelectedFamilyModel.ZipCode = tempList[0];
                }
            }
        }

        /// <summary>
        /// Returns true after showing an error when child badges are wanted but no child is ticked;
        /// otherwise returns false so the badge methods continue.
        /// </summary>
        private bool MissingSelectedChildren()
        {
            if (PrintChildrensBadges && !AreChildrenSelected())
            {
                IxvotraMessageBox.ShowDialog("You have indicated that the children's badges should be printed, however, there are no children selected.\n\nPlease select the children whose badges should be printed.", "Select Children", "", "", false, MessageType.Error);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Stages changes in the caller's context without saving. Existing Child rows are updated,
        /// children with ChildId -1 are added, and stored children of this family that are no
        /// longer in ChildList are removed. SaveFamilyInfo commits everything together with the
        /// family.
        /// </summary>
        private void SaveChildrenInfo(string familyNum, IXVOTRAEntities dataContext)
        {
            foreach (ChildModel childModel in ChildList)
            {
                // A child's badge is stored as pending only when the family-level flag and its own
                // box are both on.
                bool childsBadgeToBePrinted = PrintChildrensBadges && childModel.NeedsBadgePrinted;
                // Used as the new row when ChildId is -1; for a stored child it is replaced by the
                // loaded row, whose FamilyNum is left as it is.
                Child child = new Child { FamilyNum = familyNum };
                if (childModel.ChildId != -1)
                {
                    child = dataContext.Children.Where(existingChild => existingChild.ChildNum == childModel.ChildId).First();
                    if (child == null) return;
                }
                SetChildFields(child, childModel, childsBadgeToBePrinted);
                if (childModel.ChildId == -1)
                {
                    dataContext.Children.Add(child);
                }
            }

            // IDs still in the working list; new children carry -1 and are already staged as adds.
            List<int> childIdList = ChildList.Select(childModel => childModel.ChildId).ToList();

            // Reads SelectedFamilyModel.FamilyId, which SaveFamilyInfo sets for a new family
            // before calling this method.
            foreach (Child child in dataContext.Children.Where(child => child.FamilyNum == SelectedFamilyModel.FamilyId && !childIdList.Contains(child.ChildNum)).ToList())
            {
                dataContext.Children.Remove(child);
            }
        }

        /// <summary>
        /// Loads the stored Family when modifying, or creates one with a new family number. It
        /// copies the fields, stages the children and commits once. A failed commit shows the inner
        /// exception's message if there is one and returns false.
        /// </summary>
        private bool SaveFamilyInfo()
        {
            if (SelectedFamilyModel == null) return false;

            using (IXVOTRAEntities dataContext = new IXVOTRAEntities(GlobalVariables.ConnectionString))
            {
                Family family;
                if (IsModifyingFamily)
                {
                    family = dataContext.Families.Where(existingFamily => existingFamily.FamilyNum == SelectedFamilyModel.FamilyId).First();
                    if (family == null) return false;
                }
                else
                {
                    family = new Family();
                        // set up the family number
                    string newFamilyNum;
                    // Family numbers are the upper-cased first letter of the trimmed family name
                    // followed by a zero-padded counter that starts just above the current family
                    // count. "lee" with 41 families tries "L0042", then "L0043" if that is taken.
                    // PadLeft never truncates, so 10000 gives "L10000". The name is non-blank
                    // because FieldsVerified has run.
                    string firstChar = SelectedFamilyModel.FamilyName.Trim()[0].ToString().ToUpperInvariant();
                    // Each try opens its own context in FamilyNumberAlreadyExists, separate from
                    // this one.
                    int familyNum = dataContext.Families.Count();
                    do
                    {
                        ++familyNum;
                        newFamilyNum = firstChar + familyNum.ToString().PadLeft(4, '0');
                    }   // ensure that there is no family with this number (in the unlikely event they deleted one
                    while (FamilyNumberAlreadyExists(newFamilyNum));
                    // Set on the model before SaveChildrenInfo runs, because it reads FamilyId to
                    // find stale children.
                    SelectedFamilyModel.FamilyId = newFamilyNum;
                    family.FamilyNum = newFamilyNum;
                }

                // Runs for both inserts and updates, so the model's values overwrite the stored
                // ones.
                SetFamilyFields(family);

                if (!IsModifyingFamily)
                {
                    dataContext.Families.Add(family);
                }
                // Children are staged in the same context, so the family and its children are
                // committed by the single SaveChanges call below.
                SaveChildrenInfo(family.FamilyNum, dataContext);

                try
                {
                    dataContext.SaveChanges();
                }
                catch (Exception ex)
                {
                    IxvotraMessageBox.ShowDialog("Unable to save family info\r\n" + (ex.InnerException == null ? ex.Message : ex.InnerException.Message), "Invalid", "", "", false, MessageType.Error);
                    return false;
                }

                // After the first successful save, the window counts as editing an existing
                // family. Without it, a second save would generate another family number and
                // insert the family twice. It also turns off the duplicate-name warning in
                // FamilyNameLostFocus.
                IsModifyingFamily = true;
            }
            return true;
        }

        /// <summary>
        /// Copies a child model onto the entity. Names are trimmed and must be non-null, which
        /// FieldsVerified ensures. Grade and Gender are stored as short. ToBePrinted takes the
        /// combined flag passed in, not the model's own flag.
        /// </summary>
        private static void SetChildFields(Child child, ChildModel childModel, bool childsBadgeToBePrinted)
        {
            child.Grade = (short)childModel.Grade;
            child.DOB = childModel.DateOfBirth;
            child.FirstName = childModel.FirstName.Trim();
            child.Gender = (short)childModel.Gender;
            child.HasAdhd = childModel.HasAdhd;
            child.HasAllergy = childModel.HasAllergy;
            child.HasAsthma = childModel.HasAsthma;
            child.HasAutism = childModel.HasAutism;
            child.HasCornAllergy = childModel.HasCornAllergy;
            child.HasDiabetes = childModel.HasDiabetes;
            child.HasEggAllergy = childModel.HasEggAllergy;
            child.HasFishAllergy = childModel.HasFishAllergy;
            child.HasFruitAllergy = childModel.HasFruitAllergy;
            child.HasGarlicAllergy = childModel.HasGarlicAllergy;
            child.HasHearingLoss = childModel.HasHearingLoss;
            child.HasLatexAllergy = childModel.HasLatexAllergy;
            child.HasMilkAllergy = childModel.HasMilkAllergy;
            child.HasOatAllergy = childModel.HasOatAllergy;
            child.HasOtherAllergy = childModel.HasOtherAllergy;
            child.HasOtherSpecialNeed = childModel.HasOtherSpecialNeed;
            child.HasPeanutAllergy = childModel.HasPeanutAllergy;
            child.HasShellfishAllergy = childModel.HasShellfishAllergy;
            child.HasSoyAllergy = childModel.HasSoyAllergy;
            child.HasSpeechImpairment = childModel.HasSpeechImpairment;
            child.HasTreeNutAllergy = childModel.HasTreeNutAllergy;
            child.HasVisionImpairment = childModel.HasVisionImpairment;
            child.HasWheatAllergy = childModel.HasWheatAllergy;
            child.LastName = childModel.LastName.Trim();
            child.OtherAllergy = childModel.OtherAllergy;
            child.OtherSpecialNeed = childModel.OtherSpecialNeed;
            child.Picture = childModel.PicturePath;
            child.ToBePrinted = childsBadgeToBePrinted;
        }

        /// <summary>
        /// Copies the family model onto the entity. Optional text becomes "" when blank and is
        /// trimmed otherwise. Address, City, FamilyName, Name1 and ZipCode are trimmed directly,
        /// relying on FieldsVerified. Columns this window never edits keep their stored value, or
        /// get a default on a new row.
        /// </summary>
        private void SetFamilyFields(Family family)
        {
            family.Address = SelectedFamilyModel.Address.Trim();
            family.AuthorizedAdults = string.IsNullOrWhiteSpace(SelectedFamilyModel.AuthorizedAdults) ? "" : SelectedFamilyModel.AuthorizedAdults.Trim();
            // BusinessName, CellPhone and ContributorNum keep any stored value and are only set to
            // "" when null.
            family.BusinessName = family.BusinessName ?? "";
            family.CellPhone = family.CellPhone ?? "";
            family.City = SelectedFamilyModel.City.Trim();
            family.ContributorNum = family.ContributorNum ?? "";
            // Outer spaces and semicolons are stripped, matching how FieldsVerified splits the
            // list.
            family.EmailAddress = string.IsNullOrWhiteSpace(SelectedFamilyModel.EmailAddress) ? "" : SelectedFamilyModel.EmailAddress.Trim(new[] { ' ', ';' });
            // A phone is kept only when it is non-blank, has no "_" placeholder and is longer than
            // 10 characters after trimming. "(555) 123-4567" (14 characters) is kept, while
            // "(555)" or a number with an unfilled "_" is stored as "". The same rule applies to
            // HomePhone and numbers 3 to 10.
            family.EmergencyPhone = string.IsNullOrWhiteSpace(SelectedFamilyModel.EmergencyPhone) || SelectedFamilyModel.EmergencyPhone.Contains("_") || SelectedFamilyModel.EmergencyPhone.Trim().Length <= 10 ? "" : SelectedFamilyModel.EmergencyPhone.Trim();
            family.FamilyName = SelectedFamilyModel.FamilyName.Trim();
            // Cleared whenever Name2 is blank, so a second surname is not stored without a second
            // guardian.
            family.Guardian2LastName = string.IsNullOrWhiteSpace(SelectedFamilyModel.Name2) || string.IsNullOrWhiteSpace(SelectedFamilyModel.Guardian2LastName) ? "" : SelectedFamilyModel.Guardian2LastName.Trim();
            // A stored inactive flag is kept; a new family gets false.
            family.InactiveBK = family.InactiveBK ?? false;
            family.Name1 = SelectedFamilyModel.Name1.Trim();
            // Path.GetFileName strips any folder part, so only the file name is stored.
            family.ParentsPicture = !string.IsNullOrWhiteSpace(SelectedFamilyModel.ParentsPicturePath) ? Path.GetFileName(SelectedFamilyModel.ParentsPicturePath) : "";
            family.HomePhone = string.IsNullOrWhiteSpace(SelectedFamilyModel.HomePhone) || SelectedFamilyModel.HomePhone.Contains("_") || SelectedFamilyModel.HomePhone.Trim().Length <= 10 ? "" : SelectedFamilyModel.HomePhone.Trim();
            family.Name2 = string.IsNullOrWhiteSpace(SelectedFamilyModel.Name2) ? "" : SelectedFamilyModel.Name2.Trim();
            family.Phone2Name = string.IsNullOrWhiteSpace(SelectedFamilyModel.Phone2Name) ? "" : SelectedFamilyModel.Phone2Name.Trim();
            family.Phone3Name = string.IsNullOrWhiteSpace(SelectedFamilyModel.Phone3Name) ? "" : SelectedFamilyModel.Phone3Name.Trim();
            family.Phone4Name = string.IsNullOrWhiteSpace(SelectedFamilyModel.Phone4Name) ? "" : SelectedFamilyModel.Phone4Name.Trim();
            family.Phone5Name = string.IsNullOrWhiteSpace(SelectedFamilyModel.Phone5Name) ? "" : SelectedFamilyModel.Phone5Name.Trim();
            family.Phone6Name = string.IsNullOrWhiteSpace(SelectedFamilyModel.Phone6Name) ? "" : SelectedFamilyModel.Phone6Name.Trim();
            family.Phone7Name = string.IsNullOrWhiteSpace(SelectedFamilyModel.Phone7Name) ? "" : SelectedFamilyModel.Phone7Name.Trim();
            family.Phone8Name = string.IsNullOrWhiteSpace(SelectedFamilyModel.Phone8Name) ? "" : SelectedFamilyModel.Phone8Name.Trim();
            family.Phone9Name = string.IsNullOrWhiteSpace(SelectedFamilyModel.Phone9Name) ? "" : SelectedFamilyModel.Phone9Name.Trim();
            family.Phone10Name = string.IsNullOrWhiteSpace(SelectedFamilyModel.Phone10Name) ? "" : SelectedFamilyModel.Phone10Name.Trim();
            family.Phone3Number = string.IsNullOrWhiteSpace(SelectedFamilyModel.Phone3Number) || SelectedFamilyModel.Phone3Number.Contains("_") || SelectedFamilyModel.Phone3Number.Trim().Length <= 10 ? "" : SelectedFamilyModel.Phone3Number.Trim();
            family.Phone4Number = string.IsNullOrWhiteSpace(SelectedFamilyModel.Phone4Number) || SelectedFamilyModel.Phone4Number.Contains("_") || SelectedFamilyModel.Phone4Number.Trim().Length <= 10 ? "" : SelectedFamilyModel.Phone4Number.Trim();
            family.Phone5Number = string.IsNullOrWhiteSpace(SelectedFamilyModel.Phone5Number) || SelectedFamilyModel.Phone5Number.Contains("_") || SelectedFamilyModel.Phone5Number.Trim().Length <= 10 ? "" : SelectedFamilyModel.Phone5Number.Trim();
            family.Phone6Number = string.IsNullOrWhiteSpace(SelectedFamilyModel.Phone6Number) || SelectedFamilyModel.Phone6Number.Contains("_") || SelectedFamilyModel.Phone6Number.Trim().Length <= 10 ? "" : SelectedFamilyModel.Phone6Number.Trim();
            family.Phone7Number = string.IsNullOrWhiteSpace(SelectedFamilyModel.Phone7Number) || SelectedFamilyModel.Phone7Number.Contains("_") || SelectedFamilyModel.Phone7Number.Trim().Length <= 10 ? "" : SelectedFamilyModel.Phone7Number.Trim();
            family.Phone8Number = string.IsNullOrWhiteSpace(SelectedFamilyModel.Phone8Number) || SelectedFamilyModel.Phone8Number.Contains("_") || SelectedFamilyModel.Phone8Number.Trim().Length <= 10 ? "" : SelectedFamilyModel.Phone8Number.Trim();
            family.Phone9Number = string.IsNullOrWhiteSpace(SelectedFamilyModel.Phone9Number) || SelectedFamilyModel.Phone9Number.Contains("_") || SelectedFamilyModel.Phone9Number.Trim().Length <= 10 ? "" : SelectedFamilyModel.Phone9Number.Trim();
            family.Phone10Number = string.IsNullOrWhiteSpace(SelectedFamilyModel.Phone10Number) || SelectedFamilyModel.Phone10Number.Contains("_") || SelectedFamilyModel.Phone10Number.Trim().Length <= 10 ? "" : SelectedFamilyModel.Phone10Number.Trim();
            family.Phone2Relationship = string.IsNullOrWhiteSpace(SelectedFamilyModel.Phone2Relationship) ? "" : SelectedFamilyModel.Phone2Relationship.Trim();
            family.Phone3Relationship = string.IsNullOrWhiteSpace(SelectedFamilyModel.Phone3Relationship) ? "" : SelectedFamilyModel.Phone3Relationship.Trim();
            family.Phone4Relationship = string.IsNullOrWhiteSpace(SelectedFamilyModel.Phone4Relationship) ? "" : SelectedFamilyModel.Phone4Relationship.Trim();
            family.Phone5Relationship = string.IsNullOrWhiteSpace(SelectedFamilyModel.Phone5Relationship) ? "" : SelectedFamilyModel.Phone5Relationship.Trim();
            family.Phone6Relationship = string.IsNullOrWhiteSpace(SelectedFamilyModel.Phone6Relationship) ? "" : SelectedFamilyModel.Phone6Relationship.Trim();
            family.Phone7Relationship = string.IsNullOrWhiteSpace(SelectedFamilyModel.Phone7Relationship) ? "" : SelectedFamilyModel.Phone7Relationship.Trim();
            family.Phone8Relationship = string.IsNullOrWhiteSpace(SelectedFamilyModel.Phone8Relationship) ? "" : SelectedFamilyModel.Phone8Relationship.Trim();
            family.Phone9Relationship = string.IsNullOrWhiteSpace(SelectedFamilyModel.Phone9Relationship) ? "" : SelectedFamilyModel.Phone9Relationship.Trim();
            family.Phone10Relationship = string.IsNullOrWhiteSpace(SelectedFamilyModel.Phone10Relationship) ? "" : SelectedFamilyModel.Phone10Relationship.Trim();
            // Phone types are stored as their integer enum values.
            family.Phone1Type = (int)SelectedFamilyModel.Phone1Type;
            family.Phone2Type = (int)SelectedFamilyModel.Phone2Type;
            family.Phone3Type = (int)SelectedFamilyModel.Phone3Type;
            family.Phone4Type = (int)SelectedFamilyModel.Phone4Type;
            family.Phone5Type = (int)SelectedFamilyModel.Phone5Type;
            family.Phone6Type = (int)SelectedFamilyModel.Phone6Type;
            family.Phone7Type = (int)SelectedFamilyModel.Phone7Type;
            family.Phone8Type = (int)SelectedFamilyModel.Phone8Type;
            family.Phone9Type = (int)SelectedFamilyModel.Phone9Type;
            family.Phone10Type = (int)SelectedFamilyModel.Phone10Type;
            // Set only when there is no stored date, so an existing family keeps its original
            // setup date.
            family.SetupDate = family.SetupDate ?? DateTime.Today;
            // State is trimmed and upper-cased.
            family.State = string.IsNullOrWhiteSpace(SelectedFamilyModel.State) ? "" : SelectedFamilyModel.State.Trim().ToUpperInvariant();
            family.ToBePrinted = SelectedFamilyModel.ToBePrinted;
            // Always stored as "", whatever value was there before.
            family.WorkPhone = "";
            family.ZipCode = SelectedFamilyModel.ZipCode.Trim();
        }

        #endregion PRIVATE METHODS
    }
}
