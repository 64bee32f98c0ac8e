/*
 * Lets a user add, modify and remove check-in classes in an in-memory list, then write the whole
 * list back to the database. Initialize loads programs and then classes. Selecting a class points
 * EditedClass at that list item. AddClass or ModifyClass opens an edit with a fresh or copied
 * ClassModel; ApplyEdit validates it and merges it into ClassList, while CancelEdit drops it. The
 * _isAddingClass flag set by those two methods steers ApplyEdit and the duplicate-name check.
 * Edits and removals only change ClassList and set HasChanges until ClassesSaved inserts, updates
 * and deletes rows to match.
 */
using ChildCheckIn.Data;
using ChildCheckIn.Models;
using ChildCheckIn.Views;
using GarsaNor;
using System;
using System.Collections.Generic;
using System.Linq;


namespace ChildCheckIn.ViewModels
{
	/// <summary>
	/// Every bound setter calls the base class's OnPropertyChanged with the property name as a
	/// string, so renaming a property means changing that string too.
	/// </summary>
	public class SetUpClassesViewModel : BindableClassBase
	{
		#region Variables for Getters and Setters

		private List<ClassModel> _classList = new List<ClassModel>();
		private ClassModel _editedClass;
		private string _heading;
		/// <summary>
		/// ApplyEdit and CancelEdit restore this same text when an edit ends, so all three copies
		/// must be changed together.
		/// </summary>
		private string _instructions = "Press the 'Add' or 'Modify' button to enable this area.";
		/// <summary>
		/// AddClass sets this true and ModifyClass sets it false. ApplyEdit uses it to choose
		/// between appending EditedClass and copying it into SelectedClass, and ClassAlreadyExists
		/// uses it to decide whether a name match is a clash.
		/// </summary>
		private bool _isAddingClass;
		private bool _isEditing;
		private List<Program> _programList = new List<Program>();
		private ClassModel _selectedClass;
		private Program _selectedProgram;

		#endregion Variables for Getters and Setters


		#region Constructors

		public SetUpClassesViewModel() { }

		#endregion Constructors


		#region Properties

		public List<ClassModel> ClassList
		{
			get
			{
				return _classList;
			}
			set
			{
				// Callers build a new list and assign it here rather than changing the list in
				// place, because assignment is what raises the change notice for bound controls.
				_classList = value;
				OnPropertyChanged("ClassList");
			}
		}

		public ClassModel EditedClass
		{
			get
			{
				return _editedClass;
			}
			set
			{
				_editedClass = value;
				OnPropertyChanged("EditedClass");
			}
		}

		public List<string> GradeList
		{
			get
			{
				// Builds a new list on each read; its 14 entries run from "K" through "12th" and
				// end with "None".
				return new List<string> { "K", "1st", "2nd", "3rd", "4th", "5th", "6th", "7th", "8th", "9th", "10th", "11th", "12th", "None" };
			}
		}

		/// <summary>
		/// ApplyEdit and RemoveClass set this true, and only ClassesSaved clears it, after
		/// SaveChanges; it raises no change notice.
		/// </summary>
		public bool HasChanges { get; set; }

		public string Heading
		{
			get
			{
				return _heading;
			}
			set
			{
				_heading = value;
				OnPropertyChanged("Heading");
			}
		}

		public string Instructions
		{
			get
			{
				return _instructions;
			}
			set
			{
				_instructions = value;
				OnPropertyChanged("Instructions");
			}
		}

		public bool IsEditing
		{
			get
			{
				return _isEditing;
			}
			set
			{
				_isEditing = value;
				OnPropertyChanged("IsEditing");
			}
		}

		public List<Program> ProgramList
		{
			get
			{
				return _programList;
			}
			set
			{
				_programList = value;
				OnPropertyChanged("ProgramList");
			}
		}

		public ClassModel SelectedClass
		{
			get
			{
				return _selectedClass;
			}
			set
			{
				_selectedClass = value;
				OnPropertyChanged("SelectedClass");

				// With a non-null class, EditedClass becomes the same object, not a copy, so
				// outside an edit the editing area binds to the list item itself. A null selection
				// leaves EditedClass and SelectedProgram as they were.
				if (_selectedClass != null)
				{
					EditedClass = SelectedClass;
					// If no loaded program has the class's ProgramId, SelectedProgram becomes
					// null.
					SelectedProgram = ProgramList.Where(program => program.ProgramId == _selectedClass.ProgramId).FirstOrDefault();
				}
			}
		}

