/*
 * Initialize reads the first settings row into the option properties and fills both lists; every
 * delete path ends in Delete, which reloads the lists afterward. RefreshInactiveStatus runs
 * MaintenanceHelper.DeactivateFamiliesAndWorkers on a BackgroundWorker, subscribes to the helper's
 * static progress event for the run, and unsubscribes when the run completes. The view model and
 * MaintenanceHelper share static state (DeletePhoto, ProgressBarValue and the event), so one
 * refresh runs at a time, and Delete sets DeletePhoto before any photo is removed. Option changes
 * reach the database only through SaveSettings.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Windows.Input;
using ChildCheckIn.Data;
using ChildCheckIn.Helpers;
using ChildCheckIn.Models;
using ChildCheckIn.Views;
using GarsaNor;

namespace ChildCheckIn.ViewModels
{
	/// <summary>
	/// Lists the families and workers marked inactive, deletes them one at a time or all marked rows
	/// at once (through MaintenanceHelper), marks them inactive again by attendance, and keeps the
	/// automatic settings of AppSettingsChildCheckIn.
	/// </summary>
	public class SetUpInactiveFamiliesViewModel : BindableClassBase
	{
		#region Fields

		private bool _autoDeleteInactiveFamilies;
		private bool _autoDeletePhotos;
		private bool _autoSetInactive;
		private List<FamilyModel> _familyList = new List<FamilyModel>();
		private bool _isRefreshing;
		private int _numberOfWeeksInactiveBeforeDeletion;
		private short _numWeeksMissingForInactive;
		private double _progressBarMaxValue;
		private double _progressBarValue;
		private FamilyModel _selectedFamily;
		/// <summary>
		/// Parents is the starting value, so the family list shows until the view picks Workers.
		/// </summary>
		private ListType _selectedListType = ListType.Parents;
		private WorkerModel _selectedWorker;
		private List<WorkerModel> _workerList = new List<WorkerModel>();

		#endregion


		#region Properties

		public bool AutoDeleteInactiveFamilies
		{
			get { return _autoDeleteInactiveFamilies; }
			set
			{
				_autoDeleteInactiveFamilies = value;
				OnPropertyChanged("AutoDeleteInactiveFamilies");
			}
		}

		/// <summary>
		/// Whether deleting a family or worker also deletes the photo files.
		/// </summary>
		public bool AutoDeletePhotos
		{
			get { return _autoDeletePhotos; }
			set
			{
				_autoDeletePhotos = value;
				OnPropertyChanged("AutoDeletePhotos");
			}
		}

		public bool AutoSetInactive
		{
			get { return _autoSetInactive; }
			set
			{
				_autoSetInactive = value;
				OnPropertyChanged("AutoSetInactive");
			}
		}

		public List<FamilyModel> FamilyList
		{
			get { return _familyList; }
			set
			{
				_familyList = value;
				OnPropertyChanged("FamilyList");
			}
		}

		public bool IsFamilyListVisible
		{
			// Any list type other than Workers shows the family list, so the two visibility flags
			// are always opposite.
			get { return SelectedListType != ListType.Workers; }
		}

		/// <summary>
		/// True while the inactive status is refreshed; the progress bar shows only then.
		/// </summary>
		public bool IsRefreshing
		{
			get { return _isRefreshing; }
			set
			{
				_isRefreshing = value;
				OnPropertyChanged("IsRefreshing");
			}
		}

		public bool IsWorkerListVisible
		{
			get { return SelectedListType == ListType.Workers; }
		}

		public int NumberOfWeeksInactiveBeforeDeletion
		{
			get { return _numberOfWeeksInactiveBeforeDeletion; }
			set
			{
				_numberOfWeeksInactiveBeforeDeletion = value;
				OnPropertyChanged("NumberOfWeeksInactiveBeforeDeletion");
			}
		}

		public short NumWeeksMissingForInactive
		{
			get { return _numWeeksMissingForInactive; }
			set
			{
				_numWeeksMissingForInactive = value;
				OnPropertyChanged("NumWeeksMissingForInactive");
			}
		}

		public double ProgressBarMaxValue
		{
			get { return _progressBarMaxValue; }
			set
			{
				_progressBarMaxValue = value;
				OnPropertyChanged("ProgressBarMaxValue");
			}
		}

		public double ProgressBarValue
		{
			get { return _progressBarValue; }
			set
			{
				_progressBarValue = value;
				OnPropertyChanged("ProgressBarValue");
			}
		}

		public FamilyModel SelectedFamily
		{
			get { return _selectedFamily; }
			set
			{
				_selectedFamily = value;
				OnPropertyChanged("SelectedFamily");
			}
		}

		/// <summary>
		/// Which list shows, and which Select All / Unselect All act on.
		/// </summary>
		public ListType SelectedListType
		{
			get { return _selectedListType; }
			set
			{
				// The visibility properties are computed from this value, so their change notices
				// are raised here; without them the bound lists would not switch.
				_selectedListType = value;
				OnPropertyChanged("SelectedListType");
				OnPropertyChanged("IsFamilyListVisible");
				OnPropertyChanged("IsWorkerListVisible");
			}
		}

		public WorkerModel SelectedWorker
		{
			get { return _selectedWorker; }
			set
			{
				_selectedWorker = value;
				OnPropertyChanged("SelectedWorker");
			}
		}

		public SetUpInactiveFamiliesWindow View { get; set; }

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


		#region Public Methods

		/// <summary>
		/// Deletes the marked families and workers with their children, check-ins and (when chosen)
		/// photos.
		/// </summary>
		public void DeleteInactiveFamiliesAndWorkers()
		{
			// Marked rows are gathered from both lists whatever list is visible, so rows marked
			// before switching lists are deleted too.
			var families = FamilyList.Where(family => family.IsSelected).Select(family => family.FamilyId).ToList();
			var workers = WorkerList.Where(worker => worker.IsSelected).Select(worker => worker.WorkerId).ToList();
			if (families.Count == 0 && workers.Count == 0)
			{
				IxvotraMessageBox.ShowDialog("Please mark the families and workers to delete.", "Nothing Marked", "", "", false, MessageType.Exclamation);
				return;
			}

			// With 3 families and no workers marked, this asks "Delete the 3 marked families and 0
			// marked workers?"
			if (IxvotraMessageBox.ShowDialog(string.Format("Delete the {0} marked families and {1} marked workers?", families.Count, workers.Count),
				"Confirm", "Delete", "Don't Delete", false, MessageType.Question) != true)
			{
				return;
			}

			Delete(families, workers);
		}

		public void DeleteOneFamily()
		{
			// With nothing selected, the method returns without a message.
			if (SelectedFamily == null)
			{
				return;
			}

			if (IxvotraMessageBox.ShowDialog(string.Format("Delete the '{0}' family?", SelectedFamily.FamilyName),
				"Confirm", "Delete", "Don't Delete", false, MessageType.Question) != true)
			{
				return;
			}

			// The other list is passed empty, so Delete matches no workers for it.
			Delete(new List<string> { SelectedFamily.FamilyId }, new List<string>());
		}

		public void DeleteOneWorker()
		{
			if (SelectedWorker == null)
			{
				return;
			}

			if (IxvotraMessageBox.ShowDialog(string.Format("Delete the worker '{0}'?", SelectedWorker.WorkersName),
				"Confirm", "Delete", "Don't Delete", false, MessageType.Question) != true)
			{
				return;
			}

			Delete(new List<string>(), new List<string> { SelectedWorker.WorkerId });
		}

		public void Initialize()
		{
			using (var db = new IXVOTRAEntities(GlobalVariables.ConnectionString))
			{
				var appSettings = db.AppSettingsChildCheckIns.FirstOrDefault();
				// Without a settings row the options keep their defaults (false and 0), and the
				// lists are still loaded.
				if (appSettings != null)
				{
					AutoDeleteInactiveFamilies = appSettings.AutoDeleteInactiveFamilies;
					AutoDeletePhotos = appSettings.AutoDeletePhotos;
					AutoSetInactive = appSettings.AutoSetInactive;
					NumberOfWeeksInactiveBeforeDeletion = appSettings.NumberOfWeeksInactiveBeforeDeletion;
					NumWeeksMissingForInactive = appSettings.NumWeeksMissingForInactive;
				}
			}

			LoadLists();
		}

		/// <summary>
		/// Marks inactive, on a BackgroundWorker, every family and worker without a check-in in the
		/// weeks missing, and active the others; then reloads the lists.
		/// </summary>
		public void RefreshInactiveStatus()
		{
			// Because the helper's progress value and event are static, a second refresh started
			// during a run would share them; this guard turns it away.
			if (IsRefreshing)
			{
				return;
			}

			if (NumWeeksMissingForInactive < 1)
			{
				IxvotraMessageBox.ShowDialog("Please enter the number of weeks missing before a family or worker is inactive.", "Invalid", "", "", false, MessageType.Exclamation);
				return;
			}

			// The bar's maximum is the total count of families and workers, so the helper's
			// progress value is measured against it.
			ProgressBarMaxValue = MaintenanceHelper.GetTotalFamiliesAndWorkers();
			ProgressBarValue = 0;
			// Both progress values start at 0 so a new run does not continue from the last one's
			// count.
			MaintenanceHelper.ProgressBarValue = 0;
			// The handler is attached before the worker starts so no progress report is missed;
			// RefreshInactiveStatusCompleted detaches it.
			MaintenanceHelper.ProgressChangedEvent += MaintenanceProgressChanged;
			IsRefreshing = true;
			View.Cursor = Cursors.Wait;

			var worker = new BackgroundWorker();
			worker.DoWork += MaintenanceHelper.DeactivateFamiliesAndWorkers;
			worker.RunWorkerCompleted += RefreshInactiveStatusCompleted;
			// The weeks count becomes a date through CalculateDate; that date is the worker's
			// argument for DeactivateFamiliesAndWorkers.
			worker.RunWorkerAsync(MaintenanceHelper.CalculateDate(NumWeeksMissingForInactive));
		}

		public bool SaveSettings()
		{
			// Both week counts must be at least 1; for example 0 weeks before deletion stops the
			// save with nothing written.
			if (NumWeeksMissingForInactive < 1 || NumberOfWeeksInactiveBeforeDeletion < 1)
			{
				IxvotraMessageBox.ShowDialog("Please enter a number of weeks of at least 1.", "Invalid", "", "", false, MessageType.Exclamation);
				return false;
			}

			using (var db = new IXVOTRAEntities(GlobalVariables.ConnectionString))
			{
				var appSettings = db.AppSettingsChildCheckIns.FirstOrDefault();
				// Without a settings row nothing is written, yet the method still returns true.
				if (appSettings != null)
				{
					appSettings.AutoDeleteInactiveFamilies = AutoDeleteInactiveFamilies;
					appSettings.AutoDeletePhotos = AutoDeletePhotos;
					appSettings.AutoSetInactive = AutoSetInactive;
					appSettings.NumberOfWeeksInactiveBeforeDeletion = NumberOfWeeksInactiveBeforeDeletion;
					appSettings.NumWeeksMissingForInactive = NumWeeksMissingForInactive;
					db.SaveChanges();
				}
			}

			return true;
		}

		public void SelectOrUnselectAll(bool isSelected)
		{
			// Only the visible list is changed; marks in the other list stay as they were.
			if (SelectedListType == ListType.Workers)
			{
				WorkerList.ForEach(worker => worker.IsSelected = isSelected);
			}
			else
			{
				FamilyList.ForEach(family => family.IsSelected = isSelected);
			}
		}

		#endregion


		#region Private Methods

		/// <summary>
		/// Deletes the families and workers of the given numbers as MaintenanceHelper deletes inactive
		/// ones, in one SaveChanges, and reloads the lists.
		/// </summary>
		private void Delete(List<string> familyNumbers, List<string> workerNumbers)
		{
			// DeletePhotoFile reads this static flag, so it must be set before the loops below.
			MaintenanceHelper.DeletePhoto = AutoDeletePhotos;
			using (var db = new IXVOTRAEntities(GlobalVariables.ConnectionString))
			{
				// ToList loads the matching families first, so the set is not changed while it is
				// being looped over; an empty number list matches none.
				foreach (var family in db.Families.Where(family => familyNumbers.Contains(family.FamilyNum)).ToList())
				{
					// The family's check-ins and children are handled in the same context before
					// the family is removed, and all of it is saved by the single SaveChanges
					// below.
					MaintenanceHelper.DeleteFamilysCheckIns(db, family);
					MaintenanceHelper.DeleteFamilysChildren(db, family);
					DeletePhotoFile(family.ParentsPicture);
					db.Families.Remove(family);
				}

				foreach (var worker in db.Workers.Where(worker => workerNumbers.Contains(worker.WorkerNum)).ToList())
				{
					MaintenanceHelper.DeleteWorkersCheckIns(db, worker);
					DeletePhotoFile(worker.WorkersPicture);
					db.Workers.Remove(worker);
				}

				db.SaveChanges();
			}

			LoadLists();
		}

		private static void DeletePhotoFile(string fileName)
		{
			// Blank photo names are skipped; a name "a.jpg" with PhotoPath "Photos" gives
			// "Photos\a.jpg", which is deleted only if it exists.
			if (MaintenanceHelper.DeletePhoto && !string.IsNullOrWhiteSpace(fileName))
			{
				var photo = Path.Combine(GlobalVariables.PhotoPath, fileName);
				if (File.Exists(photo))
				{
					File.Delete(photo);
				}
			}
		}

		private void LoadLists()
		{
			using (var db = new IXVOTRAEntities(GlobalVariables.ConnectionString))
			{
				// Only rows marked inactive are listed, families by family name; the query is read
				// into anonymous rows and the models are built from them in memory.
				FamilyList = db.Families.Where(family => family.InactiveCCI).OrderBy(family => family.FamilyName)
					.Select(family => new { family.FamilyNum, family.FamilyName, family.Name1, family.Name2, LastCheckIn = family.FamilyCheckIns.Max(checkIn => (DateTime?)checkIn.CheckInDate) })
					.ToList()
					.Select(family => new FamilyModel { FamilyId = family.FamilyNum, FamilyName = family.FamilyName, Name1 = family.Name1, Name2 = family.Name2, IsInactive = true, LastCheckIn = family.LastCheckIn })
					.ToList();

				// Workers are ordered by last name and then first name, and their latest check-in
				// is found the same way as for families.
				WorkerList = db.Workers.Where(worker => worker.Inactive).OrderBy(worker => worker.LastName).ThenBy(worker => worker.FirstName)
					.Select(worker => new { worker.WorkerNum, worker.FirstName, worker.LastName, LastCheckIn = worker.WorkerCheckIns.Max(checkIn => (DateTime?)checkIn.CheckInDate) })
					.ToList()
					.Select(worker => new WorkerModel { WorkerId = worker.WorkerNum, FirstName = worker.FirstName, LastName = worker.LastName, IsInactive = true, LastCheckIn = worker.LastCheckIn })
					.ToList();
			}
		}

		/// <summary>
		/// Raised on the worker's thread; the binding carries the value to the window.
		/// </summary>
		private void MaintenanceProgressChanged(object sender, EventArgs e)
		{
			// The name is fully qualified because System.ComponentModel also has a
			// ProgressChangedEventArgs; the cast assumes the helper raises the event with this
			// type.
			ProgressBarValue = ((ChildCheckIn.ProgressChangedEventArgs)e).ProgressValue;
		}

		private void RefreshInactiveStatusCompleted(object sender, RunWorkerCompletedEventArgs e)
		{
			// Detaching first keeps the next refresh from adding a second handler to the static
			// event.
			MaintenanceHelper.ProgressChangedEvent -= MaintenanceProgressChanged;
			((BackgroundWorker)sender).Dispose();
			// RunWorkerCompleted is raised on the thread that started the worker, so the window's
			// state and cursor can be reset here.
			IsRefreshing = false;
			View.Cursor = null;

			// After a failed run the lists are not reloaded, so they still show the rows from
			// before the refresh.
			if (e.Error != null)
			{
				IxvotraMessageBox.ShowDialog("Unable to refresh the inactive status.\r\n\r\n" + e.Error.Message, "Unable to Refresh", "", "", false, MessageType.Error);
				return;
			}

			LoadLists();
			// The counts come from the helper's Families and Workers values after the run.
			IxvotraMessageBox.ShowDialog(string.Format("{0} families and {1} workers are inactive.", MaintenanceHelper.Families, MaintenanceHelper.Workers),
				"Inactive Status Refreshed", "", "", false, MessageType.Information);
		}

		#endregion
	}
}
