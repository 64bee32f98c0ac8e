/*
 * View model behind the add/edit worker window. It loads city, zip code and active class lists
 * from the database, each load through its own short-lived IXVOTRAEntities context, and keeps the
 * worker being edited in SelectedWorkerModel. The other methods act on that model: photo handling,
 * badge preview and printing, lookups on lost focus, and saving. Initialize has to run after
 * SelectedWorkerModel and IsModifyingWorker are set, because the list loads and the new-worker
 * defaults read them. Saving goes WorkerSaved → FieldsVerified → SaveWorkerInfo → SetWorkerFields,
 * and a successful insert switches the view model into modify mode for later saves.
 */
using ChildCheckIn.Data;
using ChildCheckIn.Helpers;
using ChildCheckIn.Models;
using ChildCheckIn.Views;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using GarsaNor;
using System.Data.Entity;

namespace ChildCheckIn.ViewModels
{
    /// <summary>
    /// Each list setter replaces the whole list and then raises OnPropertyChanged with the
    /// property's name, so bound controls refresh. Callers therefore build a new list instead of
    /// changing the current one in place.
    /// </summary>
    internal class AddEditWorkerViewModel : BindableClassBase
    {
        /// <summary>
        /// Distinct city names taken from the ZipCodes table, sorted. Cities added through
        /// AddCityToList live only here until zip codes are saved for them.
        /// </summary>
        private List<string> _cityList = new List<string>();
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
        /// Only classes not marked inactive, ordered by ClassName.
        /// </summary>
        private List<Class> _classList = new List<Class>();
        public List<Class> ClassList 
        {
            get { return _classList; }
            set
            {
                _classList = value;
                OnPropertyChanged("ClassList");
            }
        }

        /// <summary>
        /// Zip codes known for the worker's current City, sorted and without duplicates.
        /// </summary>
        private List<string> _zipCodeList = new List<string>();
        public List<string> ZipCodeList 
        {
            get { return _zipCodeList; }
            set
            {
                _zipCodeList = value;
                OnPropertyChanged("ZipCodeList");
            }
        }
        
        /// <summary>
        /// Class chosen for the worker. On save its ClassNum goes to worker.ClassNum, or -1 when
        /// nothing is chosen. Before each badge preview or print it is also written onto the
        /// badge's model.
        /// </summary>
        private Class _defaultClass;
        public Class DefaultClass
        {
            get { return _defaultClass; }
            set
            {
                _defaultClass = value;
                OnPropertyChanged("DefaultClass");
            }
        }
        /// <summary>
        /// False means a new worker: Initialize fills defaults, the last-name lookup runs, and
        /// SaveWorkerInfo inserts a row with a new number. True means the row matching WorkerId is
        /// updated. SaveWorkerInfo sets it to true after a successful save.
        /// </summary>
        public bool IsModifyingWorker { get; set; }
        private PrintChoice _printChoiceSelection;
        public PrintChoice PrintChoiceSelection 
        {
            get { return _printChoiceSelection; }
            set
            {
                _printChoiceSelection = value;
                OnPropertyChanged("PrintChoiceSelection"); 
            }
        }
        private WorkerModel _selectedWorkerModel = null;
        public WorkerModel SelectedWorkerModel
        {
            get { return _selectedWorkerModel; }
            set
            {
                _selectedWorkerModel = value;
                OnPropertyChanged("SelectedWorkerModel");
            }
        }
        /// <summary>
        /// Owner of this view model's dialogs. FieldsVerified also uses it to select or focus the
        /// field that failed.
        /// </summary>
        public AddEditWorkerWindow View { get; set; }

