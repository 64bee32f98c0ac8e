/*
 * Marks or deletes families and workers that have no check-in after a cutoff date, and deletes
 * check-in records dated before it. The methods shaped for BackgroundWorker.DoWork take the cutoff
 * as a DateTime argument and open their own entity contexts. For each record they handle, they
 * bump ProgressBarValue and raise ProgressChangedEvent, and the GetTotal methods count the same
 * records beforehand. Results land in the shared static Children, Families and Workers counters.
 * DeletePhoto decides whether picture files under the photo path go along with their rows.
 */
using System;
using System.ComponentModel;
using System.Data.Entity;
using System.IO;
using System.Linq;
using ChildCheckIn.Data;

namespace ChildCheckIn.Helpers
{
	public static class MaintenanceHelper
	{
		/// <summary>
		/// Raised once per processed record with the running ProgressBarValue.
		/// </summary>
		public static event EventHandler ProgressChangedEvent;


		public static int Children { get; set; }
		public static bool DeletePhoto { get; set; }
		public static int Families { get; set; }
		/// <summary>
		/// Only incremented in this class; setting it back before a run is left to the caller.
		/// </summary>
		public static double ProgressBarValue { get; set; }
		public static int Workers { get; set; }

		public static DateTime CalculateDate(int numberOfWeeks)
		{
			// Only the two extreme int values are rejected before multiplying by 7. Example: 2
			// weeks gives today's midnight minus 14 days.
			if (numberOfWeeks == Int32.MinValue || numberOfWeeks == Int32.MaxValue)
			{
				throw new OverflowException("CalculateDate() - Number of Weeks is not a valid value");
			}

			TimeSpan daysInWeeks = TimeSpan.FromDays(7 * numberOfWeeks);
			return DateTime.Today - daysInWeeks;
		}

		public static void DeactivateFamiliesAndWorkers(object sender, DoWorkEventArgs e)
		{
			// Without a DateTime argument it returns at once, so nothing changes and no progress
			// is reported.
			if (e == null || e.Argument == null || e.Argument.GetType() != typeof(DateTime))
			{
				return;
			}

			DateTime date = (DateTime)e.Argument;
			Families = 0;
			Workers = 0;

			using (IXVOTRAEntities dataContext = new IXVOTRAEntities(GlobalVariables.ConnectionString))
			{
				// Every family and every worker is visited, one progress step each, matching the
				// total from GetTotalFamiliesAndWorkers.
				foreach (var family in dataContext.Families)
				{
					// Inactive means no check-in strictly later than the cutoff, so a family with
					// no check-ins, or whose last one falls exactly on the cutoff, is marked
					// inactive. Flags are only set; nothing is deleted.
					family.InactiveCCI = !family.FamilyCheckIns.Any(checkIn => checkIn.CheckInDate > date);
					if (family.InactiveCCI)
					{
						Families++;
					}

					// Each entity adds one to ProgressBarValue, which SendProgressChangedEvent
					// reports.
					ProgressBarValue++;
					SendProgressChangedEvent();
				}

				foreach (var worker in dataContext.Workers)
				{
					worker.Inactive = !worker.WorkerCheckIns.Any(workerCheckIn => workerCheckIn.CheckInDate > date);
					if (worker.Inactive)
					{
						Workers++;
					}

					ProgressBarValue++;
					SendProgressChangedEvent();
				}

				// All flag changes are written in one save after both loops.
				dataContext.SaveChanges();
			}
		}

		/// <summary>
		/// DeleteAttendanceRecords: Delete Attendance Records up to the provided date
		/// </summary>
		/// <param name="sender">Background Worker. (Needed as a function to be referenced in BackgroundWorker.DoWork event)</param>
		/// <param name="e">Doc on Arguments. (DateTime)Date = delete attendance records upto the date provided.</param>
		public static void DeleteAttendanceRecords(object sender, DoWorkEventArgs e)
		{
			if (e == null || e.Argument == null || e.Argument.GetType() != typeof(DateTime))
			{
				return;
			}

			// Each step opens its own context and saves on its own, so if a later step throws,
			// earlier deletions stay committed. The steps' progress counts add up to
			// GetTotalAttendanceRecordsToDelete.
			DateTime date = (DateTime)e.Argument;
			DeleteFamilyCheckIns(date);
			DeleteChildCheckIns(date);
			DeleteWorkerCheckIns(date);
		}

		public static void DeleteFamilysCheckIns(IXVOTRAEntities dataContext, Family family)
		{
			if (family == null || family.FamilyCheckIns == null || dataContext == null)
			{
				return;
			}

			// ToList copies the collection first, because removing an entity from the context can
			// change the live navigation collection mid-loop.
			foreach (FamilyCheckIn familyCheckIn in family.FamilyCheckIns.ToList())
			{
				dataContext.FamilyCheckIns.Remove(familyCheckIn);
			}
		}

