using GarsaNor;

namespace ChildCheckIn.Models
{
    /// <summary>
    /// One child, family or worker offered in the report parameters list for an individual report
    /// (IndividualReportChoice).
    /// </summary>
    public class IndividualReportModel : BindableClassBase
    {
        private string _individualId;
        private string _individualName;

        /// <summary>
        /// The individual's number as text: the ChildNum of a child, the FamilyNum of a family
        /// (such as "S0058") or the WorkerNum of a worker.
        /// </summary>
        public string IndividualId
        {
            get { return _individualId; }
            set
            {
                _individualId = value;
                OnPropertyChanged("IndividualId");
            }
        }

        /// <summary>
        /// The name shown in the list.
        /// </summary>
        public string IndividualName
        {
            get { return _individualName; }
            set
            {
                _individualName = value;
                OnPropertyChanged("IndividualName");
            }
        }
    }
}