		public Program SelectedProgram
		{
			get
			{
				return _selectedProgram;
			}
			set
			{
				_selectedProgram = value;
				OnPropertyChanged("SelectedProgram");
			}
		}

		/// <summary>
		/// Must be set before ApplyEdit, which scrolls the list through it; it is also the Owner of
		/// the age-settings and program dialogs.
		/// </summary>
		public SetUpClassesWindow View { get; set; }

		#endregion Properties


		#region Public Methods

		public void AddClass()
		{
			// Display what is happening in the lower part of the window.
			Heading = "Adding...";
			Instructions = "";
			IsEditing = true;

			// Create a new class.
			_isAddingClass = true;
			// Starts an add with a new ClassModel that is not yet in ClassList; nothing reaches
			// the list until ApplyEdit accepts it. ClassId -1 marks a class with no database row
			// yet, so ClassesSaved normally finds no matching ClassNum for it and inserts one.
			EditedClass = new ClassModel
			{
				AgeType = ClassAgeType.Years,
				BirthdayByDay = "31",
				BirthdayByMonth = "December",
				FromAge = 0,
				FromGrade = GradeType.None,
				ClassGenderType = ClassGenderType.Both,
				ClassId = -1,
				MoveOnDayOfWeekName = "Sunday",
				MoveOnMonthName = "August",
				MoveOnSpecificDateDay = "15",
				MoveOnSpecificDateMonth = "August",
				MoveOnWeekNumber = "2nd",
				MoveToClassType = MoveToClassType.OnBirthday,
				ProgramId = 1,
				ClassRangeType = ClassRangeType.Age,
				ToAge = 0,
				ToGrade = GradeType.None
			};
			// If no program has ProgramId 1, SelectedProgram is null, and Validated then keeps the
			// ProgramId of 1 set above.
			SelectedProgram = ProgramList.Where(program => program.ProgramId == 1).FirstOrDefault();
		}

		/// <summary>
		/// Returns false when Validated rejects the input, leaving the edit open. Otherwise it
		/// merges the edit into ClassList, ends editing, reselects the class and returns true.
		/// </summary>
		public bool ApplyEdit()
		{
			if (Validated() == false)
			{
				return false;
			}

			// The stored name is trimmed here, matching the trimmed name ClassAlreadyExists
			// checked, so the reselection by name below finds the class.
			EditedClass.ClassName = EditedClass.ClassName.Trim();

			if (_isAddingClass)
			{
				// Adds the EditedClass object itself, so from here on it is a list item. The list
				// is then re-sorted by name with string.CompareTo, which is a culture-aware
				// comparison.
				List<ClassModel> myList = ClassList.ToList();
				myList.Add(_editedClass);
				myList.Sort((a, b) => a.ClassName.CompareTo(b.ClassName));
				ClassList = myList;
			}
			else
			{
				// Copies field by field into the existing item instead of replacing it, so the
				// object SelectedClass refers to stays in the list. A new ClassModel field must be
				// added here and also in ModifyClass, ClassesSaved and LoadClassList.
				SelectedClass.AgeType = EditedClass.AgeType;
				SelectedClass.BirthdayByDay = EditedClass.BirthdayByDay;
				SelectedClass.BirthdayByMonth = EditedClass.BirthdayByMonth;
				SelectedClass.ClassGenderType = EditedClass.ClassGenderType;
				SelectedClass.ClassId = EditedClass.ClassId;
				SelectedClass.ClassName = EditedClass.ClassName;
				SelectedClass.ClassRangeType = EditedClass.ClassRangeType;
				SelectedClass.Friday = EditedClass.Friday;
				SelectedClass.FromAge = EditedClass.FromAge;
				SelectedClass.FromGrade = EditedClass.FromGrade;
				SelectedClass.InactiveDate = EditedClass.InactiveDate;
				SelectedClass.IsInactive = EditedClass.IsInactive;
				SelectedClass.Monday = EditedClass.Monday;
				SelectedClass.MoveOnDayOfWeekName = EditedClass.MoveOnDayOfWeekName;
				SelectedClass.MoveOnMonthName = EditedClass.MoveOnMonthName;
				SelectedClass.MoveOnSpecificDateDay = EditedClass.MoveOnSpecificDateDay;
				SelectedClass.MoveOnSpecificDateMonth = EditedClass.MoveOnSpecificDateMonth;
				SelectedClass.MoveOnWeekNumber = EditedClass.MoveOnWeekNumber;
				SelectedClass.MoveToClassType = EditedClass.MoveToClassType;
				SelectedClass.ProgramId = EditedClass.ProgramId;
				SelectedClass.Saturday = EditedClass.Saturday;
				SelectedClass.Sunday = EditedClass.Sunday;
				SelectedClass.Thursday = EditedClass.Thursday;
				SelectedClass.ToAge = EditedClass.ToAge;
				SelectedClass.ToGrade = EditedClass.ToGrade;
				SelectedClass.Tuesday = EditedClass.Tuesday;
				SelectedClass.Wednesday = EditedClass.Wednesday;

				// Re-sorts because a changed name can move the class to another position.
				List<ClassModel> myList = ClassList.ToList();
				myList.Sort((a, b) => a.ClassName.CompareTo(b.ClassName));
				ClassList = myList;
			}

			HasChanges = true;
			Heading = "";
			Instructions = "Press the 'Add' or 'Modify' button to enable this area.";
			IsEditing = false;
			// Reselects by exact, case-sensitive name, and through the setter EditedClass becomes
			// that list item, dropping the edit copy. Example: after adding 'Toddlers', the sorted
			// list is searched, the item named 'Toddlers' is selected, and the view scrolls to it.
			SelectedClass = ClassList.Where(classToFind => classToFind.ClassName == EditedClass.ClassName).FirstOrDefault();
			View.ScrollSelectedItemIntoView();

			return true;
		}

