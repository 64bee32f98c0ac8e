using GarsaNor;

namespace ChildCheckIn.Models
{
    /// <summary>
    /// One person who may pick up a family's children: "Guardian(s)" or a name from the family's
    /// comma-separated authorized adults (FamilyModel.CheckOutList).
    /// </summary>
    public class AuthorizedAdultModel : BindableClassBase
    {
        private string _name;

        public string Name
        {
            get { return _name; }
            set
            {
                _name = value;
                OnPropertyChanged("Name");
            }
        }
    }
}