		public static void DeleteFamilysChildren(IXVOTRAEntities dataContext, Family family)
		{
			if (dataContext == null || family == null || family.Children == null)
			{
				return;
			}

			foreach (Child child in family.Children.ToList())
			{
				//Possibly Delete Childs Photo if it exists
				if (DeletePhoto && !String.IsNullOrWhiteSpace(child.Picture))
				{
					// The stored name is combined with PhotoPath, and the file is removed only
					// when DeletePhoto is set and the file exists.
					string photo = Path.Combine(GlobalVariables.PhotoPath, child.Picture);
					if (File.Exists(photo))
					{
						File.Delete(photo);
					}
				}

				// The child's check-ins are marked for removal before the child, so the same save
				// drops both.
				DeleteFamilysChildCheckIns(dataContext, child);
				dataContext.Children.Remove(child);
			}
		}

		public static void DeleteInactiveFamiliesAndWorkers(object sender, DoWorkEventArgs e)
		{
			if (e == null || e.Argument == null || e.Argument.GetType() != typeof(DateTime))
			{
				return;
			}

			DateTime date = (DateTime)e.Argument;
			using (IXVOTRAEntities dataContext = new IXVOTRAEntities(GlobalVariables.ConnectionString))
			{
				// Both run on one context with one SaveChanges, so family, child, check-in and
				// worker removals are committed together.
				DeleteFamilies(dataContext, date);
				DeleteWorkers(dataContext, date);
				dataContext.SaveChanges();
			}
		}

		/// <summary>
		/// Delete the Worker Check In Records for the Worker provided
		/// </summary>
		/// <param name="dataContext">The instance of IXVOTRAEntities.</param>
		public static void DeleteWorkersCheckIns(IXVOTRAEntities dataContext, Worker worker)
		{
			if (dataContext == null || worker == null || worker.WorkerCheckIns == null)
			{
				return;
			}

			foreach (WorkerCheckIn workerCheckIn in worker.WorkerCheckIns.ToList())
			{
				dataContext.WorkerCheckIns.Remove(workerCheckIn);
			}
		}

		/// <summary>
		/// Get total number of Attendance Records which will be deleted for a certain date.
		/// Note: This doesn't delete the attendance records. 
		/// </summary>
		/// <param name="deletionDate">Date.</param>
		public static double GetTotalAttendanceRecordsToDelete(DateTime deletionDate)
		{
			int totalAttendanceRecords = 0;
			using (IXVOTRAEntities dataContext = new IXVOTRAEntities(GlobalVariables.ConnectionString))
			{
				// Uses the same strict before-cutoff test as the delete methods, so a check-in
				// dated exactly at the cutoff is neither counted nor deleted.
				totalAttendanceRecords += dataContext.ChildCheckIns.Count(childCheckIn => childCheckIn.CheckInDate < deletionDate);
				totalAttendanceRecords += dataContext.FamilyCheckIns.Count(familyCheckIn => familyCheckIn.CheckInDate < deletionDate);
				totalAttendanceRecords += dataContext.WorkerCheckIns.Count(workerCheckIn => workerCheckIn.CheckInDate < deletionDate);
			}

			return totalAttendanceRecords;
		}

		public static double GetTotalFamiliesAndWorkers()
		{
			int totalFamiliesAndWorkers = 0;
			using (IXVOTRAEntities dataContext = new IXVOTRAEntities(GlobalVariables.ConnectionString))
			{
				totalFamiliesAndWorkers += dataContext.Families.Count();
				totalFamiliesAndWorkers += dataContext.Workers.Count();
			}

			return totalFamiliesAndWorkers;
		}

		public static double GetTotalFamiliesAndWorkersToDelete(DateTime deletionDate)
		{
			int totalFamiliesAndWorkers = 0;
			using (IXVOTRAEntities dataContext = new IXVOTRAEntities(GlobalVariables.ConnectionString))
			{
				// Same inactivity test as DeleteFamilies and DeleteWorkers, so the sum predicts
				// the progress steps of DeleteInactiveFamiliesAndWorkers.
				totalFamiliesAndWorkers += dataContext.Families.Where(
					family => !family.FamilyCheckIns.Any(checkIn => checkIn.CheckInDate > deletionDate))
					.Count();
				totalFamiliesAndWorkers += dataContext.Workers.Where(
					worker => !worker.WorkerCheckIns.Any(checkIn => checkIn.CheckInDate > deletionDate))
					.Count();
			}

			return totalFamiliesAndWorkers;
		}

