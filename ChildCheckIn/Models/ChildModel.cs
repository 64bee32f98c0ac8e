/*
 * Holds one child's record as bindable properties for the family window, the badges and the main
 * window. Each setter stores its field and calls OnPropertyChanged from BindableClassBase.
 * ChildsName and AllergiesAndSpecialNeeds have no field and are rebuilt from the other properties
 * on every read. FirstName and LastName also announce ChildsName. No setter announces
 * AllergiesAndSpecialNeeds, so a binding to it shows a changed flag only when the value is read
 * again. NeedsBadgePrinted alone ignores an unchanged value and raises its own event for the
 * family window.
 */
using System;
using System.Collections.Generic;
using ChildCheckIn.Data;
using GarsaNor;

namespace ChildCheckIn.Models
{
    /// <summary>
    /// Bindable model for one child: the family window edits it, the badges print it and the main
    /// window checks it in and out. It holds no WPF types; the photo is kept as a file name and the
    /// caller builds the image.
    /// </summary>
    public class ChildModel : BindableClassBase
    {
        /// <summary>
        /// CheckedIn and CheckedOut are separate fields; nothing in this class keeps them
        /// consistent, so a caller that changes one decides the other.
        /// </summary>
        private bool _checkedIn;
        private bool _checkedOut;
        private string _checkedOutBy;
        private int _childId;
        /// <summary>
        /// A DateTime, not a nullable one, so a child whose birth date was never set reads as
        /// DateTime.MinValue rather than null.
        /// </summary>
        private DateTime _dateOfBirth;
        private string _familyName;
        private string _familyNum;
        private string _firstName;
        private GenderType _gender;
        private GradeType _grade;
        private bool _hasAdhd;
        private bool _hasAllergy;
        private bool _hasAsthma;
        private bool _hasAutism;
        private bool _hasCornAllergy;
        private bool _hasDiabetes;
        private bool _hasEggAllergy;
        private bool _hasFishAllergy;
        private bool _hasFruitAllergy;
        private bool _hasGarlicAllergy;
        private bool _hasHearingLoss;
        private bool _hasLatexAllergy;
        private bool _hasMilkAllergy;
        private bool _hasOatAllergy;
        private bool _hasOtherAllergy;
        private bool _hasOtherSpecialNeed;
        private bool _hasPeanutAllergy;
        private bool _hasShellfishAllergy;
        private bool _hasSoyAllergy;
        private bool _hasSpeechImpairment;
        private bool _hasTreeNutAllergy;
        private bool _hasVisionImpairment;
        private bool _hasWheatAllergy;
        private string _lastName;
        /// <summary>
        /// Starts false, so assigning false to a new child raises neither the change notice nor
        /// NeedsBadgePrintedChangedEvent.
        /// </summary>
        private bool _needsBadgePrinted;
        private string _otherAllergy;
        private string _otherSpecialNeed;
        private string _picturePath;
        /// <summary>
        /// Class comes from ChildCheckIn.Data, which is the model's only tie to the data layer
        /// besides the grade and gender types.
        /// </summary>
        private Class _selectedClass;

        /// <summary>
        /// Raised when NeedsBadgePrinted changes value, so the family window can recompute whether
        /// any child's badge is to be printed.
        /// </summary>
        public event EventHandler NeedsBadgePrintedChangedEvent;

        public bool CheckedIn
        {
            get { return _checkedIn; }
            // Like most setters here, it raises a change notice on every assignment, even one that
            // repeats the current value; only NeedsBadgePrinted compares first.
            set
            {
                _checkedIn = value;
                OnPropertyChanged("CheckedIn");
            }
        }

        public bool CheckedOut
        {
            get { return _checkedOut; }
            // Set independently of CheckedIn; see the note on the fields.
            set
            {
                _checkedOut = value;
                OnPropertyChanged("CheckedOut");
            }
        }

        /// <summary>
        /// The name of the person who picked the child up: "Guardian(s)" or one of the family's
        /// authorized adults (FamilyModel.CheckOutList), as stored in ChildCheckIn.CheckedOutBy.
        /// </summary>
        public string CheckedOutBy
        {
            get { return _checkedOutBy; }
            set
            {
                _checkedOutBy = value;
                OnPropertyChanged("CheckedOutBy");
            }
        }

