using System;
using GarsaNor;

namespace ChildCheckIn.Models
{
    /// <summary>
    /// Bindable model for one class in the class setup and age settings windows. The database keeps
    /// one pair of bounds (Class.FromAge, Class.ToAge) that holds ages or grade numbers depending on
    /// the range type; this model keeps both kinds and maps them through FromAgeOrGrade and
    /// ToAgeOrGrade.
    /// </summary>
    public class ClassModel : BindableClassBase
    {
        private ClassAgeType _ageType;
        private string _birthdayByDay;
        private string _birthdayByMonth;
        private ClassGenderType _classGenderType;
        private int _classId;
        private string _className;
        private ClassRangeType _classRangeType;
        private bool _friday;
        private int _fromAge;
        private GradeType _fromGrade;
        private DateTime _inactiveDate = DateTime.Today;
        private bool _isInactive;
        private bool _monday;
        private string _moveOnDayOfWeekName;
        private string _moveOnMonthName;
        private string _moveOnSpecificDateDay;
        private string _moveOnSpecificDateMonth;
        private string _moveOnWeekNumber;
        private MoveToClassType _moveToClassType;
        private int _programId;
        private bool _saturday;
        private bool _sunday;
        private bool _thursday;
        private int _toAge;
        private GradeType _toGrade;
        private bool _tuesday;
        private bool _wednesday;

        /// <summary>
        /// Whether the age bounds count months or years.
        /// </summary>
        public ClassAgeType AgeType
        {
            get { return _ageType; }
            set
            {
                _ageType = value;
                OnPropertyChanged("AgeType");
            }
        }

        public string BirthdayByDay
        {
            get { return _birthdayByDay; }
            set
            {
                _birthdayByDay = value;
                OnPropertyChanged("BirthdayByDay");
            }
        }

        /// <summary>
        /// With BirthdayByDay, the date of the current year on which a child's age is measured when
        /// children move on a specific date or day (see HelperFunctions.IsChildInClass).
        /// </summary>
        public string BirthdayByMonth
        {
            get { return _birthdayByMonth; }
            set
            {
                _birthdayByMonth = value;
                OnPropertyChanged("BirthdayByMonth");
            }
        }

        public ClassGenderType ClassGenderType
        {
            get { return _classGenderType; }
            set
            {
                _classGenderType = value;
                OnPropertyChanged("ClassGenderType");
            }
        }

        /// <summary>
        /// The class's ClassNum; -1 marks a class added in the setup window and not yet saved.
        /// </summary>
        public int ClassId
        {
            get { return _classId; }
            set
            {
                _classId = value;
                OnPropertyChanged("ClassId");
            }
        }

        public string ClassName
        {
            get { return _className; }
            set
            {
                _className = value;
                OnPropertyChanged("ClassName");
            }
        }

        /// <summary>
        /// Whether the class is for a range of ages or of grades; it decides which bounds
        /// FromAgeOrGrade and ToAgeOrGrade read and write.
        /// </summary>
        public ClassRangeType ClassRangeType
        {
            get { return _classRangeType; }
            set
            {
                _classRangeType = value;
                OnPropertyChanged("ClassRangeType");
                OnPropertyChanged("FromAgeOrGrade");
                OnPropertyChanged("ToAgeOrGrade");
            }
        }

        public bool Friday
        {
            get { return _friday; }
            set
            {
                _friday = value;
                OnPropertyChanged("Friday");
            }
        }

        public int FromAge
        {
            get { return _fromAge; }
            set
            {
                _fromAge = value;
                OnPropertyChanged("FromAge");
                OnPropertyChanged("FromAgeOrGrade");
            }
        }

        /// <summary>
        /// The lower bound as the database stores it in Class.FromAge: FromAge for an age range, the
        /// grade number of FromGrade for a grade range. Setting it writes FromAge or FromGrade the
        /// same way, so ClassRangeType must be set first.
        /// </summary>
        public int FromAgeOrGrade
        {
            get { return ClassRangeType == ClassRangeType.Age ? FromAge : (int)FromGrade; }
            set
            {
                if (ClassRangeType == ClassRangeType.Age)
                {
                    FromAge = value;
                }
                else
                {
                    FromGrade = (GradeType)value;
                }
            }
        }

        public GradeType FromGrade
        {
            get { return _fromGrade; }
            set
            {
                _fromGrade = value;
                OnPropertyChanged("FromGrade");
                OnPropertyChanged("FromAgeOrGrade");
            }
        }

        /// <summary>
        /// Starts at today's date, a value the database's datetime2 column accepts; the class row
        /// stores a date even when the class is active.
        /// </summary>
        public DateTime InactiveDate
        {
            get { return _inactiveDate; }
            set
            {
                _inactiveDate = value;
                OnPropertyChanged("InactiveDate");
            }
        }