		/// <summary>
		/// Ends the edit by selecting the first class, whose setter points EditedClass back at that
		/// list item. With an empty list, EditedClass keeps the object that was being edited.
		/// </summary>
		public void CancelEdit()
		{
			Heading = "";
			Instructions = "Press the 'Add' or 'Modify' button to enable this area.";
			IsEditing = false;

			if (ClassList.Count > 0)
			{
				SelectedClass = ClassList[0];
			}
		}

		/// <summary>
		/// Writes the whole ClassList to the database in one SaveChanges. Each class is matched to
		/// a row by ClassId against ClassNum: it is inserted when no row matches and updated
		/// otherwise. Rows whose ClassNum belongs to no list item are removed. It returns true
		/// whenever no exception is thrown.
		/// </summary>
		public bool ClassesSaved()
		{
			using (IXVOTRAEntities db = new IXVOTRAEntities(GlobalVariables.ConnectionString))
			{
				foreach (ClassModel myClass in ClassList)
				{
					// A class added through AddClass has ClassId -1, so this lookup normally finds
					// no row and the insert branch runs.
					var databaseClass = db.Classes.Where(classItem => classItem.ClassNum == myClass.ClassId).FirstOrDefault();

					if (databaseClass == null)
					{
						// The stored FromAge and ToAge come from the combined FromAgeOrGrade and
						// ToAgeOrGrade values, and enums are stored as their integer values.
						db.Classes.Add(new Class()
						{
							AgeType = (int)myClass.AgeType,
							BirthdayByDay = myClass.BirthdayByDay,
							BirthdayByMonth = myClass.BirthdayByMonth,
							ClassName = myClass.ClassName,
							Friday = myClass.Friday,
							FromAge = (short)myClass.FromAgeOrGrade,
							GenderType = (short)myClass.ClassGenderType,
							InactiveDate = myClass.InactiveDate,
							IsInactive = myClass.IsInactive,
							Monday = myClass.Monday,
							MoveOnDayOfWeekName = myClass.MoveOnDayOfWeekName,
							MoveOnMonthName = myClass.MoveOnMonthName,
							MoveOnSpecificDateDay = myClass.MoveOnSpecificDateDay,
							MoveOnSpecificDateMonth = myClass.MoveOnSpecificDateMonth,
							MoveOnWeekNumber = myClass.MoveOnWeekNumber,
							MoveToClassType = (int)myClass.MoveToClassType,
							ProgramId = myClass.ProgramId,
							RangeType = (short)myClass.ClassRangeType,
							Saturday = myClass.Saturday,
							Sunday = myClass.Sunday,
							Thursday = myClass.Thursday,
							ToAge = (short)myClass.ToAgeOrGrade,
							Tuesday = myClass.Tuesday,
							Wednesday = myClass.Wednesday
						});
					}
					else
					{
						// Keep this list in step with the insert above, or new and existing rows
						// will be saved with different fields.
						databaseClass.AgeType = (int)myClass.AgeType;
						databaseClass.BirthdayByDay = myClass.BirthdayByDay;
						databaseClass.BirthdayByMonth = myClass.BirthdayByMonth;
						databaseClass.ClassName = myClass.ClassName;
						databaseClass.Friday = myClass.Friday;
						databaseClass.FromAge = (short)myClass.FromAgeOrGrade;
						databaseClass.GenderType = (short)myClass.ClassGenderType;
						databaseClass.InactiveDate = myClass.InactiveDate;
						databaseClass.IsInactive = myClass.IsInactive;
						databaseClass.Monday = myClass.Monday;
						databaseClass.MoveOnDayOfWeekName = myClass.MoveOnDayOfWeekName;
						databaseClass.MoveOnMonthName = myClass.MoveOnMonthName;
						databaseClass.MoveOnSpecificDateDay = myClass.MoveOnSpecificDateDay;
						databaseClass.MoveOnSpecificDateMonth = myClass.MoveOnSpecificDateMonth;
						databaseClass.MoveOnWeekNumber = myClass.MoveOnWeekNumber;
						databaseClass.MoveToClassType = (int)myClass.MoveToClassType;
						databaseClass.ProgramId = myClass.ProgramId;
						databaseClass.RangeType = (short)myClass.ClassRangeType;
						databaseClass.Saturday = myClass.Saturday;
						databaseClass.Sunday = myClass.Sunday;
						databaseClass.Thursday = myClass.Thursday;
						databaseClass.ToAge = (short)myClass.ToAgeOrGrade;
						databaseClass.Tuesday = myClass.Tuesday;
						databaseClass.Wednesday = myClass.Wednesday;
					}
				}

				// If any class in the database no longer exists in the ClassList collection,
				// it must have been deleted. So remove it from the database.
				List<int> classIdList = ClassList.Select(myClass => myClass.ClassId).ToList();

				// ToList runs the query before the loop, so rows are removed from a fixed list.
				// Rows added above are not yet saved, so this database query does not return them.
				foreach (var deletedClass in db.Classes.Where(myClass => !classIdList.Contains(myClass.ClassNum)).ToList())
				{
					db.Classes.Remove(deletedClass);
				}

				// All inserts, updates and deletes are sent here, and HasChanges is cleared only
				// once this call returns.
				db.SaveChanges();
				HasChanges = false;
			}

			return true;
		}

