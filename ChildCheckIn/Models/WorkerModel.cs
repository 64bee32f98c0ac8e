/*
 * Holds one worker's contact details, check-in flags and photo for data binding in a WPF view.
 * Each settable property stores its field and raises a change notice through OnPropertyChanged
 * from BindableClassBase. The computed properties (WorkersName, DefaultClassName, HasDefaultClass,
 * PhotoForList, WorkersPicture) have no fields of their own. They are refreshed by notices that
 * the setters of their source values raise. DefaultClassName queries the database on every read,
 * and the photo properties read from disk on every read, so each binding refresh repeats that
 * work.
 */
using ChildCheckIn.Data;
using GarsaNor;
using GarsaNor.Helpers;
using System;
using System.Linq;
using System.Windows.Media.Imaging;
using System.IO;

namespace ChildCheckIn.Models
{
    public class WorkerModel : BindableClassBase
    {
        private string _address;
        private string _cellPhone;

        /// <summary>
        /// CheckedIn and CheckedOut are separate flags; nothing in this class keeps them from both
        /// being true.
        /// </summary>
        private bool _checkedIn;

        private bool _checkedOut;

        private BitmapImage _checkMarkImage;
        private string _city;
        private string _defaultClass;
        private int _defaultClassNum;
        private string _emailAddress;
        private string _firstName;

        private string _homePhone;

        private bool _isInactive;

        private bool _isSelected;

        private DateTime? _lastCheckIn;

        private string _lastName;
        /// <summary>
        /// Nothing in this class sets MissingPhoto; WorkersPicture decides its fallback image
        /// without reading this flag.
        /// </summary>
        private bool _missingPhoto;

        private string _state;

        private bool _toBePrinted;

        private string _workersPicturePath;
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

        public string CellPhone
        {
            get { return _cellPhone; }
            set 
            { 
                _cellPhone = value;
                OnPropertyChanged("CellPhone");
            }
        }

        public bool CheckedIn
        {
            get { return _checkedIn; }
            set 
            { 
                _checkedIn = value;
                OnPropertyChanged("CheckedIn");
            }
        }

        public bool CheckedOut
        {
            get { return _checkedOut; }
            set 
            { 
                _checkedOut = value;
                OnPropertyChanged("CheckedOut");
            }
        }