        public bool IsInactive
        {
            get { return _isInactive; }
            set
            {
                _isInactive = value;
                OnPropertyChanged("IsInactive");
            }
        }

        public bool Monday
        {
            get { return _monday; }
            set
            {
                _monday = value;
                OnPropertyChanged("Monday");
            }
        }

        public string MoveOnDayOfWeekName
        {
            get { return _moveOnDayOfWeekName; }
            set
            {
                _moveOnDayOfWeekName = value;
                OnPropertyChanged("MoveOnDayOfWeekName");
            }
        }

        public string MoveOnMonthName
        {
            get { return _moveOnMonthName; }
            set
            {
                _moveOnMonthName = value;
                OnPropertyChanged("MoveOnMonthName");
            }
        }

        public string MoveOnSpecificDateDay
        {
            get { return _moveOnSpecificDateDay; }
            set
            {
                _moveOnSpecificDateDay = value;
                OnPropertyChanged("MoveOnSpecificDateDay");
            }
        }

        public string MoveOnSpecificDateMonth
        {
            get { return _moveOnSpecificDateMonth; }
            set
            {
                _moveOnSpecificDateMonth = value;
                OnPropertyChanged("MoveOnSpecificDateMonth");
            }
        }

        /// <summary>
        /// With MoveOnDayOfWeekName and MoveOnMonthName, the day children move on when MoveToClassType
        /// is OnDay, such as the "2nd" "Sunday" of "August".
        /// </summary>
        public string MoveOnWeekNumber
        {
            get { return _moveOnWeekNumber; }
            set
            {
                _moveOnWeekNumber = value;
                OnPropertyChanged("MoveOnWeekNumber");
            }
        }

        /// <summary>
        /// Describes when children move on to the next class, built from MoveToClassType and the
        /// move-on and birthday fields. Those setters raise no notice for it; RefreshMovesOnText
        /// does, once they have been set.
        /// </summary>
        public string MovesOnText
        {
            get
            {
                switch (MoveToClassType)
                {
                    case MoveToClassType.OnSpecificDate:
                        return string.Format("Children move on {0} {1}, by their age on {2} {3}.",
                                             MoveOnSpecificDateMonth, MoveOnSpecificDateDay, BirthdayByMonth, BirthdayByDay);
                    case MoveToClassType.OnDay:
                        return string.Format("Children move on the {0} {1} of {2}, by their age on {3} {4}.",
                                             MoveOnWeekNumber, MoveOnDayOfWeekName, MoveOnMonthName, BirthdayByMonth, BirthdayByDay);
                    default:
                        return "Children move on their birthday.";
                }
            }
        }

        public MoveToClassType MoveToClassType
        {
            get { return _moveToClassType; }
            set
            {
                _moveToClassType = value;
                OnPropertyChanged("MoveToClassType");
            }
        }

        public int ProgramId
        {
            get { return _programId; }
            set
            {
                _programId = value;
                OnPropertyChanged("ProgramId");
            }
        }

        public bool Saturday
        {
            get { return _saturday; }
            set
            {
                _saturday = value;
                OnPropertyChanged("Saturday");
            }
        }

        public bool Sunday
        {
            get { return _sunday; }
            set
            {
                _sunday = value;
                OnPropertyChanged("Sunday");
            }
        }

        public bool Thursday
        {
            get { return _thursday; }
            set
            {
                _thursday = value;
                OnPropertyChanged("Thursday");
            }
        }

        public int ToAge
        {
            get { return _toAge; }
            set
            {
                _toAge = value;
                OnPropertyChanged("ToAge");
                OnPropertyChanged("ToAgeOrGrade");
            }
        }

        /// <summary>
        /// The upper bound as the database stores it in Class.ToAge; see FromAgeOrGrade.
        /// </summary>
        public int ToAgeOrGrade
        {
            get { return ClassRangeType == ClassRangeType.Age ? ToAge : (int)ToGrade; }
            set
            {
                if (ClassRangeType == ClassRangeType.Age)
                {
                    ToAge = value;
                }
                else
                {
                    ToGrade = (GradeType)value;
                }
            }
        }

        public GradeType ToGrade
        {
            get { return _toGrade; }
            set
            {
                _toGrade = value;
                OnPropertyChanged("ToGrade");
                OnPropertyChanged("ToAgeOrGrade");
            }
        }

        public bool Tuesday
        {
            get { return _tuesday; }
            set
            {
                _tuesday = value;
                OnPropertyChanged("Tuesday");
            }
        }

        public bool Wednesday
        {
            get { return _wednesday; }
            set
            {
                _wednesday = value;
                OnPropertyChanged("Wednesday");
            }
        }

        /// <summary>
        /// Raises the change notice for MovesOnText after the move-on fields have been set.
        /// </summary>
        public void RefreshMovesOnText()
        {
            OnPropertyChanged("MovesOnText");
        }
    }
}
