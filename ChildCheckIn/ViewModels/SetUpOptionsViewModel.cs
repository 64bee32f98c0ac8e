/*
 * Loads the first AppSettingsChildCheckIns row into bindable properties for the options window,
 * lists the installed print queues for the badge printer choices, and writes the edited values
 * back. Initialize must run before SettingsSaved (the window calls it on load) so the properties
 * hold the stored values rather than defaults. SettingsSaved validates the area code and reminder
 * days, updates that row, saves, and then copies most of the values into GlobalVariables;
 * CheckOutChildrenAndWorkers and SortChildrenByLastNameOnReports go only to the row. Logo and
 * LogoImage move together, since every Logo assignment rebuilds the image.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Printing;
using System.Text.RegularExpressions;
using System.Windows.Media.Imaging;
using ChildCheckIn.Data;
using ChildCheckIn.Views;
using GarsaNor;
using GarsaNor.Helpers;

namespace ChildCheckIn.ViewModels
{
	/// <summary>
	/// The preferences of AppSettingsChildCheckIn that no other setup screen edits. Saving writes the
	/// settings row and the GlobalVariables read from it at start.
	/// </summary>
	public class SetUpOptionsViewModel : BindableClassBase
	{
		#region Fields

		private int _birthdayReminderDays;
		private bool _checkOutChildrenAndWorkers;
		private string _defaultAreaCode;
		private bool _displayBirthdayReminders;
		private bool _includeInactiveForBirthdayReminders;
		private byte[] _logo;
		private BitmapImage _logoImage;
		private string _permanentBadgePrinter;
		private bool _printBarcode;
		private bool _printChildsPhoto;
		/// <summary>
		/// Starts as an empty list so the printer bindings have a non-null source before Initialize
		/// replaces it.
		/// </summary>
		private List<string> _printerList = new List<string>();
		private bool _sortChildrenByLastNameOnReports;
		private string _temporaryBadgePrinter;

		#endregion


		#region Properties

		public int BirthdayReminderDays
		{
			get { return _birthdayReminderDays; }
			set
			{
				_birthdayReminderDays = value;
				OnPropertyChanged("BirthdayReminderDays");
			}
		}

		public bool CheckOutChildrenAndWorkers
		{
			get { return _checkOutChildrenAndWorkers; }
			set
			{
				_checkOutChildrenAndWorkers = value;
				OnPropertyChanged("CheckOutChildrenAndWorkers");
			}
		}

		public string DefaultAreaCode
		{
			get { return _defaultAreaCode; }
			set
			{
				_defaultAreaCode = value;
				OnPropertyChanged("DefaultAreaCode");
			}
		}

		public bool DisplayBirthdayReminders
		{
			get { return _displayBirthdayReminders; }
			set
			{
				_displayBirthdayReminders = value;
				OnPropertyChanged("DisplayBirthdayReminders");
			}
		}

		public bool IncludeInactiveForBirthdayReminders
		{
			get { return _includeInactiveForBirthdayReminders; }
			set
			{
				_includeInactiveForBirthdayReminders = value;
				OnPropertyChanged("IncludeInactiveForBirthdayReminders");
			}
		}

		/// <summary>
		/// The logo file's bytes as stored; setting them also sets LogoImage.
		/// </summary>
		public byte[] Logo
		{
			get { return _logo; }
			set
			{
				_logo = value;
				// No PropertyChanged is raised for Logo itself; the view is refreshed through
				// LogoImage's setter, which raises its own change.
				LogoImage = ImageHelper.GetImageFromBinary(value);
			}
		}

		public BitmapImage LogoImage
		{
			get { return _logoImage; }
			set
			{
				_logoImage = value;
				OnPropertyChanged("LogoImage");
			}
		}

		public string PermanentBadgePrinter
		{
			get { return _permanentBadgePrinter; }
			set
			{
				_permanentBadgePrinter = value;
				OnPropertyChanged("PermanentBadgePrinter");
			}
		}

		public bool PrintBarcode
		{
			get { return _printBarcode; }
			set
			{
				_printBarcode = value;
				OnPropertyChanged("PrintBarcode");
			}
		}

		public bool PrintChildsPhoto
		{
			get { return _printChildsPhoto; }
			set
			{
				_printChildsPhoto = value;
				OnPropertyChanged("PrintChildsPhoto");
			}
		}

		/// <summary>
		/// The installed printers by the names PrintingHelper looks them up by; the first entry is
		/// empty, for choosing the printer each time.
		/// </summary>
		public List<string> PrinterList
		{
			get { return _printerList; }
			set
			{
				_printerList = value;
				OnPropertyChanged("PrinterList");
			}
		}

		public bool SortChildrenByLastNameOnReports
		{
			get { return _sortChildrenByLastNameOnReports; }
			set
			{
				_sortChildrenByLastNameOnReports = value;
				OnPropertyChanged("SortChildrenByLastNameOnReports");
			}
		}

		public string TemporaryBadgePrinter
		{
			get { return _temporaryBadgePrinter; }
			set
			{
				_temporaryBadgePrinter = value;
				OnPropertyChanged("TemporaryBadgePrinter");
			}
		}

		public SetUpOptionsWindow View { get; set; }

		#endregion


		#region Methods

		public void BrowseToLogo()
		{
			var dialog = new Microsoft.Win32.OpenFileDialog { Filter = "Images (*.png;*.jpg;*.jpeg;*.bmp;*.gif)|*.png;*.jpg;*.jpeg;*.bmp;*.gif" };
			// ShowDialog returns a nullable bool with View as owner; only true (a file was picked)
			// loads it, so Cancel leaves the current logo as it was.
			if (dialog.ShowDialog(View) == true)
			{
				// The whole file is held in memory, and these bytes are what SettingsSaved stores
				// in the row.
				Logo = File.ReadAllBytes(dialog.FileName);
			}
		}

		public void Initialize()
		{
			using (var printServer = new LocalPrintServer())
			{
				// Both network-connected and local queues are listed by full name, then sorted by
				// the default string order.
				var printers = printServer.GetPrintQueues(new[] { EnumeratedPrintQueueTypes.Connections, EnumeratedPrintQueueTypes.Local })
					.Select(printQueue => printQueue.FullName).OrderBy(name => name).ToList();
				// The blank entry is inserted after sorting so it stays at index 0.
				printers.Insert(0, "");
				PrinterList = printers;
			}

			using (var db = new IXVOTRAEntities(GlobalVariables.ConnectionString))
			{
				// With no settings row the properties keep their defaults; the printer list is
				// already filled, so the printer choices still appear.
				var appSettings = db.AppSettingsChildCheckIns.FirstOrDefault();
				if (appSettings == null)
				{
					return;
				}

				BirthdayReminderDays = appSettings.BirthdayReminderDays;
				CheckOutChildrenAndWorkers = appSettings.CheckOutChildrenAndWorkers;
				DefaultAreaCode = appSettings.DefaultAreaCode;
				DisplayBirthdayReminders = appSettings.DisplayBirthdayReminders;
				IncludeInactiveForBirthdayReminders = appSettings.IncludeInactiveForBirthdayReminders;
				Logo = appSettings.Logo;
				// A null printer becomes "" so the selection matches the blank first entry of
				// PrinterList instead of matching nothing.
				PermanentBadgePrinter = appSettings.PermanentBadgePrinter ?? "";
				PrintBarcode = appSettings.PrintBarcode;
				PrintChildsPhoto = appSettings.PrintChildsPhoto;
				SortChildrenByLastNameOnReports = appSettings.SortChildrenByLastNameOnReports;
				TemporaryBadgePrinter = appSettings.TemporaryBadgePrinter ?? "";
			}
		}

		public void RemoveLogo()
		{
			Logo = null;
		}

		/// <summary>
		/// Checks and saves the preferences, and puts them in GlobalVariables for the running
		/// program.
		/// </summary>
		public bool SettingsSaved()
		{
			// Trimming means " 555 " is checked and saved as "555"; a null or all-blank code
			// becomes "" and passes.
			var areaCode = (DefaultAreaCode ?? "").Trim();
			// Exactly three digits pass: "555" is accepted, while "55", "5551" and "55a" show the
			// message and keep the window open.
			if (areaCode != "" && !Regex.IsMatch(areaCode, @"^\d{3}$"))
			{
				IxvotraMessageBox.ShowDialog("Please enter a default area code of three digits, or leave it blank.", "Invalid", "", "", false, MessageType.Exclamation);
				return false;
			}

			// Zero is accepted; only a negative count is rejected.
			if (BirthdayReminderDays < 0)
			{
				IxvotraMessageBox.ShowDialog("Please enter the number of days for the birthday reminders.", "Invalid", "", "", false, MessageType.Exclamation);
				return false;
			}

			using (var db = new IXVOTRAEntities(GlobalVariables.ConnectionString))
			{
				var appSettings = db.AppSettingsChildCheckIns.FirstOrDefault();
				if (appSettings == null)
				{
					// False keeps the options window open, as with a validation failure.
					return false;
				}

				appSettings.BirthdayReminderDays = BirthdayReminderDays;
				appSettings.CheckOutChildrenAndWorkers = CheckOutChildrenAndWorkers;
				appSettings.DefaultAreaCode = areaCode;
				appSettings.DisplayBirthdayReminders = DisplayBirthdayReminders;
				appSettings.IncludeInactiveForBirthdayReminders = IncludeInactiveForBirthdayReminders;
				appSettings.Logo = Logo;
				appSettings.PermanentBadgePrinter = PermanentBadgePrinter;
				appSettings.PrintBarcode = PrintBarcode;
				appSettings.PrintChildsPhoto = PrintChildsPhoto;
				appSettings.SortChildrenByLastNameOnReports = SortChildrenByLastNameOnReports;
				appSettings.TemporaryBadgePrinter = TemporaryBadgePrinter;
				// GlobalVariables is updated only after this returns, so if saving throws, the
				// running program keeps its old values.
				db.SaveChanges();
			}

			GlobalVariables.BirthdayReminderDays = BirthdayReminderDays;
			GlobalVariables.DefaultAreaCode = areaCode;
			GlobalVariables.DisplayBirthdayReminders = DisplayBirthdayReminders;
			GlobalVariables.IncludeInactiveForBirthdayReminders = IncludeInactiveForBirthdayReminders;
			// The image built by the Logo setter is published, so a removed logo reaches the
			// program as whatever GetImageFromBinary returns for null.
			GlobalVariables.OrganizationLogo = LogoImage;
			GlobalVariables.PermanentBadgePrinter = PermanentBadgePrinter;
			GlobalVariables.PrintBarcode = PrintBarcode;
			GlobalVariables.PrintChildsPhoto = PrintChildsPhoto;
			GlobalVariables.TemporaryBadgePrinter = TemporaryBadgePrinter;
			return true;
		}

		#endregion
	}
}