        /// <summary>
        /// Adds the typed city to the in-memory list only, not to the database. Example:
        /// {"Alton","Cary"} plus "Bristol" gives {"Alton","Bristol","Cary"}. Contains is
        /// case-sensitive, so "cary" would be added as a separate entry.
        /// </summary>
        public void AddCityToList()
        {
            if (SelectedWorkerModel == null) return;
            if (!String.IsNullOrWhiteSpace(SelectedWorkerModel.City) && !CityList.Contains(SelectedWorkerModel.City))
            {
                // A fresh list gives the property a new reference, so the setter's change
                // notification makes the combo box rebind.
                var newList = new List<string>(CityList.ToArray());
                newList.Add(SelectedWorkerModel.City);
                newList.Sort();
                CityList = newList;
            }
        }
        /// <summary>
        /// Same copy, add, sort and reassign steps as AddCityToList, applied to the zip code list.
        /// </summary>
        public void AddZipCodeToList()
        {
            if (SelectedWorkerModel == null) return;
            if (!String.IsNullOrWhiteSpace(SelectedWorkerModel.ZipCode) && !_zipCodeList.Contains(SelectedWorkerModel.ZipCode))
            {
                var newList = new List<string>(ZipCodeList.ToArray());
                newList.Add(SelectedWorkerModel.ZipCode);
                newList.Sort();
                ZipCodeList = newList;
            }
        }
        /// <summary>
        /// Deletes every ZipCodes row for this city and saves at once, then drops the name from
        /// CityList. CityList is built from ZipCodes, so the city will not come back on the next
        /// load.
        /// </summary>
        public void DeleteCityFromList(string cityName)
        {
            if (String.IsNullOrWhiteSpace(cityName)) return;
            using (var dbContext = new IXVOTRAEntities(GlobalVariables.ConnectionString))
            {
                foreach (var zipCode in dbContext.ZipCodes.Where(zipCode => zipCode.City == cityName))
                {
                    dbContext.ZipCodes.Remove(zipCode);
                }
                dbContext.SaveChanges();

                if (CityList.Contains(cityName))
                {
                    List<string> newList = new List<string>(CityList.ToArray());
                    newList.Remove(cityName);
                    CityList = newList;
                }
                if (SelectedWorkerModel != null)
                {
                    // The worker's City is cleared so the form does not keep showing the deleted
                    // city.
                    SelectedWorkerModel.City = "";
                }
            }
        }
        /// <summary>
        /// The filter matches on the zip value only, so rows with this zip are deleted for every
        /// city, not just the worker's. The database change is saved before the in-memory list and
        /// the model are updated.
        /// </summary>
        public void DeleteZipCodeFromList(string zipCode)
        {
            if (String.IsNullOrWhiteSpace(zipCode)) return;

            using (var dbContext = new IXVOTRAEntities(GlobalVariables.ConnectionString))
            {
                foreach (var item in dbContext.ZipCodes.Where(zipcode => zipcode.ZipCode1 == zipCode))
                {
                    dbContext.ZipCodes.Remove(item);
                }
                dbContext.SaveChanges();

                if (ZipCodeList.Contains(zipCode))
                {
                    List<string> newList = new List<string>(ZipCodeList.ToArray());
                    newList.Remove(zipCode);
                    ZipCodeList = newList;
                }
                if (SelectedWorkerModel != null)
                {
                    SelectedWorkerModel.ZipCode = "";
                }
            }
        }
        /// <summary>
        /// Rotates the stored photo 90 degrees clockwise and writes it back over the same file.
        /// </summary>
        public void RotatePhoto()
        {
            if (SelectedWorkerModel == null) return;
            // WorkersPicturePath holds a file name relative to PhotoPath, the form
            // PromptForPicture and SetWorkerFields use.
            if (String.IsNullOrEmpty(SelectedWorkerModel.WorkersPicturePath)) return;
            string path = Path.Combine(GlobalVariables.PhotoPath, SelectedWorkerModel.WorkersPicturePath);
            if (!File.Exists(path))
            {
                IxvotraMessageBox.ShowDialog(string.Format("The file: '{0}' cannot be located.", path), "Photo File Not Found"); return;
            }

            // The whole file is read into memory first, so no handle to the file stays open while
            // the rotated image is saved back to that path.
            using (var stream = new MemoryStream(File.ReadAllBytes(path)))
            using (System.Drawing.Image image = System.Drawing.Image.FromStream(stream))
            {
                image.RotateFlip(RotateFlipType.Rotate90FlipNone);
                image.Save(path);
            }
            SelectedWorkerModel.WorkersPicturePath = SelectedWorkerModel.WorkersPicturePath;       //triggers the binding to re-do the image and update for the rotation
        }
        /// <summary>
        /// Opens the camera window modally, sharing the same model. The picture path changes only
        /// when the window returns true; a null or false result leaves it as it was.
        /// </summary>
        public void TakePhoto()
        {
            var takePhotoWindow = new TakePhotoWindow
            {
                Owner = View,
                SelectedWorkerModel = SelectedWorkerModel
            };
            bool? dialogResult = takePhotoWindow.ShowDialog();
            if (dialogResult != null && dialogResult.Value)
            {
                SelectedWorkerModel.WorkersPicturePath = takePhotoWindow.PermanentPicturePath;
            }
        }
        /// <summary>
        /// Runs only while adding a worker with a non-blank last name. First it offers to copy
        /// contact details from a family whose guardian 1 (Name1 with FamilyName) or guardian 2
        /// (Name2 with Guardian2LastName) has the same first and last name. Then it warns about
        /// existing workers with this last name. Neither step blocks entry.
        /// </summary>
        public void WorkerLastNameLostFocus(string workerLastName)
        {
            if (IsModifyingWorker || String.IsNullOrWhiteSpace(workerLastName)) return;
            using (var dbContext = new IXVOTRAEntities(GlobalVariables.ConnectionString))
            {
                List<Family> families = dbContext.Families.Where(existingFamily => (existingFamily.Name1 == SelectedWorkerModel.FirstName && existingFamily.FamilyName == workerLastName)
                                                                                || (existingFamily.Name2 == SelectedWorkerModel.FirstName && existingFamily.Guardian2LastName == workerLastName)).ToList();

                if (families.Count > 0)
                {
                    // Entities are projected into FamilyModel objects while the context is still
                    // open, because the dialog uses them after the context is disposed.
                    List<FamilyModel> familyModels = families.Select(family => new FamilyModel
                    {
                        Address = family.Address,
                        CellPhone = family.CellPhone,
                        City = family.City,
                        EmailAddress = family.EmailAddress,
                        FamilyId = family.FamilyNum,
                        FamilyName = family.FamilyName,
                        Guardian2LastName = family.Guardian2LastName,
                        HomePhone = family.HomePhone,
                        Name1 = family.Name1,
                        Name2 = family.Name2,
                        State = family.State,
                        ZipCode = family.ZipCode
                    }).ToList();

                    var matchDialog = new MatchWorkerToFamilyInfoWindow
                    {
                        FamilyList = familyModels,
                        Owner = View
                    };
                    bool? dialogResult = matchDialog.ShowDialog();
                    if (dialogResult != null && dialogResult.Value)
                    {
                        // Only address, phone, email, city, state and zip are copied. The names
                        // stay as the user typed them.
                        SelectedWorkerModel.Address = matchDialog.SelectedFamily.Address;
                        SelectedWorkerModel.CellPhone = matchDialog.SelectedFamily.CellPhone;
                        SelectedWorkerModel.City = matchDialog.SelectedFamily.City;
                        SelectedWorkerModel.EmailAddress = matchDialog.SelectedFamily.EmailAddress;
                        SelectedWorkerModel.HomePhone = matchDialog.SelectedFamily.HomePhone;
                        SelectedWorkerModel.State = matchDialog.SelectedFamily.State;
                        SelectedWorkerModel.ZipCode = matchDialog.SelectedFamily.ZipCode;
                    }
                }

                // The match is on last name alone, so workers who share a surname also appear. The
                // blocking check on first plus last name is in FieldsVerified.
                var workers = dbContext.Workers.Where(existingWorker => existingWorker.LastName == workerLastName).ToList();
                if (workers.Count == 0)
                    return;

                var duplicateMessage = "The following workers are currently set up with this last name:\r\n\r\n";
                foreach (Worker worker in workers)
                {
                    duplicateMessage += ( "      " + worker.FirstName + " " + worker.LastName + "\r\n");
                }
                duplicateMessage += ("\r\nPlease ensure that you are not entering a duplicate worker record." +
                    "  If this is a new worker that is different from the one(s) listed above, then press the OK button and continue setting up the worker.\r\n" +
                    "\r\nIf you wish to change an existing worker's information, select the worker from the list on the Main Screen and " +
                    "press the 'Modify Worker Info' button.\r\n" +
                    "\r\nIf the Worker is not listed on the Main Screen, select 'Display Inactive' below the list of names to see if " +
                    "the Worker has been marked as 'Inactive'.");

                // Shown as information only. The user can press OK and keep entering the worker.
                IxvotraMessageBox.ShowDialog(duplicateMessage, "Duplicate Worker?", "", "", false, MessageType.Information);
            }
        }