		public void Initialize()
		{
			// Programs load first, so the first class selected by LoadClassList shows its own
			// program, which Apply would otherwise replace with "None".
			LoadProgramsList("None");
			LoadClassList();
		}

		/// <summary>
		/// Edits a separate copy of SelectedClass, so the list item stays untouched until ApplyEdit
		/// copies the fields back, and CancelEdit can simply drop the copy.
		/// </summary>
		public void ModifyClass()
		{
			if (SelectedClass == null)
			{
				return;
			}

			// Display what is happening in the lower part of the window.
			Heading = string.Format("Modifying '{0}'...", SelectedClass.ClassName);
			Instructions = "";
			IsEditing = true;

			// Create a new edited class.
			EditedClass = new ClassModel
			{
				AgeType = SelectedClass.AgeType,
				BirthdayByDay = SelectedClass.BirthdayByDay,
				BirthdayByMonth = SelectedClass.BirthdayByMonth,
				ClassGenderType = SelectedClass.ClassGenderType,
				ClassId = SelectedClass.ClassId,
				ClassName = SelectedClass.ClassName,
				ClassRangeType = SelectedClass.ClassRangeType,
				Friday = SelectedClass.Friday,
				FromAge = SelectedClass.FromAge,
				FromGrade = SelectedClass.FromGrade,
				InactiveDate = SelectedClass.InactiveDate,
				IsInactive = SelectedClass.IsInactive,
				Monday = SelectedClass.Monday,
				MoveOnDayOfWeekName = SelectedClass.MoveOnDayOfWeekName,
				MoveOnMonthName = SelectedClass.MoveOnMonthName,
				MoveOnSpecificDateDay = SelectedClass.MoveOnSpecificDateDay,
				MoveOnSpecificDateMonth = SelectedClass.MoveOnSpecificDateMonth,
				MoveOnWeekNumber = SelectedClass.MoveOnWeekNumber,
				MoveToClassType = SelectedClass.MoveToClassType,
				ProgramId = SelectedClass.ProgramId,
				Saturday = SelectedClass.Saturday,
				Sunday = SelectedClass.Sunday,
				Thursday = SelectedClass.Thursday,
				ToAge = SelectedClass.ToAge,
				ToGrade = SelectedClass.ToGrade,
				Tuesday = SelectedClass.Tuesday,
				Wednesday = SelectedClass.Wednesday
			};

			// This isn't an 'Add'. This is an 'Edit' or 'Modify'.
			_isAddingClass = false;
		}

