using System;
using GarsaNor;

namespace ChildCheckIn.Models
{
    /// <summary>
    /// One recipient of a birthday card, a miss-you card or a mailing label: who it is, where it goes
    /// and whether it is selected for printing.
    /// </summary>
    public class CardModel : BindableClassBase
    {
        private string _address;
        private DateTime? _birthDate;
        private int _childId;
        private string _city;
        private string _familyNum;
        private bool _isSelected;
        private string _name;
        private DateTime? _printedDate;
        private string _state;
        private string _zipCode;

        public string Address
        {
            get { return _address; }
            set
            {
                _address = value;
                OnPropertyChanged("Address");
            }
        }

        /// <summary>
        /// The recipient's date of birth; null for a recipient with none, such as a family label.
        /// </summary>
        public DateTime? BirthDate
        {
            get { return _birthDate; }
            set
            {
                _birthDate = value;
                OnPropertyChanged("BirthDate");
            }
        }

        /// <summary>
        /// The ChildNum of the child the card is for, so the printed date can be stored back on the
        /// child; 0 for a recipient that is not a child.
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

        public string City
        {
            get { return _city; }
            set
            {
                _city = value;
                OnPropertyChanged("City");
            }
        }

        public string FamilyNum
        {
            get { return _familyNum; }
            set
            {
                _familyNum = value;
                OnPropertyChanged("FamilyNum");
            }
        }

        /// <summary>
        /// Whether the card or label is to be printed.
        /// </summary>
        public bool IsSelected
        {
            get { return _isSelected; }
            set
            {
                _isSelected = value;
                OnPropertyChanged("IsSelected");
            }
        }

        /// <summary>
        /// The name printed on the card or label.
        /// </summary>
        public string Name
        {
            get { return _name; }
            set
            {
                _name = value;
                OnPropertyChanged("Name");
            }
        }

        /// <summary>
        /// The date a card was last printed for this recipient (Child.BirthdayCardPrintedDate); null
        /// when none has been. PrintDateToFontColorConverter greys recent ones.
        /// </summary>
        public DateTime? PrintedDate
        {
            get { return _printedDate; }
            set
            {
                _printedDate = value;
                OnPropertyChanged("PrintedDate");
            }
        }

        public string State
        {
            get { return _state; }
            set
            {
                _state = value;
                OnPropertyChanged("State");
            }
        }

        public string ZipCode
        {
            get { return _zipCode; }
            set
            {
                _zipCode = value;
                OnPropertyChanged("ZipCode");
            }
        }
    }
}