        /// <summary>
        /// The child's ChildNum; -1 marks a child added in the family window and not yet saved.
        /// </summary>
        public int ChildId
        {
            get { return _childId; }
            set
            {
                _childId = value;
                OnPropertyChanged("ChildId");
            }
        }

        /// <summary>
        /// The name shown in lists and messages: first and last name, trimmed.
        /// </summary>
        public string ChildsName
        {
            // Null names concatenate as empty, so FirstName "Ana" with LastName null gives "Ana "
            // and then "Ana", and two null names give "".
            get { return (FirstName + " " + LastName).Trim(); }
        }

        /// <summary>
        /// The child's allergies and special needs in one line for the badges, such as
        /// "Peanuts, Asthma, Bees"; empty when there are none. The Other entries show their text.
        /// </summary>
        public string AllergiesAndSpecialNeeds
        {
            get
            {
                // Built anew on each read and never cached, so it always matches the current
                // flags, even though no notice announces a change to it.
                var needs = new List<string>();
                // The array order is the output order: the allergies first, then the special
                // needs. A child with HasPeanutAllergy and HasAsthma gets "Peanuts, Asthma".
                // HasAllergy stands apart from the specific flags and adds "Allergy" on its own,
                // so HasAllergy plus HasMilkAllergy gives "Allergy, Milk".
                var flags = new[]
                {
                    Tuple.Create(HasAllergy, "Allergy"), Tuple.Create(HasCornAllergy, "Corn"),
                    Tuple.Create(HasEggAllergy, "Eggs"), Tuple.Create(HasFishAllergy, "Fish"),
                    Tuple.Create(HasFruitAllergy, "Fruit"), Tuple.Create(HasGarlicAllergy, "Garlic"),
                    Tuple.Create(HasLatexAllergy, "Latex"), Tuple.Create(HasMilkAllergy, "Milk"),
                    Tuple.Create(HasOatAllergy, "Oats"), Tuple.Create(HasPeanutAllergy, "Peanuts"),
                    Tuple.Create(HasShellfishAllergy, "Shellfish"), Tuple.Create(HasSoyAllergy, "Soy"),
                    Tuple.Create(HasTreeNutAllergy, "Tree Nuts"), Tuple.Create(HasWheatAllergy, "Wheat"),
                    Tuple.Create(HasOtherAllergy, string.IsNullOrWhiteSpace(OtherAllergy) ? "Other Allergy" : OtherAllergy.Trim()),
                    Tuple.Create(HasAdhd, "ADHD"), Tuple.Create(HasAsthma, "Asthma"),
                    Tuple.Create(HasAutism, "Autism"), Tuple.Create(HasDiabetes, "Diabetes"),
                    Tuple.Create(HasHearingLoss, "Hearing Loss"), Tuple.Create(HasSpeechImpairment, "Speech Impairment"),
                    Tuple.Create(HasVisionImpairment, "Vision Impairment"),
                    Tuple.Create(HasOtherSpecialNeed, string.IsNullOrWhiteSpace(OtherSpecialNeed) ? "Other Special Need" : OtherSpecialNeed.Trim())
                };
                // An Other text counts only when its flag is set. OtherAllergy " Bees " with
                // HasOtherAllergy set gives "Bees"; a blank text gives "Other Allergy"; any text
                // with the flag clear is ignored.
                foreach (var flag in flags)
                {
                    if (flag.Item1)
                    {
                        needs.Add(flag.Item2);
                    }
                }
                // With no flag set, string.Join over an empty list returns "", which the badges
                // show as an empty line.
                return string.Join(", ", needs);
            }
        }

        public DateTime DateOfBirth
        {
            get { return _dateOfBirth; }
            set
            {
                _dateOfBirth = value;
                OnPropertyChanged("DateOfBirth");
            }
        }

        public string FamilyName
        {
            get { return _familyName; }
            set
            {
                _familyName = value;
                OnPropertyChanged("FamilyName");
            }
        }

