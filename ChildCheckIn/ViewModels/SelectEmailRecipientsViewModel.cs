using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using ChildCheckIn.Data;
using ChildCheckIn.Models;
using GarsaNor;

namespace ChildCheckIn.ViewModels
{
    /// <summary>
    /// View model for select email recipients view
    /// </summary>
    public class SelectEmailRecipientsViewModel : BindableClassBase
    {
        /// <summary>
        /// Screen state for choosing e-mail recipients from families and workers, narrowed by
        /// program, class and active status.
        /// </summary>
        private bool _displayInactive;
        private bool _isLoading;
        private Class _selectedClass;
        private ListType _selectedListType;
        private Program _selectedProgram;
        private string _selectedRecipientAddresses;

        /// <summary>
        /// Addresses parsed from SelectedRecipientAddresses, less those of rows since unselected;
        /// used to pre-select rows when the lists reload, also rows a filter hid meanwhile.
        /// </summary>
        private readonly List<string> _addressesList = new List<string>();
        private List<Class> _classList = new List<Class>();
        private List<FamilyModel> _familyList = new List<FamilyModel>();
        private List<Program> _programList = new List<Program>();
        private List<WorkerModel> _workerList = new List<WorkerModel>();

        private const string AllClassesText = "All Classes";
        private const string AllProgramsText = "All Programs";

        #region Properties

        /// <summary>
        /// Model list of class items
        /// </summary>
        public List<Class> ClassList
        {
            get { return _classList; }
            set
            {
                _classList = value;
                OnPropertyChanged("ClassList");
            }
        }

        public bool DisplayInactive
        {
            get { return _displayInactive; }
            set
            {
                // Unchanged values return early so the lists are not reloaded from the database
                // for nothing.
                if (_displayInactive == value) return;
                _displayInactive = value;
                OnPropertyChanged("DisplayInactive");

                // The recipient string is rebuilt from the current selections before reloading, so
                // those addresses reach _addressesList and stay selected in the new lists.
                BuildRecipientList();
                LoadFamilyList();
                LoadWorkerList();
            }
        }

        /// <summary>
        /// Model list of family items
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

        /// <summary>
        /// Model list of program items
        /// </summary>
        public List<Program> ProgramList
        {
            get { return _programList; }
            set
            {
                _programList = value;
                OnPropertyChanged("ProgramList");
            }
        }

        /// <summary>
        /// Selected item from class list
        /// </summary>
        public Class SelectedClass
        {
            get { return _selectedClass; }
            set
            {
                // Same value returns early to avoid a reload and repeated change notifications.
                if (_selectedClass == value) return;
                _selectedClass = value;
                OnPropertyChanged("SelectedClass");

                // Only want to do this part on changes, not when we're loading
                if (!_isLoading)
                {
                    BuildRecipientList();
                    LoadFamilyList();
                    LoadWorkerList();
                }
            }
        }

        /// <summary>
        /// Selected iten from list type list
        /// </summary>
        public ListType SelectedListType
        {
            get { return _selectedListType; }
            set
            {
                _selectedListType = value;
                OnPropertyChanged("SelectedListType");
            }
        }


        /// <summary>
        /// Selected item from program list
        /// </summary>
        public Program SelectedProgram
        {
            get { return _selectedProgram; }
            set
            {
                _selectedProgram = value;
                OnPropertyChanged("SelectedProgram");

                // Every program change rebuilds the class list and resets the class to "All
                // Classes".
                LoadClassList();
            }
        }

        /// <summary>
        /// Gets or sets the string of selected recipient addresses to be emailed
        /// </summary>
        public string SelectedRecipientAddresses
        {
            get { return _selectedRecipientAddresses; }
            set
            {
                if (_selectedRecipientAddresses == value) return;
                _selectedRecipientAddresses = value;
                OnPropertyChanged("SelectedRecipientAddresses");

                // Each new value is parsed into _addressesList; addresses removed from the string
                // stay in that list.
                ParseAddresses();
            }
        }

        /// <summary>
        /// Window view
        /// </summary>
        public Window View { get; set; }

        /// <summary>
        /// Model list of worker items
        /// </summary>
        public List<WorkerModel> WorkerList
        {
            get { return _workerList; }
            set
            {
                _workerList = value;
                OnPropertyChanged("WorkerList");
            }
        }

        #endregion


