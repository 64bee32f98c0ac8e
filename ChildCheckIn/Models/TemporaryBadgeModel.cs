using System.Windows.Media.Imaging;
using GarsaNor;

namespace ChildCheckIn.Models
{
    /// <summary>
    /// One temporary badge offered in the main window's check-in panel: the family, child or worker
    /// it is for, and a check mark that turns from yellow to green once the badge is printed.
    /// </summary>
    public class TemporaryBadgeModel : BindableClassBase
    {
        private BitmapImage _checkMarkImage;

        public BitmapImage CheckMarkImage
        {
            get { return _checkMarkImage; }
            set
            {
                _checkMarkImage = value;
                OnPropertyChanged("CheckMarkImage");
            }
        }

        /// <summary>
        /// The name shown beside the check mark.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// The FamilyModel, ChildModel or WorkerModel the badge is printed for.
        /// </summary>
        public object Person { get; set; }
    }
}