		private static void DeleteChildCheckIns(DateTime deletionDate)
		{
			Children = 0;
			using (IXVOTRAEntities dataContext = new IXVOTRAEntities(GlobalVariables.ConnectionString))
			{
				// Each removed check-in adds one to Children and one progress step.
				foreach (Data.ChildCheckIn childCheckIn in dataContext.ChildCheckIns.Where(
					childCheckIn => childCheckIn.CheckInDate < deletionDate))
				{
					dataContext.ChildCheckIns.Remove(childCheckIn);
					Children++;
					ProgressBarValue++;
					SendProgressChangedEvent();
				}

				dataContext.SaveChanges();
			}
		}

		private static void DeleteFamilies(IXVOTRAEntities dataContext, DateTime deletionDate)
		{
			Families = 0;
			// ToList fetches all matches before any removal starts.
			foreach (Family family in dataContext.Families.Where(
				family => !family.FamilyCheckIns.Any(checkIn => checkIn.CheckInDate > deletionDate))
				.ToList())
			{
				// Check-ins and children, with their own check-ins and photos, are marked before
				// the family itself; nothing is saved here, the caller saves.
				DeleteFamilysCheckIns(dataContext, family);
				DeleteFamilysChildren(dataContext, family);

				//Possibly Delete Parent Pictures if it exists
				if (DeletePhoto && !String.IsNullOrWhiteSpace(family.ParentsPicture))
				{
					string photo = Path.Combine(GlobalVariables.PhotoPath, family.ParentsPicture);
					if (File.Exists(photo))
					{
						File.Delete(photo);
					}
				}

				dataContext.Families.Remove(family);
				Families++;
				ProgressBarValue++;
				SendProgressChangedEvent();
			}
		}

		private static void DeleteFamilyCheckIns(DateTime deletionDate)
		{
			using (IXVOTRAEntities dataContext = new IXVOTRAEntities(GlobalVariables.ConnectionString))
			{
				foreach (FamilyCheckIn familyCheckIn in dataContext.FamilyCheckIns.Where(
					familyCheckIn => familyCheckIn.CheckInDate < deletionDate))
				{
					dataContext.FamilyCheckIns.Remove(familyCheckIn);
					ProgressBarValue++;
					SendProgressChangedEvent();
				}

				dataContext.SaveChanges();
			}
		}

		/// <summary>
		/// Expects non-null arguments, as DeleteFamilysChildren supplies them.
		/// </summary>
		private static void DeleteFamilysChildCheckIns(IXVOTRAEntities dataContext, Child child)
		{
			if (child.ChildCheckIns == null)
			{
				return;
			}

			foreach (Data.ChildCheckIn childCheckIn in child.ChildCheckIns.ToList())
			{
				dataContext.ChildCheckIns.Remove(childCheckIn);
			}
		}

		private static void DeleteWorkers(IXVOTRAEntities dataContext, DateTime deletionDate)
		{
			Workers = 0;
			foreach (Worker worker in dataContext.Workers.Where(
				worker => !worker.WorkerCheckIns.Any(checkIn => checkIn.CheckInDate > deletionDate))
				.ToList())
			{
				DeleteWorkersCheckIns(dataContext, worker);

				//Possibly Delete Workers Picture if it exists
				if (DeletePhoto && !String.IsNullOrWhiteSpace(worker.WorkersPicture))
				{
					string photo = Path.Combine(GlobalVariables.PhotoPath, worker.WorkersPicture);
					if (File.Exists(photo))
					{
						File.Delete(photo);
					}
				}

				dataContext.Workers.Remove(worker);
				Workers++;
				ProgressBarValue++;
				SendProgressChangedEvent();
			}
		}

		private static void DeleteWorkerCheckIns(DateTime deletionDate)
		{
			// Workers is reset and reused to count deleted worker check-ins, so after
			// DeleteAttendanceRecords it holds that count rather than a number of workers.
			Workers = 0;
			using (IXVOTRAEntities dataContext = new IXVOTRAEntities(GlobalVariables.ConnectionString))
			{
				foreach (WorkerCheckIn workerCheckIn in dataContext.WorkerCheckIns.Where(
					workerCheckIn => workerCheckIn.CheckInDate < deletionDate))
				{
					dataContext.WorkerCheckIns.Remove(workerCheckIn);
					Workers++;
					ProgressBarValue++;
					SendProgressChangedEvent();
				}

				dataContext.SaveChanges();
			}
		}

		private static void SendProgressChangedEvent()
		{
			// Does nothing when no handler is subscribed.
			if (ProgressChangedEvent != null)
			{
				// Raised with a null sender; the callers count, so the value is reported as is.
				ProgressChangedEvent(null,
					new ProgressChangedEventArgs()
					{
						ProgressValue = ProgressBarValue,
					});
			}
		}
	}
}
