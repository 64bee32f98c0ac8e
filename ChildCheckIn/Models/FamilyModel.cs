/*
 * Holds one family as a bindable record: contact details, guardian names, a photo path, check-in
 * flags and ten phone slots. Each setter raises PropertyChanged with a string literal of its
 * property name so bound views refresh, so renaming a property needs its literal changed too.
 * AuthorizedAdults also rebuilds CheckOutList, and ParentsPicturePath also announces the two photo
 * properties derived from it. The type setters for phone slots 2 to 10 clear or reset that slot's
 * dependent fields. GuardiansNames, ParentsPicture and PhotoForList are computed on every read and
 * store nothing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GarsaNor;
using GarsaNor.Helpers;

namespace ChildCheckIn.Models {
    /// <summary>
    /// Setters do not compare old and new values, so assigning the same value again still raises a
    /// notification.
    /// </summary>
    public class FamilyModel : BindableClassBase {
        // Properties
        private string _address;
        public string Address {
            get { return _address; }
            set {
                _address = value;
                OnPropertyChanged("Address");
            }
        }

        private string _authorizedAdults;
        /// <summary>
        /// Takes a comma-separated list of names. Setting it replaces CheckOutList with a new list
        /// whose first entry is always "Guardian(s)", followed by one trimmed entry per non-blank
        /// name. For example, " Ann , ,Bob" gives Guardian(s), Ann, Bob.
        /// </summary>
        public string AuthorizedAdults {
            get { return _authorizedAdults; }
            set {
                _authorizedAdults = value;
                OnPropertyChanged("AuthorizedAdults");
                var pickupList = new List<AuthorizedAdultModel> { new AuthorizedAdultModel { Name = "Guardian(s)" } };
                // Null is treated as empty, so it produces a list holding only the "Guardian(s)"
                // entry; blank pieces from doubled or trailing commas are skipped below.
                var adults = (_authorizedAdults ?? "").Split(new[] { ',' }).ToList();
                foreach (var s in adults) {
                    if (!String.IsNullOrWhiteSpace(s)) {
                        pickupList.Add(new AuthorizedAdultModel
                        {
                            Name = s.Trim()
                        });
                    }
                }
                // Assigning through the property rather than the field raises the CheckOutList
                // notification, so bound pickers pick up the new list instance.
                CheckOutList = pickupList;
            }
        }

        private string _cellPhone;
        /// <summary>
        /// Stored as typed; no formatting or validation happens here.
        /// </summary>
        public string CellPhone {
            get { return _cellPhone; }
            set {
                _cellPhone = value;
                OnPropertyChanged("CellPhone");
            }
        }

        private bool _checkedIn;
        public bool CheckedIn {
            get { return _checkedIn; }
            set {
                _checkedIn = value;
                OnPropertyChanged("CheckedIn");
            }
        }

        /// <summary>
        /// Set from outside; nothing in this class links it to CheckedIn.
        /// </summary>
        private System.Windows.Media.Imaging.BitmapImage _checkMarkImage;
        public System.Windows.Media.Imaging.BitmapImage CheckMarkImage {
            get { return _checkMarkImage; }
            set {
                _checkMarkImage = value;
                OnPropertyChanged("CheckMarkImage");
            }
        }

        private List<AuthorizedAdultModel> _checkOutList;
        /// <summary>
        /// Also settable directly, but the next AuthorizedAdults assignment overwrites it. A List
        /// raises nothing when items are added, so views refresh only when the whole list is
        /// replaced.
        /// </summary>
        public List<AuthorizedAdultModel> CheckOutList {
            get { return _checkOutList; }
            set {
                _checkOutList = value;
                OnPropertyChanged("CheckOutList");
            }
        }

        private string _childrensNames;
        /// <summary>
        /// Kept as one string; it is not split or parsed here.
        /// </summary>
        public string ChildrensNames {
            get { return _childrensNames; }
            set {
                _childrensNames = value;
                OnPropertyChanged("ChildrensNames");
            }
        }

        private string _city;
        public string City {
            get { return _city; }
            set {
                _city = value;
                OnPropertyChanged("City");
            }
        }

        private string _emailAddress;
        public string EmailAddress {
            get { return _emailAddress; }
            set {
                _emailAddress = value;
                OnPropertyChanged("EmailAddress");
            }
        }

        private string _emergencyPhone;
        /// <summary>
        /// Phone2Type resets this to the bare area code when slot 2 becomes None, so it serves as
        /// slot 2's number.
        /// </summary>
        public string EmergencyPhone {
            get { return _emergencyPhone; }
            set {
                _emergencyPhone = value;
                OnPropertyChanged("EmergencyPhone");
            }
        }

        private string _familyName;
        /// <summary>
        /// GuardiansNames always uses this for the first guardian, and for the second guardian when
        /// Guardian2LastName is blank.
        /// </summary>
        public string FamilyName {
            get { return _familyName; }
            set {
                _familyName = value;
                OnPropertyChanged("FamilyName");
            }
        }


        /// <summary>
        /// Plain auto-property with no notification, so bound views are not told when it changes.
        /// </summary>
        public string FamilyId { get; set; }


        /// <summary>
        /// The guardians as the badges print them, such as "Ann and Bob Smith" or
        /// "Ann Smith and Bob Jones" when the second guardian's last name differs.
        /// </summary>
        public string GuardiansNames {
            // Examples: Name2 blank gives "Ann Smith"; a blank or identical second last name gives
            // "Ann and Bob Smith"; a different one gives "Ann Smith and Bob Jones". Trim removes
            // stray edge spaces when parts are null. No change is announced for this property when
            // its inputs change, so views see the new text only on a fresh read.
            get {
                if (String.IsNullOrWhiteSpace(Name2)) {
                    return (Name1 + " " + FamilyName).Trim();
                }
                // A blank second last name falls back to FamilyName, which selects the shorter
                // combined form.
                string lastName2 = String.IsNullOrWhiteSpace(Guardian2LastName) ? FamilyName : Guardian2LastName;
                // The comparison is ordinal and case-sensitive, so "smith" against "Smith"
                // produces the long form.
                return lastName2 == FamilyName
                    ? (Name1 + " and " + Name2 + " " + FamilyName).Trim()
                    : (Name1 + " " + FamilyName + " and " + Name2 + " " + lastName2).Trim();
            }
        }

        private string _guardian2LastName;
        /// <summary>
        /// A blank value means the second guardian shares FamilyName in GuardiansNames.
        /// </summary>
        public string Guardian2LastName {
            get { return _guardian2LastName; }
            set {
                _guardian2LastName = value;
                OnPropertyChanged("Guardian2LastName");
            }
        }

        private string _homePhone;
        public string HomePhone {
            get { return _homePhone; }
            set {
                _homePhone = value;
                OnPropertyChanged("HomePhone");
            }
        }

        private bool _isInactive;
        public bool IsInactive {
            get { return _isInactive; }
            set {
                _isInactive = value;
                OnPropertyChanged("IsInactive");
            }
        }

        private bool _isSelected;
        public bool IsSelected {
            get { return _isSelected; }
            set {
                _isSelected = value;
                OnPropertyChanged("IsSelected");
            }
        }

        private DateTime? _lastCheckIn;
        /// <summary>
        /// Nullable, so a family can carry no check-in time at all.
        /// </summary>
        public DateTime? LastCheckIn {
            get { return _lastCheckIn; }
            set {
                _lastCheckIn = value;
                OnPropertyChanged("LastCheckIn");
            }
        }

        private bool _missingPhoto;
        /// <summary>
        /// A separate flag set from outside; it is not derived from ParentsPicturePath here.
        /// </summary>
        public bool MissingPhoto {
            get { return _missingPhoto; }
            set {
                _missingPhoto = value;
                OnPropertyChanged("MissingPhoto");
            }
        }

        /// <summary>
        /// Name1 and Name2 feed GuardiansNames, which is not re-announced when they change.
        /// </summary>
        private string _name1;
        public string Name1 {
            get { return _name1; }
            set {
                _name1 = value;
                OnPropertyChanged("Name1");
            }
        }
        private string _name2;
        public string Name2 {
            get { return _name2; }
            set {
                _name2 = value;
                OnPropertyChanged("Name2");
            }
        }

        private string _parentsPicturePath;
        /// <summary>
        /// Holds a path relative to GlobalVariables.PhotoPath. Setting it also raises PhotoForList
        /// and ParentsPicture, since both are computed from it and would otherwise show the old
        /// image.
        /// </summary>
        public string ParentsPicturePath {
            get { return _parentsPicturePath; }
            set {
                _parentsPicturePath = value;
                OnPropertyChanged("ParentsPicturePath");
                OnPropertyChanged("PhotoForList");
                OnPropertyChanged("ParentsPicture");
            }
        }

        public System.Windows.Media.Imaging.BitmapImage ParentsPicture {
            get {
                // A blank path gives GlobalVariables.MissingPhoto directly. Otherwise it uses
                // PhotoForList, falling back to MissingPhoto when that returns null because the
                // file is absent. Each read loads the file again through PhotoForList.
                return String.IsNullOrWhiteSpace(ParentsPicturePath) ? GlobalVariables.MissingPhoto : PhotoForList ?? GlobalVariables.MissingPhoto;
            }
        }

        private string _phone2Name;
        /// <summary>
        /// Contact names for slots 2 to 10 are kept only while the slot's type is Emergency; the
        /// type setters blank them otherwise.
        /// </summary>
        public string Phone2Name {
            get { return _phone2Name; }
            set {
                _phone2Name = value;
                OnPropertyChanged("Phone2Name");
            }
        }

        private string _phone3Name;
        public string Phone3Name {
            get { return _phone3Name; }
            set {
                _phone3Name = value;
                OnPropertyChanged("Phone3Name");
            }
        }

        private string _phone4Name;
        public string Phone4Name {
            get { return _phone4Name; }
            set {
                _phone4Name = value;
                OnPropertyChanged("Phone4Name");
            }
        }

        private string _phone5Name;
        public string Phone5Name {
            get { return _phone5Name; }
            set {
                _phone5Name = value;
                OnPropertyChanged("Phone5Name");
            }
        }

        private string _phone6Name;
        public string Phone6Name {
            get { return _phone6Name; }
            set {
                _phone6Name = value;
                OnPropertyChanged("Phone6Name");
            }
        }

        private string _phone7Name;
        public string Phone7Name {
            get { return _phone7Name; }
            set {
                _phone7Name = value;
                OnPropertyChanged("Phone7Name");
            }
        }

        private string _phone8Name;
        public string Phone8Name {
            get { return _phone8Name; }
            set {
                _phone8Name = value;
                OnPropertyChanged("Phone8Name");
            }
        }

        private string _phone9Name;
        public string Phone9Name {
            get { return _phone9Name; }
            set {
                _phone9Name = value;
                OnPropertyChanged("Phone9Name");
            }
        }

        private string _phone10Name;
        public string Phone10Name {
            get { return _phone10Name; }
            set {
                _phone10Name = value;
                OnPropertyChanged("Phone10Name");
            }
        }

        /// <summary>
        /// Number fields exist only for slots 3 to 10; slot 2's number lives in EmergencyPhone.
        /// </summary>
        private string _phone3Number;
        public string Phone3Number {
            get { return _phone3Number; }
            set {
                _phone3Number = value;
                OnPropertyChanged("Phone3Number");
            }
        }

        private string _phone4Number;
        public string Phone4Number {
            get { return _phone4Number; }
            set {
                _phone4Number = value;
                OnPropertyChanged("Phone4Number");
            }
        }

        private string _phone5Number;
        public string Phone5Number {
            get { return _phone5Number; }
            set {
                _phone5Number = value;
                OnPropertyChanged("Phone5Number");
            }
        }

        private string _phone6Number;
        public string Phone6Number {
            get { return _phone6Number; }
            set {
                _phone6Number = value;
                OnPropertyChanged("Phone6Number");
            }
        }

        private string _phone7Number;
        public string Phone7Number {
            get { return _phone7Number; }
            set {
                _phone7Number = value;
                OnPropertyChanged("Phone7Number");
            }
        }

        private string _phone8Number;
        public string Phone8Number {
            get { return _phone8Number; }
            set {
                _phone8Number = value;
                OnPropertyChanged("Phone8Number");
            }
        }

        private string _phone9Number;
        public string Phone9Number {
            get { return _phone9Number; }
            set {
                _phone9Number = value;
                OnPropertyChanged("Phone9Number");
            }
        }

        private string _phone10Number;
        public string Phone10Number {
            get { return _phone10Number; }
            set {
                _phone10Number = value;
                OnPropertyChanged("Phone10Number");
            }
        }

        /// <summary>
        /// Relationship labels for slots 2 to 10 follow the same rule as the names: cleared
        /// whenever the slot's type is not Emergency.
        /// </summary>
        private string _phone2Relationship;
        public string Phone2Relationship {
            get { return _phone2Relationship; }
            set {
                _phone2Relationship = value;
                OnPropertyChanged("Phone2Relationship");
            }
        }

        private string _phone3Relationship;
        public string Phone3Relationship {
            get { return _phone3Relationship; }
            set {
                _phone3Relationship = value;
                OnPropertyChanged("Phone3Relationship");
            }
        }

        private string _phone4Relationship;
        public string Phone4Relationship {
            get { return _phone4Relationship; }
            set {
                _phone4Relationship = value;
                OnPropertyChanged("Phone4Relationship");
            }
        }

        private string _phone5Relationship;
        public string Phone5Relationship {
            get { return _phone5Relationship; }
            set {
                _phone5Relationship = value;
                OnPropertyChanged("Phone5Relationship");
            }
        }

        private string _phone6Relationship;
        public string Phone6Relationship {
            get { return _phone6Relationship; }
            set {
                _phone6Relationship = value;
                OnPropertyChanged("Phone6Relationship");
            }
        }

        private string _phone7Relationship;
        public string Phone7Relationship {
            get { return _phone7Relationship; }
            set {
                _phone7Relationship = value;
                OnPropertyChanged("Phone7Relationship");
            }
        }

        private string _phone8Relationship;
        public string Phone8Relationship {
            get { return _phone8Relationship; }
            set {
                _phone8Relationship = value;
                OnPropertyChanged("Phone8Relationship");
            }
        }

        private string _phone9Relationship;
        public string Phone9Relationship {
            get { return _phone9Relationship; }
            set {
                _phone9Relationship = value;
                OnPropertyChanged("Phone9Relationship");
            }
        }

        private string _phone10Relationship;
        public string Phone10Relationship {
            get { return _phone10Relationship; }
            set {
                _phone10Relationship = value;
                OnPropertyChanged("Phone10Relationship");
            }
        }

        private PhoneType _phone1Type;
        /// <summary>
        /// Unlike slots 2 to 10, changing this type clears no other fields.
        /// </summary>
        public PhoneType Phone1Type {
            get { return _phone1Type; }
            set {
                _phone1Type = value;
                OnPropertyChanged("Phone1Type");
            }
        }

        private PhoneType _phone2Type;
        /// <summary>
        /// The type is notified first, then the dependent fields. None blanks the name and
        /// relationship and resets EmergencyPhone to "(" plus the default area code plus ")". Any
        /// type other than Emergency blanks the name and relationship again, so choosing None
        /// clears them twice and raises their notifications twice.
        /// </summary>
        public PhoneType Phone2Type {
            get { return _phone2Type; }
            set {
                _phone2Type = value;
                OnPropertyChanged("Phone2Type");
                if (_phone2Type == PhoneType.None) {
                    Phone2Name = "";
                    Phone2Relationship = "";
                    EmergencyPhone = "(" + GlobalVariables.DefaultAreaCode + ")";
                }
                if (_phone2Type != PhoneType.Emergency) {
                    Phone2Name = "";
                    Phone2Relationship = "";
                }
            }
        }

        private PhoneType _phone3Type;
        /// <summary>
        /// Follows the slot 2 rules, but None resets Phone3Number to the bracketed default area
        /// code instead of EmergencyPhone.
        /// </summary>
        public PhoneType Phone3Type {
            get { return _phone3Type; }
            set {
                _phone3Type = value;
                OnPropertyChanged("Phone3Type");
                if (_phone3Type == PhoneType.None) {
                    Phone3Name = "";
                    Phone3Number = "(" + GlobalVariables.DefaultAreaCode + ")";
                    Phone3Relationship = "";
                }
                if (_phone3Type != PhoneType.Emergency) {
                    Phone3Name = "";
                    Phone3Relationship = "";
                }
            }
        }

        private PhoneType _phone4Type;
        /// <summary>
        /// Same rules as Phone3Type, applied to the slot 4 fields.
        /// </summary>
        public PhoneType Phone4Type {
            get { return _phone4Type; }
            set {
                _phone4Type = value;
                OnPropertyChanged("Phone4Type");
                if (_phone4Type == PhoneType.None) {
                    Phone4Name = "";
                    Phone4Number = "(" + GlobalVariables.DefaultAreaCode + ")";
                    Phone4Relationship = "";
                }
                if (_phone4Type != PhoneType.Emergency) {
                    Phone4Name = "";
                    Phone4Relationship = "";
                }
            }
        }

        private PhoneType _phone5Type;
        /// <summary>
        /// Same rules as Phone3Type, applied to the slot 5 fields.
        /// </summary>
        public PhoneType Phone5Type {
            get { return _phone5Type; }
            set {
                _phone5Type = value;
                OnPropertyChanged("Phone5Type");
                if (_phone5Type == PhoneType.None) {
                    Phone5Name = "";
                    Phone5Number = "(" + GlobalVariables.DefaultAreaCode + ")";
                    Phone5Relationship = "";
                }
                if (_phone5Type != PhoneType.Emergency) {
                    Phone5Name = "";
                    Phone5Relationship = "";
                }
            }
        }

        private PhoneType _phone6Type;
        public PhoneType Phone6Type {
            get { return _phone6Type; }
            set {
                _phone6Type = value;
                OnPropertyChanged("Phone6Type");
                if (_phone6Type == PhoneType.None) {
                    Phone6Name = "";
                    Phone6Number = "(" + GlobalVariables.DefaultAreaCode + ")";
                    Phone6Relationship = "";
                }
                if (_phone6Type != PhoneType.Emergency) {
                    Phone6Name = "";
                    Phone6Relationship = "";
                }
            }
        }

        private PhoneType _phone7Type;
        /// <summary>
        /// Same rules as Phone3Type, applied to the slot 7 fields.
        /// </summary>
        public PhoneType Phone7Type {
            get { return _phone7Type; }
            set {
                _phone7Type = value;
                OnPropertyChanged("Phone7Type");
                if (_phone7Type == PhoneType.None) {
                    Phone7Name = "";
                    Phone7Number = "(" + GlobalVariables.DefaultAreaCode + ")";
                    Phone7Relationship = "";
                }
                if (_phone7Type != PhoneType.Emergency) {
                    Phone7Name = "";
                    Phone7Relationship = "";
                }
            }
        }

        private PhoneType _phone8Type;
        public PhoneType Phone8Type {
            get { return _phone8Type; }
            set {
                _phone8Type = value;
                OnPropertyChanged("Phone8Type");
                if (_phone8Type == PhoneType.None) {
                    Phone8Name = "";
                    Phone8Number = "(" + GlobalVariables.DefaultAreaCode + ")";
                    Phone8Relationship = "";
                }
                if (_phone8Type != PhoneType.Emergency) {
                    Phone8Name = "";
                    Phone8Relationship = "";
                }
            }
        }

        private PhoneType _phone9Type;
        public PhoneType Phone9Type {
            get { return _phone9Type; }
            set {
                _phone9Type = value;
                OnPropertyChanged("Phone9Type");
                if (_phone9Type == PhoneType.None) {
                    Phone9Name = "";
                    Phone9Number = "(" + GlobalVariables.DefaultAreaCode + ")";
                    Phone9Relationship = "";
                }
                if (_phone9Type != PhoneType.Emergency) {
                    Phone9Name = "";
                    Phone9Relationship = "";
                }
            }
        }

        private PhoneType _phone10Type;
        /// <summary>
        /// Same rules as Phone3Type, applied to the slot 10 fields; changing the type back to
        /// Emergency does not restore values already cleared.
        /// </summary>
        public PhoneType Phone10Type {
            get { return _phone10Type; }
            set {
                _phone10Type = value;
                OnPropertyChanged("Phone10Type");
                if (_phone10Type == PhoneType.None) {
                    Phone10Name = "";
                    Phone10Number = "(" + GlobalVariables.DefaultAreaCode + ")";
                    Phone10Relationship = "";
                }
                if (_phone10Type != PhoneType.Emergency) {
                    Phone10Name = "";
                    Phone10Relationship = "";
                }
            }
        }

        public System.Windows.Media.Imaging.BitmapImage PhotoForList {
            // Returns null for a blank path or a missing file, and ParentsPicture substitutes the
            // placeholder image for that null. An existing file is loaded through
            // ImageHelper.ResizeImage with 200 passed, and the result is not cached, so every read
            // goes to disk.
            get {
                if (String.IsNullOrWhiteSpace(ParentsPicturePath)) {
                    return null;
                }
                // Path.Combine returns ParentsPicturePath unchanged when it is already rooted, so
                // absolute paths bypass PhotoPath.
                string photoPath = System.IO.Path.Combine(GlobalVariables.PhotoPath, ParentsPicturePath);
                return System.IO.File.Exists(photoPath) ? ImageHelper.ResizeImage(photoPath, 200) : null;
            }
        }

        private string _state;
        public string State {
            get { return _state; }
            set {
                _state = value;
                OnPropertyChanged("State");
            }
        }

        private bool _toBePrinted;
        /// <summary>
        /// Only stored and announced; nothing in this class reads it.
        /// </summary>
        public bool ToBePrinted {
            get { return _toBePrinted; }
            set {
                _toBePrinted = value;
                OnPropertyChanged("ToBePrinted");
            }
        }

        private string _zipCode;
        /// <summary>
        /// Kept as a string, so leading zeros survive.
        /// </summary>
        public string ZipCode {
            get { return _zipCode; }
            set {
                _zipCode = value;
                OnPropertyChanged("ZipCode");
            }
        }
    }
}