        /// <summary>
        /// The family's number, such as "S0058"; "-1" for a child not yet saved.
        /// </summary>
        public string FamilyNum
        {
            get { return _familyNum; }
            set
            {
                _familyNum = value;
                OnPropertyChanged("FamilyNum");
            }
        }

        public string FirstName
        {
            get { return _firstName; }
            set
            {
                // ChildsName depends on this field, so it is announced too; otherwise a list
                // showing the full name would keep the old one.
                _firstName = value;
                OnPropertyChanged("FirstName");
                OnPropertyChanged("ChildsName");
            }
        }

        public GenderType Gender
        {
            get { return _gender; }
            set
            {
                _gender = value;
                OnPropertyChanged("Gender");
            }
        }

        public GradeType Grade
        {
            get { return _grade; }
            set
            {
                _grade = value;
                OnPropertyChanged("Grade");
            }
        }

        public bool HasAdhd
        {
            get { return _hasAdhd; }
            set
            {
                _hasAdhd = value;
                OnPropertyChanged("HasAdhd");
            }
        }

        /// <summary>
        /// Setting this general flag does not set or clear any specific allergy flag, nor the
        /// reverse; each one feeds AllergiesAndSpecialNeeds separately.
        /// </summary>
        public bool HasAllergy
        {
            get { return _hasAllergy; }
            set
            {
                _hasAllergy = value;
                OnPropertyChanged("HasAllergy");
            }
        }

        public bool HasAsthma
        {
            get { return _hasAsthma; }
            set
            {
                _hasAsthma = value;
                OnPropertyChanged("HasAsthma");
            }
        }

        public bool HasAutism
        {
            get { return _hasAutism; }
            set
            {
                _hasAutism = value;
                OnPropertyChanged("HasAutism");
            }
        }

        public bool HasCornAllergy
        {
            get { return _hasCornAllergy; }
            set
            {
                _hasCornAllergy = value;
                OnPropertyChanged("HasCornAllergy");
            }
        }

        public bool HasDiabetes
        {
            get { return _hasDiabetes; }
            set
            {
                _hasDiabetes = value;
                OnPropertyChanged("HasDiabetes");
            }
        }

        public bool HasEggAllergy
        {
            get { return _hasEggAllergy; }
            set
            {
                _hasEggAllergy = value;
                OnPropertyChanged("HasEggAllergy");
            }
        }

        public bool HasFishAllergy
        {
            get { return _hasFishAllergy; }
            set
            {
                _hasFishAllergy = value;
                OnPropertyChanged("HasFishAllergy");
            }
        }

        public bool HasFruitAllergy
        {
            get { return _hasFruitAllergy; }
            set
            {
                _hasFruitAllergy = value;
                OnPropertyChanged("HasFruitAllergy");
            }
        }

        public bool HasGarlicAllergy
        {
            get { return _hasGarlicAllergy; }
            set
            {
                _hasGarlicAllergy = value;
                OnPropertyChanged("HasGarlicAllergy");
            }
        }

        public bool HasHearingLoss
        {
            get { return _hasHearingLoss; }
            set
            {
                _hasHearingLoss = value;
                OnPropertyChanged("HasHearingLoss");
            }
        }

        public bool HasLatexAllergy
        {
            get { return _hasLatexAllergy; }
            set
            {
                _hasLatexAllergy = value;
                OnPropertyChanged("HasLatexAllergy");
            }
        }

        public bool HasMilkAllergy
        {
            get { return _hasMilkAllergy; }
            set
            {
                _hasMilkAllergy = value;
                OnPropertyChanged("HasMilkAllergy");
            }
        }

        public bool HasOatAllergy
        {
            get { return _hasOatAllergy; }
            set
            {
                _hasOatAllergy = value;
                OnPropertyChanged("HasOatAllergy");
            }
        }

        public bool HasOtherAllergy
        {
            get { return _hasOtherAllergy; }
            set
            {
                _hasOtherAllergy = value;
                OnPropertyChanged("HasOtherAllergy");
            }
        }

        public bool HasOtherSpecialNeed
        {
            get { return _hasOtherSpecialNeed; }
            set
            {
                _hasOtherSpecialNeed = value;
                OnPropertyChanged("HasOtherSpecialNeed");
            }
        }