        public BitmapImage CheckMarkImage
        {
            get { return _checkMarkImage; }
            set 
            { 
                _checkMarkImage = value;
                OnPropertyChanged("CheckMarkImage");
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

        public string DefaultClass
        {
            get { return _defaultClass; }
            set
            {
                _defaultClass = value;
                OnPropertyChanged("DefaultClass");
            }
        }

        /// <summary>
        /// Read from DefaultClassNum, whose setter raises the change notice for this property.
        /// </summary>
        public string DefaultClassName
        {
            get
            {
                // A new context is opened per read and disposed by the using block, so each read
                // of this property costs one query.
                using (IXVOTRAEntities db = new IXVOTRAEntities(GlobalVariables.ConnectionString))
                {
                    // Looks up the row whose ClassNum equals the stored number; when no row
                    // matches, FirstOrDefault gives null and the code falls through to the empty
                    // string.
                    var classRecord = db.Classes.Where(defaultClass => defaultClass.ClassNum == _defaultClassNum).FirstOrDefault();

                    if (classRecord != null) { return classRecord.ClassName; }
                }

                // The empty result covers a missing class row, and HasDefaultClass reads it as
                // having no default class.
                return "";
            }
        }

        public int DefaultClassNum
        {
            get { return _defaultClassNum; }
            set
            {
                _defaultClassNum = value;
                OnPropertyChanged("DefaultClassNum");
                // HasDefaultClass and DefaultClassName are computed from the class number, so they
                // are raised here to make bindings re-read them.
                OnPropertyChanged("HasDefaultClass");
                OnPropertyChanged("DefaultClassName");
            }
        }

        public string EmailAddress
        {
            get { return _emailAddress; }
            set 
            { 
                _emailAddress = value;
                OnPropertyChanged("EmailAddress");
            }
        }

        public string FirstName
        {
            get { return _firstName; }
            set 
            { 
                _firstName = value;
                OnPropertyChanged("FirstName");
                // WorkersName is built from both names, so this setter and the LastName setter
                // both raise it.
                OnPropertyChanged("WorkersName");
            }
        }

        public bool HasDefaultClass
        {
            // True only when a class row with the stored number exists and its name is not blank.
            // Each read runs the database query in DefaultClassName.
            get { return !string.IsNullOrWhiteSpace(DefaultClassName); }
        }

        public string HomePhone
        {
            get { return _homePhone; }
            set 
            { 
                _homePhone = value;
                OnPropertyChanged("HomePhone");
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

        public bool IsSelected
        {
            get { return _isSelected; }
            set
            {
                _isSelected = value;
                OnPropertyChanged("IsSelected");
            }
        }

        public DateTime? LastCheckIn
        {
            get { return _lastCheckIn; }
            set 
            { 
                _lastCheckIn = value;
                OnPropertyChanged("LastCheckIn");
            }
        }

        public string LastName
        {
            get { return _lastName; }
            set 
            { 
                _lastName = value;
                OnPropertyChanged("LastName");
                OnPropertyChanged("WorkersName");
            }
        }

        public bool MissingPhoto
        {
            get { return _missingPhoto; }
            set 
            { 
                _missingPhoto = value;
                OnPropertyChanged("MissingPhoto");
            }
        }

        public BitmapImage OrganizationLogo
        {
            // Passes through the shared global logo and raises no change notice of its own, so
            // bindings won't see later changes to the global.
            get { return GlobalVariables.OrganizationLogo; }
        }

        public BitmapImage PhotoForList
        {
            get
            {
                // With no path stored, this returns null before Path.Combine and the file check
                // run.
                if (String.IsNullOrWhiteSpace(WorkersPicturePath)) { return null; }

                // The stored path is taken relative to the global photo folder; an absolute stored
                // path makes Path.Combine return it unchanged.
                string workersPicturePath = System.IO.Path.Combine(GlobalVariables.PhotoPath, WorkersPicturePath);

                if (!File.Exists(workersPicturePath)) { return null; }

                // A new image is built on every read by ImageHelper.ResizeImage, called with the
                // arguments 200 and 0.
                return ImageHelper.ResizeImage(workersPicturePath, 200, 0);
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

        public bool ToBePrinted
        {
            get { return _toBePrinted; }
            set 
            { 
                _toBePrinted = value;
                OnPropertyChanged("ToBePrinted");
            }
        }

        /// <summary>
        /// Unlike the other properties, WorkerId raises no change notice, so bound views keep
        /// whatever value they first read.
        /// </summary>
        public string WorkerId { get; set; }

        public string WorkersName
        {
            // Trim drops the joining space when a name is missing: FirstName "Ann" with LastName
            // null gives "Ann ", which becomes "Ann".
            get { return (FirstName + " " + LastName).Trim(); }
        }

        public string WorkersPicturePath
        {
            get { return _workersPicturePath; }
            set { 
                _workersPicturePath = value;
                OnPropertyChanged("WorkersPicturePath");
                // WorkersPicture and PhotoForList are both derived from this path, so they are
                // raised here to make bindings reload the image.
                OnPropertyChanged("WorkersPicture");
                OnPropertyChanged("PhotoForList");
            }
        }
        public BitmapImage WorkersPicture
        {
            get {

                // Falls back to the global missing-photo image when the file is absent. For
                // example, path "a.jpg" with no such file under the photo folder makes
                // PhotoForList return null, so MissingPhoto is used.
                if (!String.IsNullOrWhiteSpace(WorkersPicturePath)) { return PhotoForList ?? GlobalVariables.MissingPhoto; }

                // Also used when no path is stored at all, so this property never returns null
                // unless the global image is null.
                return GlobalVariables.MissingPhoto; 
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