		/// <summary>
		/// Takes the class out of ClassList only after the user confirms. The database row is
		/// deleted later by ClassesSaved, because its ClassNum is then missing from the list.
		/// </summary>
		public void RemoveClass()
		{
			if (SelectedClass == null)
			{
				return;
			}

			// Any result other than true counts as 'Don't Delete'.
			if (IxvotraMessageBox.ShowDialog(string.Format("Delete the '{0}' class?", SelectedClass.ClassName), "Confirm", "Delete", "Don't Delete", false, MessageType.Question) != true)
			{
				return;
			}

			List<ClassModel> myList = ClassList.ToList();
			myList.Remove(SelectedClass);
			ClassList = myList;
			// Selecting the first class also resets EditedClass through the setter. With an empty
			// list the selection becomes null and EditedClass keeps the removed object.
			SelectedClass = (ClassList.Count > 0) ? ClassList[0] : null;
			HasChanges = true;
		}

		public void ShowAgeSettingsSetup()
		{
			// Keep SetUpClassesViewModel's Edited ClassModel and the
			// AgeSettingsView's EditedClass in sync by hand because AgeSettingsView
			// is 'Binded' to it's own internal 'window level' instance.

			if (EditedClass == null)
			{
				return;
			}

			// The window gets two separate copies of the age fields: EditedClass for the user to
			// change, and OriginalEditedClass holding the values as they were.
			AgeSettingsWindow view = new AgeSettingsWindow()
			{
				Owner = View,
				EditedClass = new ClassModel
				{
					AgeType = EditedClass.AgeType,
					BirthdayByDay = EditedClass.BirthdayByDay,
					BirthdayByMonth = EditedClass.BirthdayByMonth,
					ClassName = EditedClass.ClassName,
					FromAge = EditedClass.FromAge,
					MoveOnDayOfWeekName = EditedClass.MoveOnDayOfWeekName,
					MoveOnMonthName = EditedClass.MoveOnMonthName,
					MoveOnSpecificDateDay = EditedClass.MoveOnSpecificDateDay,
					MoveOnSpecificDateMonth = EditedClass.MoveOnSpecificDateMonth,
					MoveOnWeekNumber = EditedClass.MoveOnWeekNumber,
					MoveToClassType = EditedClass.MoveToClassType
				},
				OriginalEditedClass = new ClassModel
				{
					AgeType = EditedClass.AgeType,
					BirthdayByDay = EditedClass.BirthdayByDay,
					BirthdayByMonth = EditedClass.BirthdayByMonth,
					ClassName = EditedClass.ClassName,
					FromAge = EditedClass.FromAge,
					MoveOnDayOfWeekName = EditedClass.MoveOnDayOfWeekName,
					MoveOnMonthName = EditedClass.MoveOnMonthName,
					MoveOnSpecificDateDay = EditedClass.MoveOnSpecificDateDay,
					MoveOnSpecificDateMonth = EditedClass.MoveOnSpecificDateMonth,
					MoveOnWeekNumber = EditedClass.MoveOnWeekNumber,
					MoveToClassType = EditedClass.MoveToClassType
				}
			};

			// Only the birthday and move-on fields are copied back. AgeType, ClassName and FromAge
			// are passed to the window, but changes to them there are not taken.
			if (view.ShowDialog() == true)
			{
				EditedClass.BirthdayByDay = view.EditedClass.BirthdayByDay;
				EditedClass.BirthdayByMonth = view.EditedClass.BirthdayByMonth;
				EditedClass.MoveOnDayOfWeekName = view.EditedClass.MoveOnDayOfWeekName;
				EditedClass.MoveOnMonthName = view.EditedClass.MoveOnMonthName;
				EditedClass.MoveOnSpecificDateDay = view.EditedClass.MoveOnSpecificDateDay;
				EditedClass.MoveOnSpecificDateMonth = view.EditedClass.MoveOnSpecificDateMonth;
				EditedClass.MoveOnWeekNumber = view.EditedClass.MoveOnWeekNumber;
				EditedClass.MoveToClassType = view.EditedClass.MoveToClassType;
			}

			// Runs whether or not the dialog was accepted.
			EditedClass.RefreshMovesOnText();
		}