        public bool HasPeanutAllergy
        {
            get { return _hasPeanutAllergy; }
            set
            {
                _hasPeanutAllergy = value;
                OnPropertyChanged("HasPeanutAllergy");
            }
        }

        public bool HasShellfishAllergy
        {
            get { return _hasShellfishAllergy; }
            set
            {
                _hasShellfishAllergy = value;
                OnPropertyChanged("HasShellfishAllergy");
            }
        }

        public bool HasSoyAllergy
        {
            get { return _hasSoyAllergy; }
            set
            {
                _hasSoyAllergy = value;
                OnPropertyChanged("HasSoyAllergy");
            }
        }

        public bool HasSpeechImpairment
        {
            get { return _hasSpeechImpairment; }
            set
            {
                _hasSpeechImpairment = value;
                OnPropertyChanged("HasSpeechImpairment");
            }
        }

        public bool HasTreeNutAllergy
        {
            get { return _hasTreeNutAllergy; }
            set
            {
                _hasTreeNutAllergy = value;
                OnPropertyChanged("HasTreeNutAllergy");
            }
        }

        public bool HasVisionImpairment
        {
            get { return _hasVisionImpairment; }
            set
            {
                _hasVisionImpairment = value;
                OnPropertyChanged("HasVisionImpairment");
            }
        }

        public bool HasWheatAllergy
        {
            get { return _hasWheatAllergy; }
            set
            {
                _hasWheatAllergy = value;
                OnPropertyChanged("HasWheatAllergy");
            }
        }

        public string LastName
        {
            get { return _lastName; }
            set
            {
                // As with FirstName, the second notice keeps bindings to ChildsName current.
                _lastName = value;
                OnPropertyChanged("LastName");
                OnPropertyChanged("ChildsName");
            }
        }

        /// <summary>
        /// Whether the child's permanent badge is to be printed. Setting a different value raises
        /// NeedsBadgePrintedChangedEvent after the change notice.
        /// </summary>
        public bool NeedsBadgePrinted
        {
            get { return _needsBadgePrinted; }
            set
            {
                // Assigning the same value returns at once, so setting true twice raises one
                // change notice and one event, not two.
                if (_needsBadgePrinted == value) { return; }
                // The field is stored before anything is raised, so a handler that reads
                // NeedsBadgePrinted sees the new value.
                _needsBadgePrinted = value;
                OnPropertyChanged("NeedsBadgePrinted");
                // The null-conditional call raises nothing when no handler is attached, such as on
                // a child never shown in the family window.
                NeedsBadgePrintedChangedEvent?.Invoke(this, EventArgs.Empty);
            }
        }

        public string OtherAllergy
        {
            get { return _otherAllergy; }
            set
            {
                // Read by AllergiesAndSpecialNeeds only while HasOtherAllergy is set, and trimmed
                // there, not here, so the stored text keeps any spaces the user typed.
                _otherAllergy = value;
                OnPropertyChanged("OtherAllergy");
            }
        }

        public string OtherSpecialNeed
        {
            get { return _otherSpecialNeed; }
            set
            {
                // Used the same way as OtherAllergy, behind HasOtherSpecialNeed, and trimmed only
                // when the badge line is built.
                _otherSpecialNeed = value;
                OnPropertyChanged("OtherSpecialNeed");
            }
        }

        /// <summary>
        /// The photo's file name, resolved against GlobalVariables.PhotoPath by whoever shows it.
        /// </summary>
        public string PicturePath
        {
            get { return _picturePath; }
            set
            {
                // Stored as given with no check that the file exists;
                // PhotoFileNameToImageConverter shows the missing-photo image for a blank name or
                // an absent file.
                _picturePath = value;
                OnPropertyChanged("PicturePath");
            }
        }

        /// <summary>
        /// The class the child is checked into; null when no class fits the child today.
        /// </summary>
        public Class SelectedClass
        {
            get { return _selectedClass; }
            set
            {
                // Replaced without comparing, so assigning the same class again still raises the
                // change notice.
                _selectedClass = value;
                OnPropertyChanged("SelectedClass");
            }
        }
    }
}
