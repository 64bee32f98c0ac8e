/*
 * Loads and saves the automatic attendance deletion settings, and deletes attendance records older
 * than a given number of weeks. Initialize and SaveSettings read and write the first
 * AppSettingsChildCheckIns row. DeleteAttendance checks the input, asks MaintenanceHelper for a
 * cutoff date and a count, and asks the user to confirm. It then subscribes to MaintenanceHelper's
 * static progress event and runs MaintenanceHelper.DeleteAttendanceRecords on a BackgroundWorker.
 * DeleteAttendanceCompleted undoes that set-up and reports the outcome.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows.Input;
using ChildCheckIn.Data;
using ChildCheckIn.Helpers;
using ChildCheckIn.Views;
using GarsaNor;

namespace ChildCheckIn.ViewModels
{
	/// <summary>
	/// Deletes the attendance records older than the weeks to keep, on a BackgroundWorker, and keeps
	/// the automatic deletion settings of AppSettingsChildCheckIn.
	/// </summary>
	public class SetUpAttendanceDeletionViewModel : BindableClassBase
	{
		#region Fields

		private bool _autoDeleteCheckInRecords;
		private bool _isDeleting;
		private short _numWeeksRetainCheckIns;
		private double _progressBarMaxValue;
		private double _progressBarValue;

		#endregion


		#region Properties

		public bool AutoDeleteCheckInRecords
		{
			get { return _autoDeleteCheckInRecords; }
			set
			{
				_autoDeleteCheckInRecords = value;
				OnPropertyChanged("AutoDeleteCheckInRecords");
			}
		}

		/// <summary>
		/// True while the deletion runs; the progress bar shows only then.
		/// </summary>
		public bool IsDeleting
		{
			get { return _isDeleting; }
			set
			{
				_isDeleting = value;
				OnPropertyChanged("IsDeleting");
			}
		}

		public short NumWeeksRetainCheckIns
		{
			get { return _numWeeksRetainCheckIns; }
			set
			{
				_numWeeksRetainCheckIns = value;
				OnPropertyChanged("NumWeeksRetainCheckIns");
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

		public SetUpAttendanceDeletionWindow View { get; set; }

		#endregion


		#region Methods

		/// <summary>
		/// Asks, then deletes the attendance records from before the weeks to keep on a
		/// BackgroundWorker, following MaintenanceHelper's progress.
		/// </summary>
		public void DeleteAttendance()
		{
			// IsDeleting stays true from here until DeleteAttendanceCompleted runs, so a second
			// request while the worker is busy is ignored instead of starting another worker.
			if (IsDeleting)
			{
				return;
			}

			// Zero or negative week counts are rejected here, and SaveSettings applies the same
			// check.
			if (NumWeeksRetainCheckIns < 1)
			{
				IxvotraMessageBox.ShowDialog("Please enter the number of weeks of attendance records to keep.", "Invalid", "", "", false, MessageType.Exclamation);
				return;
			}

			var deletionDate = MaintenanceHelper.CalculateDate(NumWeeksRetainCheckIns);
			var total = MaintenanceHelper.GetTotalAttendanceRecordsToDelete(deletionDate);
			// With nothing to delete, no worker is started and no event handler is attached, so
			// nothing needs undoing.
			if (total == 0)
			{
				IxvotraMessageBox.ShowDialog(string.Format("There are no attendance records from before {0:d}.", deletionDate), "Nothing to Delete", "", "", false, MessageType.Information);
				return;
			}

			// ShowDialog's result is compared with true, so both a false and a null result cancel.
			if (IxvotraMessageBox.ShowDialog(string.Format("Delete the {0} attendance records from before {1:d}?", total, deletionDate),
				"Confirm", "Delete", "Don't Delete", false, MessageType.Question) != true)
			{
				return;
			}

			// The maximum is the counted total, so reported progress values are read against that
			// count; MaintenanceHelper's own value is a shared static and is reset so it starts at
			// zero.
			ProgressBarMaxValue = total;
			ProgressBarValue = 0;
			MaintenanceHelper.ProgressBarValue = 0;
			// The handler is attached to a static event and must be removed in
			// DeleteAttendanceCompleted; otherwise each run would add another handler and keep
			// this view model referenced.
			MaintenanceHelper.ProgressChangedEvent += MaintenanceProgressChanged;
			IsDeleting = true;
			View.Cursor = Cursors.Wait;

			var worker = new BackgroundWorker();
			worker.DoWork += MaintenanceHelper.DeleteAttendanceRecords;
			worker.RunWorkerCompleted += DeleteAttendanceCompleted;
			// The cutoff date reaches DeleteAttendanceRecords as DoWorkEventArgs.Argument.
			worker.RunWorkerAsync(deletionDate);
		}

		public void Initialize()
		{
			using (var db = new IXVOTRAEntities(GlobalVariables.ConnectionString))
			{
				var appSettings = db.AppSettingsChildCheckIns.FirstOrDefault();
				// With no settings row, the properties keep their defaults of false and 0, and
				// DeleteAttendance will then ask for a week count.
				if (appSettings != null)
				{
					AutoDeleteCheckInRecords = appSettings.AutoDeleteCheckInRecords;
					NumWeeksRetainCheckIns = appSettings.NumWeeksRetainCheckIns;
				}
			}
		}

		public bool SaveSettings()
		{
			if (NumWeeksRetainCheckIns < 1)
			{
				IxvotraMessageBox.ShowDialog("Please enter the number of weeks of attendance records to keep.", "Invalid", "", "", false, MessageType.Exclamation);
				return false;
			}

			using (var db = new IXVOTRAEntities(GlobalVariables.ConnectionString))
			{
				var appSettings = db.AppSettingsChildCheckIns.FirstOrDefault();
				// With no settings row nothing is written, and the method still returns true;
				// false comes only from the week check.
				if (appSettings != null)
				{
					appSettings.AutoDeleteCheckInRecords = AutoDeleteCheckInRecords;
					appSettings.NumWeeksRetainCheckIns = NumWeeksRetainCheckIns;
					db.SaveChanges();
				}
			}

			return true;
		}

		private void DeleteAttendanceCompleted(object sender, RunWorkerCompletedEventArgs e)
		{
			// RunWorkerCompleted is raised on the thread that started the worker, so the view can
			// be reset here.
			MaintenanceHelper.ProgressChangedEvent -= MaintenanceProgressChanged;
			((BackgroundWorker)sender).Dispose();
			IsDeleting = false;
			View.Cursor = null;

			// e.Error holds an exception thrown inside DeleteAttendanceRecords; in that case the
			// success message is not shown.
			if (e.Error != null)
			{
				IxvotraMessageBox.ShowDialog("Unable to delete the attendance records.\r\n\r\n" + e.Error.Message, "Unable to Delete", "", "", false, MessageType.Error);
				return;
			}

			IxvotraMessageBox.ShowDialog("The attendance records were deleted.", "Deleted", "", "", false, MessageType.Information);
		}

		/// <summary>
		/// Raised on the worker's thread; the binding carries the value to the window.
		/// </summary>
		private void MaintenanceProgressChanged(object sender, EventArgs e)
		{
			// The cast expects MaintenanceHelper to raise the event with
			// ChildCheckIn.ProgressChangedEventArgs, and any other argument type throws.
			ProgressBarValue = ((ChildCheckIn.ProgressChangedEventArgs)e).ProgressValue;
		}

		#endregion
	}
}