		/// <summary>
		/// Once the program dialog is accepted, reloads ProgramList from the database and selects
		/// the program named in the dialog's EditedProgramName box, falling back to "None".
		/// </summary>
		public void ShowProgramSetup()
		{
			SetUpProgramsWindow view = new SetUpProgramsWindow()
			{
				Owner = this.View
			};

			if (view.ShowDialog() == true)
			{
				// The reload replaces every Program object, so SelectedProgram has to be chosen
				// again from the new list rather than kept as the old reference.
				LoadProgramsList(view.EditedProgramName.Text);
			}
		}

		#endregion Public Methods


		#region Private Methods

		/// <summary>
		/// Shows a message and returns true when another class already has the edited name,
		/// compared after trimming and ignoring case.
		/// </summary>
		private bool ClassAlreadyExists()
		{
			string className = EditedClass.ClassName.Trim();
			var classList = ClassList.Where(editClass => string.Equals(editClass.ClassName, className, StringComparison.OrdinalIgnoreCase));

			if (classList.Count() > 0)
			{
				// While adding, any match is a clash. While modifying, the one match may be the
				// class being edited: renaming 'Tots' to 'tots' matches only SelectedClass and
				// passes, but two matches, or a match with a different item, is a clash. This
				// relies on ModifyClass editing a copy while SelectedClass is the list item.
				if ((_isAddingClass) ||
					(_isAddingClass == false && classList.Count() > 1) ||
					(_isAddingClass == false && classList.First() != this.SelectedClass)
				)
				{
					IxvotraMessageBox.ShowDialog("The class '" + className + "' is already set up.\r\nPlease enter a unique class name.", "Duplicate Class Name", "", "", false, MessageType.Exclamation);

					return true;
				}
			}

			return false;
		}

		/// <summary>
		/// Replaces ClassList with every Class row turned into a ClassModel and sorted by name,
		/// then selects the first one. Through the setter, that selection also sets EditedClass and
		/// SelectedProgram.
		/// </summary>
		private void LoadClassList()
		{
			using (IXVOTRAEntities db = new IXVOTRAEntities(GlobalVariables.ConnectionString))
			{
				// Load all classes.
				List<Class> localClassList = db.Classes.Select(classSelection => classSelection).ToList();
				localClassList.Sort((x, y) => x.ClassName.CompareTo(y.ClassName));

				List<ClassModel> newClassList = new List<ClassModel>();

				foreach (Class localClass in localClassList)
				{
					// Integer columns are cast back to their enums, and an active class gets
					// today's date as its InactiveDate instead of the stored one.
					newClassList.Add(new ClassModel
					{
						AgeType = (ClassAgeType)localClass.AgeType,
						BirthdayByDay = localClass.BirthdayByDay,
						BirthdayByMonth = localClass.BirthdayByMonth,
						ClassGenderType = (ClassGenderType)localClass.GenderType,
						ClassId = localClass.ClassNum,
						ClassName = localClass.ClassName,
						ClassRangeType = (ClassRangeType)localClass.RangeType,
						Friday = localClass.Friday,
						FromAgeOrGrade = localClass.FromAge,
						InactiveDate = (localClass.IsInactive ? localClass.InactiveDate : DateTime.Today),
						IsInactive = localClass.IsInactive,
						Monday = localClass.Monday,
						MoveOnDayOfWeekName = localClass.MoveOnDayOfWeekName,
						MoveOnMonthName = localClass.MoveOnMonthName,
						MoveOnSpecificDateDay = localClass.MoveOnSpecificDateDay,
						MoveOnSpecificDateMonth = localClass.MoveOnSpecificDateMonth,
						MoveOnWeekNumber = localClass.MoveOnWeekNumber,
						MoveToClassType = (MoveToClassType)localClass.MoveToClassType,
						ProgramId = localClass.ProgramId,
						Saturday = localClass.Saturday,
						Sunday = localClass.Sunday,
						Thursday = localClass.Thursday,
						ToAgeOrGrade = localClass.ToAge,
						Tuesday = localClass.Tuesday,
						Wednesday = localClass.Wednesday
					});
				}

				ClassList = newClassList;

				if (ClassList.Count > 0)
				{
					SelectedClass = ClassList[0];
				}
			}
		}