        /// <summary>
        /// Loads the three lists. For a new worker it also pre-fills both phones with the default
        /// area code in parentheses, e.g. "555" gives "(555)", and marks the worker to be printed.
        /// LoadClassList picks DefaultClass from the model's DefaultClassNum, and LoadZipCodesList
        /// uses the model's City.
        /// </summary>
        public void Initialize()
        {
            LoadCityList();
            LoadClassList();
            LoadZipCodesList();
            if (IsModifyingWorker) return;

            SelectedWorkerModel.CellPhone = String.Format("({0})", GlobalVariables.DefaultAreaCode);
            SelectedWorkerModel.HomePhone = String.Format("({0})", GlobalVariables.DefaultAreaCode);
            SelectedWorkerModel.ToBePrinted = true;
        }
        /// <summary>
        /// Shows one permanent badge in the preview window with its print option hidden. The
        /// window's owner is the application main window, not View. The badge holds the same
        /// WorkerModel object, so setting DefaultClassNum here changes SelectedWorkerModel too.
        /// </summary>
        public void PreviewPermanentBadge()
        {
            var printList = new List<UIElement>();
            var badge = new PermanentWorkerBadge { BadgeWorkerModel = SelectedWorkerModel };
            if (DefaultClass != null)
            {
                badge.BadgeWorkerModel.DefaultClassNum = DefaultClass.ClassNum;
            }
            printList.Add(badge);
            var badgeWindow = new PreviewPrintJobWindow
            {
                DisplayPrintOption = false,
                PrintList = printList,
                Owner = Application.Current.MainWindow,
                Title = "Worker Badge",
                WindowHeight = 280,
                WindowWidth = 700
            };
            badgeWindow.ShowDialog();
        }
        /// <summary>
        /// Same as PreviewPermanentBadge, except a 1-unit black border is drawn around the
        /// temporary badge. The direct-print path sets no border.
        /// </summary>
        public void PreviewTemporaryBadge()
        {
            var printList = new List<UIElement>();
            var badge = new TemporaryWorkerBadge
            {
                BadgeWorkerModel = SelectedWorkerModel,
                BorderBrush = System.Windows.Media.Brushes.Black,
                BorderThickness = new Thickness(1)
            };
            if (DefaultClass != null)
            {
                badge.BadgeWorkerModel.DefaultClassNum = DefaultClass.ClassNum;
            }
            printList.Add(badge);
            var badgeWindow = new PreviewPrintJobWindow
            {
                DisplayPrintOption = false,
                PrintList = printList,
                Owner = Application.Current.MainWindow,
                Title = "Worker Badge",
                WindowHeight = 280,
                WindowWidth = 700
            };
            badgeWindow.ShowDialog();
        }
        /// <summary>
        /// Prints without a preview. The badge's UIElementToPrint is cast to Grid, so any other
        /// element type throws InvalidCastException. The Grid is wrapped in a BlockUIContainer
        /// inside a flow Section and handed to PrintingHelper.
        /// </summary>
        public void PrintPermanentBadgesNow()
        {
            var badgeSection = new Section();

            var badge = new PermanentWorkerBadge { BadgeWorkerModel = SelectedWorkerModel };
            if (DefaultClass != null)
            {
                badge.BadgeWorkerModel.DefaultClassNum = DefaultClass.ClassNum;
            }
            var printableBadge = (Grid)badge.UIElementToPrint;
            badgeSection.Blocks.Add(new BlockUIContainer(printableBadge));

            PrintingHelper.PrintPermanentBadges(badgeSection);
        }
        /// <summary>
        /// Temporary-badge counterpart of PrintPermanentBadgesNow, using the same Grid cast and
        /// Section wrapping.
        /// </summary>
        public void PrintTemporaryBadgesNow()
        {
            var badgeSection = new Section();

            var badge = new TemporaryWorkerBadge { BadgeWorkerModel = SelectedWorkerModel };
            if (DefaultClass != null)
            {
                badge.BadgeWorkerModel.DefaultClassNum = DefaultClass.ClassNum;
            }
            var printableBadge = (Grid)badge.UIElementToPrint;
            badgeSection.Blocks.Add(new BlockUIContainer(printableBadge));

            PrintingHelper.PrintTemporaryBadges(badgeSection);
        }
        /// <summary>
        /// Lets the user pick an image, makes sure a file with that name exists in PhotoPath, and
        /// stores only the file name. Example: choosing C:\Pics\ann.jpg when PhotoPath has no
        /// ann.jpg copies it there and stores "ann.jpg". If a file with that name already exists in
        /// PhotoPath, nothing is copied and that existing file is what gets used.
        /// </summary>
        public void PromptForPicture()
        {
            if (SelectedWorkerModel == null) return;
            string initialDirectory = GlobalVariables.PhotoPath;

            var openFileDialog = new OpenFileDialog
                                        {
                                            InitialDirectory = initialDirectory,
                                            Filter = "Image Files(*.BMP;*.JPG;*.GIF;*.PNG;*.TIF)|*.BMP;*.JPG;*.GIF;*.PNG;*.TIF",
                                            RestoreDirectory = true
                                        };
            // ShowDialog returns bool?, and Cancel gives false, so the method stops without
            // changing the picture.
            if (!openFileDialog.ShowDialog().Value) return;
            // The folder test is an exact string comparison with PhotoPath, so a path that differs
            // only in form counts as a different folder. The File.Exists test still stops an
            // overwrite.
            if (Path.GetDirectoryName(openFileDialog.FileName) != initialDirectory &&
                 !File.Exists(Path.Combine(initialDirectory, Path.GetFileName(openFileDialog.FileName))))
            {
                string newPath = Path.Combine(initialDirectory, Path.GetFileName(openFileDialog.FileName));
                try
                {
                    File.Copy(openFileDialog.FileName, newPath);
                }
                catch (Exception ex)
                {
                    IxvotraMessageBox.ShowDialog(string.Format("Unable to copy the selected file: {0} to: {1} - {2}", openFileDialog.FileName, newPath,
                                                           ex.InnerException == null
                                                               ? ex.Message
                                                               : ex.InnerException.Message), "Invalid");
                    // On a failed copy the stored picture name is left unchanged.
                    return;
                }
            }
            SelectedWorkerModel.WorkersPicturePath = Path.GetFileName(openFileDialog.FileName);
        }
        /// <summary>
        /// Clears the reference only; the image file stays in the photo folder.
        /// </summary>
        public void RemovePhoto()
        {
            if (SelectedWorkerModel == null) return;
            SelectedWorkerModel.WorkersPicturePath = "";
        }
        /// <summary>
        /// Returns false when validation fails or the save fails. Each of those steps shows its own
        /// message, so callers only need the result.
        /// </summary>
        public bool WorkerSaved()
        {
            if (!FieldsVerified()) return false;
            return SaveWorkerInfo();
        }
        /// <summary>
        /// Replaces the ZipCodes rows for the worker's city with the current ZipCodeList, each row
        /// carrying the worker's State. If the home phone is complete, its area code also becomes
        /// the stored and in-memory default. Everything is committed in one SaveChanges, and a
        /// failure is shown to the user rather than thrown.
        /// </summary>
        public void SaveAreaCodeAndZipCodes()
        {
            using (var dbContext = new IXVOTRAEntities(GlobalVariables.ConnectionString))
            {
                //Remove any Zip Codes that were removed from list
                foreach (ZipCode zipCode in dbContext.ZipCodes.Where(zipCode => zipCode.City == SelectedWorkerModel.City && !_cityList.Contains(zipCode.City)).ToList())
                {
                    dbContext.ZipCodes.Remove(zipCode);
                }

                //Remove all Zip Codes for this City
                foreach (ZipCode zipCode in dbContext.ZipCodes.Where(zipCode => zipCode.City == SelectedWorkerModel.City))
                {
                    // After this loop no row for the city is left, so the saved set is exactly
                    // ZipCodeList. Example: rows 11111 and 22222 for Alton, with the list {22222,
                    // 33333}, end as rows 22222 and 33333.
                    dbContext.ZipCodes.Remove(zipCode);
                }

                //Add Zip Codes for this City
                foreach (string zipCode in _zipCodeList)
                {
                    // The city's rows are written with the worker's current State, which
                    // SelectStateAndZip fills from the first row it finds for a city.
                    dbContext.ZipCodes.Add(new ZipCode { City = SelectedWorkerModel.City, State = SelectedWorkerModel.State, ZipCode1 = zipCode });
                }

                // A phone counts as complete when no mask placeholder '_' is left and it is longer
                // than 10 characters after trimming. Example: "(919) 555-1234" passes, and
                // Substring(1, 3) gives "919".
                if (!String.IsNullOrWhiteSpace(SelectedWorkerModel.HomePhone) && !SelectedWorkerModel.HomePhone.Contains("_") && SelectedWorkerModel.HomePhone.Trim().Length > 10)
                {
                    // The code is written both to the first settings row and to GlobalVariables,
                    // so the next new worker's Initialize pre-fills it without reloading settings.
                    dbContext.AppSettingsChildCheckIns.FirstOrDefault().DefaultAreaCode = SelectedWorkerModel.HomePhone.Substring(1, 3); //skip the paren
                    GlobalVariables.DefaultAreaCode = SelectedWorkerModel.HomePhone.Substring(1, 3);
                }

                try
                {
                    dbContext.SaveChanges();
                }
                catch (Exception ex)
                {
                    IxvotraMessageBox.ShowDialog("Unable to save the list of Cities and corresponding Zip Codes.\r\nHere's some additional info:" + 
                        (ex.InnerException == null ? ex.Message : ex.InnerException.Message), "Invalid", "", "", false, MessageType.Information);
                }
            }
        }
        /// <summary>
        /// Copies State from the first ZipCodes row found for the worker's city; if the city has no
        /// rows, State is left alone. It then reloads the zip list, which may switch ZipCode to the
        /// first zip for that city.
        /// </summary>
        public void SelectStateAndZip()
        {
            using (var dbContext = new IXVOTRAEntities(GlobalVariables.ConnectionString))
            {
                foreach (ZipCode zipCode in dbContext.ZipCodes.Where(zipCode => zipCode.City == SelectedWorkerModel.City))
                {
                    SelectedWorkerModel.State = zipCode.State;
                    break;
                }
                LoadZipCodesList();
            }
        }
        /// <summary>
        /// True when another worker has exactly the same trimmed first and last name. In modify
        /// mode a match with the worker's own WorkerId does not count. Example: renaming worker
        /// "12" to the name of worker "7" returns true.
        /// </summary>
        private bool WorkerAlreadyExists()
        {
            string workerLastName = SelectedWorkerModel.LastName.Trim();
            string workerFirstName = SelectedWorkerModel.FirstName.Trim();
            using (var dbContext = new IXVOTRAEntities(GlobalVariables.ConnectionString))
            {
                Worker existingWorker = dbContext.Workers.Where(worker => worker.LastName == workerLastName && worker.FirstName == workerFirstName).FirstOrDefault();
                if (existingWorker == null) return false;
                return IsModifyingWorker ? SelectedWorkerModel.WorkerId != (existingWorker.WorkerNum) : true;
            }
        }
        /// <summary>
        /// Checks fields in a fixed order and stops at the first failure, with a message and focus
        /// or selection on that field. The duplicate check runs only after both names are known to
        /// be non-blank, since WorkerAlreadyExists trims them. State, phones and email are
        /// optional, but an email that is entered must be valid.
        /// </summary>
        private bool FieldsVerified()
        {
            if (String.IsNullOrWhiteSpace(SelectedWorkerModel.FirstName))
            {
                IxvotraMessageBox.ShowDialog("Please enter the 'First Name'.", "Missing Information");
                View.WorkerFirstName.Select(0, View.WorkerFirstName.Text.Length);
                return false;
            }
            if (String.IsNullOrWhiteSpace(SelectedWorkerModel.LastName))
            {
                IxvotraMessageBox.ShowDialog("Please enter the 'Last Name'.", "Missing Information");
                View.WorkerLastName.Select(0, View.WorkerLastName.Text.Length);
                return false;
            }
            if (WorkerAlreadyExists())
            {
                IxvotraMessageBox.ShowDialog("This worker is already set up.\r\n" +
                                                 "\r\nIf you wish to change an existing worker's information, select the worker from the list on the Main Screen and " +
                                                 "press the 'Modify Worker Info' button.\r\n" +
                                                 "\r\nIf the worker is not listed on the Main Screen, select 'Display Inactive' below the list of names to see if " +
                                                 "the worker has been marked as 'Inactive'.", "Duplicate Worker");
                return false;
            }

            if (String.IsNullOrWhiteSpace(SelectedWorkerModel.Address))
            {
                IxvotraMessageBox.ShowDialog("Please enter an 'Address'.", "Missing Information");
                View.Address.Select(0, View.Address.Text.Length);
                return false;
            }
            if (String.IsNullOrWhiteSpace(SelectedWorkerModel.City))
            {
                IxvotraMessageBox.ShowDialog("Please enter or select the 'City'.", "Missing Information");
                View.City.Focus();
                return false;
            }
            if (String.IsNullOrWhiteSpace(SelectedWorkerModel.ZipCode))
            {
                IxvotraMessageBox.ShowDialog("Please enter or select the 'Zip Code'.", "Missing Information");
                View.ZipCode.Focus();
                return false;
            }

            if (!String.IsNullOrEmpty(SelectedWorkerModel.EmailAddress))
            {
                // Spaces and semicolons are trimmed from the ends, so a trailing ";" does not
                // produce an empty entry. Each ';'-separated part, trimmed, must then match the
                // pattern on its own.
                string listOfEmailAddresses = SelectedWorkerModel.EmailAddress.Trim(new[] { ' ', ';' });
                string[] emails = listOfEmailAddresses.Split(';');
                foreach (string email in emails)
                {
                    const string emailMatchPattern = @"^[a-zA-Z][\w\.-]*[a-zA-Z0-9]@[a-zA-Z0-9][\w\.-]*[a-zA-Z0-9]\.[a-zA-Z][a-zA-Z\.]*[a-zA-Z]$";
                    if (!Regex.IsMatch(email.Trim(), emailMatchPattern))
                    {
                        // The message shows the part as split, before its own spaces are trimmed.
                        IxvotraMessageBox.ShowDialog(string.Format("{0} is not a valid e-mail address.", email), "Invalid");
                        View.EmailAddress.Focus();
                        return false;
                    }
                }
            }
            return true;
        }
        /// <summary>
        /// Reads every ZipCodes row, keeps each city once in first-seen order, then sorts. The
        /// field is set directly and a single notification is raised after sorting.
        /// </summary>
        private void LoadCityList()
        {
            _cityList = new List<string>();

            using (var dbContext = new IXVOTRAEntities(GlobalVariables.ConnectionString))
            {
                foreach (ZipCode zipCode in dbContext.ZipCodes)
                {
                    if (!_cityList.Contains(zipCode.City))
                    {
                        _cityList.Add(zipCode.City);
                    }
                }
            }

            _cityList.Sort();
            OnPropertyChanged("CityList");
        }
        /// <summary>
        /// DefaultClass becomes the active class matching the model's DefaultClassNum. It is null
        /// when there is none, for example -1 or an inactive class.
        /// </summary>
        private void LoadClassList()
        {
            using (var dbContext = new IXVOTRAEntities(GlobalVariables.ConnectionString))
            {
                ClassList = dbContext.Classes.Where(classItem => !classItem.IsInactive).OrderBy(classItem => classItem.ClassName).ToList();
            }
            if (SelectedWorkerModel != null)
            {
                DefaultClass = ClassList.Where(defaultClass => defaultClass.ClassNum == SelectedWorkerModel.DefaultClassNum).FirstOrDefault();
            }
        }
        /// <summary>
        /// Builds the distinct, sorted zips for the worker's City. If the list is not empty and the
        /// current zip is not in it, the first one is chosen. Example: {27511, 27513} with zip ""
        /// sets "27511". An empty list leaves the zip as it is.
        /// </summary>
        private void LoadZipCodesList()
        {
            var newList = new List<string>();
            using (var dbContext = new IXVOTRAEntities(GlobalVariables.ConnectionString))
            {
                foreach (ZipCode zipCode in dbContext.ZipCodes.Where(zipCode => zipCode.City == SelectedWorkerModel.City))
                {
                    if (!newList.Contains(zipCode.ZipCode1))
                    {
                        newList.Add(zipCode.ZipCode1);
                    }
                }
                newList.Sort();
                ZipCodeList = newList;
                if (newList.Count > 0 && !newList.Contains(SelectedWorkerModel.ZipCode)) 
                    SelectedWorkerModel.ZipCode = newList[0];
            }
        }
        /// <summary>
        /// In modify mode it loads the row whose WorkerNum equals WorkerId; First throws when no
        /// row matches. For a new worker it picks a number, copies the fields, adds the row, and
        /// saves.
        /// </summary>
        private bool SaveWorkerInfo()
        {
            if (SelectedWorkerModel == null) return false;
            using (var dbContext = new IXVOTRAEntities(GlobalVariables.ConnectionString))
            {
                var worker = new Worker { Inactive = false };
                if (IsModifyingWorker)
                {
                    worker = dbContext.Workers.Where(existingWorker => existingWorker.WorkerNum == SelectedWorkerModel.WorkerId).First();
                    if (worker == null) return false;
                }
                else
                {
                    // The candidate starts one above the row count and goes up until it is unused.
                    // Example: numbers "1" to "4" plus "6" give a count of 5, so "6" is tried,
                    // found taken, and "7" is used. Each check opens its own context.
                    int workerCount = dbContext.Workers.Count();
                    string newWorkerNumber = "";
                    do
                    {
                        workerCount++;
                        newWorkerNumber = workerCount.ToString();
                    }
                    while (WorkerNumberAlreadyExists(newWorkerNumber));

                    // Writing the number back lets the save in modify mode that follows find this
                    // same row.
                    SelectedWorkerModel.WorkerId = newWorkerNumber;
                    worker.WorkerNum = newWorkerNumber;
                }
                SetWorkerFields(worker);
                if (!IsModifyingWorker)
                {
                    dbContext.Workers.Add(worker);
                }
                try
                {
                    dbContext.SaveChanges();
                    // From now on another save updates this worker instead of inserting a second
                    // row.
                    IsModifyingWorker = true;
                }
                catch (Exception ex)
                {
                    // The inner exception's message is shown when there is one, since it usually
                    // holds the database error.
                    IxvotraMessageBox.ShowDialog("Unable to save worker info\r\n" + (ex.InnerException == null ? ex.Message : ex.InnerException.Message), "Invalid");
                    return false;
                }
            }
            return true;
        }
        /// <summary>
        /// Copies the model into the entity. Address, City, FirstName and ZipCode are trimmed with
        /// no null check, relying on FieldsVerified having run first. The picture is reduced to its
        /// file name.
        /// </summary>
        private void SetWorkerFields(Worker worker)
        {
            worker.Address = SelectedWorkerModel.Address.Trim();
            worker.City = SelectedWorkerModel.City.Trim();
            worker.ClassNum = DefaultClass == null ? -1 : DefaultClass.ClassNum;
            worker.EmailAddress = String.IsNullOrWhiteSpace(SelectedWorkerModel.EmailAddress)
                                      ? ""
                                      : SelectedWorkerModel.EmailAddress.Trim(new[] { ' ', ';' });
            // Only a complete number is stored, otherwise an empty string. For example, the bare
            // "(555)" that Initialize pre-fills is saved as "".
            worker.SecondaryPhone = String.IsNullOrWhiteSpace(SelectedWorkerModel.CellPhone) || SelectedWorkerModel.CellPhone.Contains("_") || SelectedWorkerModel.CellPhone.Trim().Length <= 10
                                        ? ""
                                        : SelectedWorkerModel.CellPhone.Trim();
            worker.FirstName = SelectedWorkerModel.FirstName.Trim();
            worker.WorkersPicture = !String.IsNullOrWhiteSpace(SelectedWorkerModel.WorkersPicturePath) ? Path.GetFileName(SelectedWorkerModel.WorkersPicturePath) : "";
            worker.Phone = String.IsNullOrWhiteSpace(SelectedWorkerModel.HomePhone) || SelectedWorkerModel.HomePhone.Contains("_") || SelectedWorkerModel.HomePhone.Trim().Length <= 10
                               ? ""
                               : SelectedWorkerModel.HomePhone.Trim();
            worker.LastName = String.IsNullOrWhiteSpace(SelectedWorkerModel.LastName) ? "" : SelectedWorkerModel.LastName.Trim();
            // State is stored upper-cased, so "nc" becomes "NC".
            worker.State = String.IsNullOrWhiteSpace(SelectedWorkerModel.State)
                               ? ""
                               : SelectedWorkerModel.State.Trim().ToUpperInvariant();
            worker.ToBePrinted = SelectedWorkerModel.ToBePrinted;
            worker.ZipCode = SelectedWorkerModel.ZipCode.Trim();
        }
        /// <summary>
        /// Exact string match on WorkerNum; a blank number counts as not taken.
        /// </summary>
        private static bool WorkerNumberAlreadyExists(string workerNumber)
        {
            if (String.IsNullOrWhiteSpace(workerNumber)) return false;
            using (var dbContext = new IXVOTRAEntities(GlobalVariables.ConnectionString))
            {
                return dbContext.Workers.Where(existingWorker => existingWorker.WorkerNum == workerNumber).FirstOrDefault() != null;
            }
        }
    }
}