        public void BuildRecipientList()
        {
            // Rows shown but not selected give up their addresses, so an unselected recipient is
            // not selected again when the lists reload.
            foreach (var address in FamilyList.Where(familyInList => !familyInList.IsSelected).Select(familyInList => familyInList.EmailAddress)
                .Concat(WorkerList.Where(workerInList => !workerInList.IsSelected).Select(workerInList => workerInList.EmailAddress)))
            {
                _addressesList.RemoveAll(kept => (address ?? "").Split(';').Select(email => email.Trim()).Contains(kept));
            }
            var addresses = new List<string>();
            // Addresses are kept in first-seen order with exact duplicates dropped, families
            // before workers.
            foreach (var familyInList in FamilyList.Where(familyInList => familyInList.IsSelected))
            {
                if (!addresses.Contains(familyInList.EmailAddress))
                    addresses.Add(familyInList.EmailAddress);
            }
            foreach (var workerInList in WorkerList.Where(workerInList => workerInList.IsSelected))
            {
                if (!addresses.Contains(workerInList.EmailAddress))
                    addresses.Add(workerInList.EmailAddress);
            }
            // Example: selected families a@x and b@x plus a worker a@x give "a@x; b@x".
            SelectedRecipientAddresses = string.Join("; ", addresses);
            // An unchanged string skips the setter's parse, which puts back what was removed above.
            ParseAddresses();
        }

        /// <summary>
        /// Loads data from source
        /// </summary>
        public void Initialize()
        {
            // Programs load first because selecting the default program loads the classes that
            // workers use for their default class names.
            LoadProgramList();
            LoadFamilyList();
            LoadWorkerList();
        }

        public void SelectOrUnselectAll(bool selectAll)
        {
            if (_selectedListType == ListType.Workers)
            {
                foreach (var worker in WorkerList)
                {
                    // Rows without an e-mail address are never selected, even when selecting all.
                    worker.IsSelected = !string.IsNullOrEmpty(worker.EmailAddress) && selectAll;
                }
                // Only items change, not the list reference, so the list change is raised manually
                // to refresh the view.
                OnPropertyChanged("WorkerList");
            }
            else
            {
                foreach (var family in FamilyList)
                {
                    family.IsSelected = !string.IsNullOrEmpty(family.EmailAddress) && selectAll;
                }
                OnPropertyChanged("FamilyList");
            }
        }

        // Loads data from database into ClassList
        private void LoadClassList()
        {
            // Nothing loads until a program is chosen.
            if (SelectedProgram == null)
                return;

            // ClassNum -1 marks the "All Classes" entry, which is first in the list and matched by
            // its name elsewhere.
            var defaultClass = new Class()
            {
                ClassName = AllClassesText,
                ClassNum = -1
            };

            var tempClassList = new List<Class> { defaultClass };

            using (var dc = new IXVOTRAEntities(GlobalVariables.ConnectionString))
            {
                tempClassList.AddRange(
                    dc.Classes.Where(
                        classItem => !classItem.IsInactive && (SelectedProgram.ProgramId == -1 ||
                                                               classItem.ProgramId == SelectedProgram.ProgramId))
                        .OrderBy(classItem => classItem.ClassName).ToList());
            }

            ClassList = tempClassList;
            // Guards the SelectedClass setter so this selection does not reload families and
            // workers, unless they were narrowed to a class and must now show all classes.
            _isLoading = SelectedClass == null || SelectedClass.ClassName == AllClassesText;
            SelectedClass = ClassList.Where(classItem => classItem.ClassName == AllClassesText).FirstOrDefault();
            _isLoading = false;
        }