		/// <summary>
		/// Reloads ProgramList sorted by name and selects the program named defaultProgramName, or
		/// else the one named "None". With no programs at all, SelectedProgram is left as it was.
		/// </summary>
		private void LoadProgramsList(string defaultProgramName)
		{
			using (IXVOTRAEntities db = new IXVOTRAEntities(GlobalVariables.ConnectionString))
			{
				List<Program> localProgramList = db.Programs.Select(program => program).ToList();
				localProgramList.Sort((x, y) => x.ProgramName.CompareTo(y.ProgramName));
				ProgramList = localProgramList;

				if (ProgramList.Count > 0)
				{
					SelectedProgram = ProgramList.Where(program => program.ProgramName == defaultProgramName).FirstOrDefault();

					if (SelectedProgram == null)
					{
						SelectedProgram = ProgramList.Where(program => program.ProgramName == "None").FirstOrDefault();
					}
				}
			}
		}

		/// <summary>
		/// Checks in order for a name, a unique name, a range that fits the range type, and at
		/// least one day. The first failure shows its message and returns false.
		/// </summary>
		private bool Validated()
		{
			// Copies the program choice into the class before any check, so the ProgramId is set
			// even if validation then fails. With no program chosen the class keeps its own.
			EditedClass.ProgramId = SelectedProgram == null ? EditedClass.ProgramId : SelectedProgram.ProgramId;

			if (string.IsNullOrWhiteSpace(EditedClass.ClassName))
			{
				IxvotraMessageBox.ShowDialog("Please enter a class name.", "Missing Class Name", "", "", false, MessageType.Exclamation);

				return false;
			}
			else if (ClassAlreadyExists())
			{
				return false;
			}
			else if (EditedClass.ClassRangeType == ClassRangeType.Age)
			{
				// Both ages at 0 counts as no range chosen, yet 0 to 3 is accepted; 4 to 2 fails
				// the next check.
				if (EditedClass.FromAge == 0 && EditedClass.ToAge == 0)
				{
					IxvotraMessageBox.ShowDialog("Please select the 'Age Range'.", "Missing Information", "", "", false, MessageType.Exclamation);

					return false;
				}
				else if (EditedClass.ToAge < EditedClass.FromAge)
				{
					IxvotraMessageBox.ShowDialog("Please select a 'To' Age that is greater than or equal to the 'From' Age.", "Invalid Age Range", "", "", false, MessageType.Exclamation);

					return false;
				}
			}
			else
			{
				// For a grade range, either end left as None fails; otherwise the two ends are
				// compared by their enum values.
				if (EditedClass.FromGrade == GradeType.None || EditedClass.ToGrade == GradeType.None)
				{
					IxvotraMessageBox.ShowDialog("Please select the 'Grade Range'.", "Missing Information", "", "", false, MessageType.Exclamation);

					return false;
				}
				else if (EditedClass.ToGrade < EditedClass.FromGrade)
				{
					IxvotraMessageBox.ShowDialog("Please select a 'To' Grade that is greater than or equal to the 'From' Grade.", "Invalid Grade Range", "", "", false, MessageType.Exclamation);

					return false;
				}
			}

			// Runs for both range types, so every class needs at least one day ticked.
			if (EditedClass.Sunday == false &&
				EditedClass.Monday == false &&
				EditedClass.Tuesday == false &&
				EditedClass.Wednesday == false &&
				EditedClass.Thursday == false &&
				EditedClass.Friday == false &&
				EditedClass.Saturday == false)
			{
				IxvotraMessageBox.ShowDialog("Please select the day(s) of the week.", "Missing Information", "", "", false, MessageType.Exclamation);

				return false;
			}

			return true;
		}
		#endregion Private Methods
	}
}