        // Loads data from database into FamilyList
        private void LoadFamilyList()
        {
            using (var dc = new IXVOTRAEntities(GlobalVariables.ConnectionString))
            {
                var families = dc.Families.Select(family => family).ToList();

                // Inactive filtering is done in memory after every family is loaded.
                if (!DisplayInactive)
                    families = families.Where(family => family.InactiveCCI == false).ToList();

                var familyList = new List<FamilyModel>();

                foreach (var family in families)
                {
                    var familyModel = new FamilyModel()
                    {
                        ChildrensNames = "",
                        EmailAddress = family.EmailAddress,
                        FamilyId = family.FamilyNum,
                        FamilyName = family.FamilyName,
                        IsInactive = family.InactiveCCI,
                        Name1 = family.Name1
                    };

                    var shouldInclude = false;
                    foreach (var child in family.Children)
                    {
                        // With no class or "All Classes" chosen, each child is only added to the
                        // names list and not tested.
                        if (SelectedClass != null && SelectedClass.ClassName != AllClassesText)
                        {

                            if (HelperFunctions.IsChildInClass(DateTime.Today, SelectedClass, child.DOB,
                                (GenderType) child.Gender, (GradeType) child.Grade))
                                shouldInclude = true;
                        }

                        familyModel.ChildrensNames = familyModel.ChildrensNames + child.FirstName + ", ";

                    }

                    // Removes the trailing ", " from the names, e.g. "Ann, Ben, " becomes "Ann,
                    // Ben".
                    familyModel.ChildrensNames = familyModel.ChildrensNames.Trim();
                    familyModel.ChildrensNames = familyModel.ChildrensNames.TrimEnd(',');

                    // If no class selected, or if one is selected, only display the family
                    // if they have a child in that class. Do this because catching the emails
                    // in the model adding process was failing when family had more than 1 child in the selected class...
                    if (SelectedClass == null || (SelectedClass.ClassName == AllClassesText) ||
                        shouldInclude == true)
                    {
                        var emails = new List<string>();
                        // A family's address field may hold several addresses separated by ';';
                        // the family is selected if any of them was chosen before.
                        emails.AddRange((familyModel.EmailAddress ?? "").Split(';').Where((email) => !string.IsNullOrEmpty(email)).Select((email) => email.Trim()).ToList());

                        foreach (var email in emails)
                        {
                            if (_addressesList.Contains(email))
                            {
                                familyModel.IsSelected = true;
                            }
                        }
                        familyList.Add(familyModel);
                    }
                }
                FamilyList = familyList;
            }
        }

        // Loads data from database into ProgramList
        private void LoadProgramList()
        {
            // ProgramId -1 is the "All Programs" entry that the class query treats as matching
            // every program.
            var defaultProgram = new Program()
            {
                ProgramName = AllProgramsText,
                ProgramId = -1
            };

            var tempProgramList = new List<Program> { defaultProgram };

            using (var dc = new IXVOTRAEntities(GlobalVariables.ConnectionString))
            {
                tempProgramList.AddRange(
                    dc.Programs.OrderBy(programItem => programItem.ProgramName).ToList());
            }

            ProgramList = tempProgramList;
            // Selecting the default program also triggers LoadClassList.
            SelectedProgram =
                ProgramList.Where(program => program.ProgramName == AllProgramsText).FirstOrDefault();
        }

        // Loads data from database into WorkerList
        private void LoadWorkerList()
        {
            using (var dc = new IXVOTRAEntities(GlobalVariables.ConnectionString))
            {
                var workers = dc.Workers.OrderBy(worker => worker.LastName).ToList();

                if (!DisplayInactive)
                    workers = workers.Where(worker => worker.Inactive == false).ToList();

                var workerList = new List<WorkerModel>();

                foreach (var worker in workers)
                {
                    var workerModel = new WorkerModel()
                    {
                        DefaultClass = ClassList.Where(defaultClass => defaultClass.ClassNum == worker.ClassNum)
                             .Select(defaultClass => defaultClass.ClassName).FirstOrDefault(),
                        DefaultClassNum = worker.ClassNum,
                        EmailAddress = worker.EmailAddress,
                        FirstName = worker.FirstName,
                        IsInactive = worker.Inactive,
                        LastName = worker.LastName,
                        WorkerId = worker.WorkerNum
                    };

                    // Workers are matched to a class only by their default class number.
                    if (SelectedClass == null || (SelectedClass.ClassName == AllClassesText) ||
                        workerModel.DefaultClassNum == SelectedClass.ClassNum)
                    {
                        // Like a family's, the address field is split on ';', and the worker is
                        // selected if any of its addresses was chosen before.
                        if ((workerModel.EmailAddress ?? "").Split(';').Any(email => _addressesList.Contains(email.Trim())))
                            workerModel.IsSelected = true;
                        workerList.Add(workerModel);
                    }
                }

                WorkerList = workerList;
            }
        }

        // Puts addresses from SelectedRecipientsAddresses into _addressesList
        private void ParseAddresses()
        {
            // Empty pieces and addresses already held are skipped; kept entries are trimmed, so
            // "a@x; b@x" adds "a@x" and "b@x".
            foreach (string address in SelectedRecipientAddresses.Split(';').Where(emailAddress =>
                !string.IsNullOrEmpty(emailAddress) && !_addressesList.Contains(emailAddress.Trim())))
            {
                _addressesList.Add(address.Trim());
            }
        }
    }
}
