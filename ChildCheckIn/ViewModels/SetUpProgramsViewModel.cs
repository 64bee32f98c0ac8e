/*
 * Keeps an in-memory, sorted list of programs that the user can add to, rename and remove, and
 * writes it to the database in a single pass. Initialize loads the list, and AddProgram or
 * ModifyProgram then open the editing area on a scratch EditedProgram. ApplyEdit validates that
 * copy, applies it to ProgramList and reselects it, while CancelEdit just closes the area. Every
 * edit sets HasChanges, which ProgramsSaved clears after reconciling the database with the list.
 * View must be set before ApplyEdit runs, because ApplyEdit scrolls the new selection into view.
 */
using ChildCheckIn.Data;
using ChildCheckIn.Views;
using GarsaNor;
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using System.Windows;
using System.Windows.Media;

namespace ChildCheckIn.ViewModels
{
	public class SetUpProgramsViewModel : BindableClassBase
	{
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
		private string _instructions = "Press the 'Add' or 'Modify' button to enable this area.";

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
		private List<Program> _programList = new List<Program>();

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
		private string _heading;

		/// <summary>
		/// Set by ApplyEdit and RemoveProgram, and cleared only by ProgramsSaved. It raises no
		/// change notification.
		/// </summary>
		public bool HasChanges { get; set; }

		public Program EditedProgram
		{
			get
			{
				return _editedProgram;
			}
			set
			{
				_editedProgram = value;
				OnPropertyChanged("EditedProgram");
			}
		}
		private Program _editedProgram;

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

				// Selecting a program gives the editing area a name-only copy, so typing never
				// changes the listed object before ApplyEdit. Setting null keeps the previous
				// EditedProgram.
				if(_selectedProgram != null)
				{
					EditedProgram = new Program { ProgramName = _selectedProgram.ProgramName };
				}
			}
		}
		private Program _selectedProgram;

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
		private bool _isEditing;
		public SetUpProgramsWindow View { get; set; }
		/// <summary>
		/// Tells ApplyEdit and ProgramAlreadyExists whether EditedProgram is a new program or a
		/// rename of SelectedProgram.
		/// </summary>
		private bool _isAddingProgram;

		public SetUpProgramsViewModel()
		{ }

		public void AddProgram()
		{
			Heading = "Adding...";
			Instructions = "";
			IsEditing = true;
			_isAddingProgram = true;
			EditedProgram = new Program();
		}

		public void ApplyEdit()
		{
			if(Validated() == false)
			{
				return;
			}

			// Validated has already rejected a null or whitespace-only name, so the trimmed name
			// is never empty.
			EditedProgram.ProgramName = EditedProgram.ProgramName.Trim();

			if(_isAddingProgram == true)
			{
				// ProgramList is rebuilt as a new list rather than changed in place, because only
				// its setter raises the change notification. The added Program carries no id from
				// the database, and ProgramsSaved inserts it for that reason.
				var programs = ProgramList.ToList();
				programs.Add(new Program {  ProgramName = EditedProgram.ProgramName });
				programs.Sort(delegate(Program a, Program b)
				{
					return a.ProgramName.CompareTo(b.ProgramName);
				});
				ProgramList = programs;
			}
			else
			{
				// SelectedProgram is the object held in ProgramList, so renaming it changes the
				// list entry directly and only a re-sort is needed.
				SelectedProgram.ProgramName = EditedProgram.ProgramName;
				
				var programs = ProgramList.ToList();
				programs.Sort(delegate(Program a, Program b)
				{
					return a.ProgramName.CompareTo(b.ProgramName);
				});
				ProgramList = programs;
			}

			HasChanges = true;
			Heading = "";
			Instructions = "Press the 'Add' or 'Modify' button to enable this area.";
			IsEditing = false;
			// Duplicates were rejected case-insensitively, so this exact-name lookup finds at most
			// the one edited program.
			SelectedProgram = ProgramList.Where(program => program.ProgramName == EditedProgram.ProgramName).FirstOrDefault();
			View.ScrollSelectedItemIntoView();
		}

		public void CancelEdit()
		{
			Heading = "";
			Instructions = "Press the 'Add' or 'Modify' button to enable this area.";
			IsEditing = false;
			// On an empty list the selection is left unchanged.
			if(ProgramList.Count > 0)
			{
				SelectedProgram = ProgramList[0];
			}
		}

		public void Initialize()
		{
			LoadProgramsList();
		}

		public void ModifyProgram()
		{ //Note: This method is only called if a program was selected.
			if (SelectedProgram == null)
			{
				//should never happen.
				return;
			}

			Heading = String.Format("Modifying '{0}'...", SelectedProgram.ProgramName);
			Instructions = "";
			IsEditing = true;
			EditedProgram = new Program { ProgramName = SelectedProgram.ProgramName };
			_isAddingProgram = false;
		}

		public bool ProgramsSaved()
		{
			using(var dc = new IXVOTRAEntities(GlobalVariables.ConnectionString))
			{
				foreach(var program in ProgramList)
				{
					// Programs added in this window have no matching ProgramId and are inserted.
					// Matches are renamed to the listed name.
					var entityProgram = dc.Programs.Where(myProgram => myProgram.ProgramId == program.ProgramId).FirstOrDefault();
					if(entityProgram == null)
					{
						//Some of these programs will be new and need to be created.
						dc.Programs.Add(new Program { ProgramName = program.ProgramName });
						continue;
					}
					entityProgram.ProgramName = program.ProgramName;
				}

				// Rows whose ids are no longer listed are deleted, except "None", which
				// LoadProgramsList hides and which would otherwise always be removed. For example,
				// with ids 1, 2 and 3 loaded, 2 removed and "X" added: 1 and 3 are updated, X is
				// inserted and 2 is deleted.
				var programIdList = ProgramList.Select(myProgram => myProgram.ProgramId).ToList();
				var programsToDelete = dc.Programs.Where(myProgram => programIdList.Contains(myProgram.ProgramId) == false
					&& myProgram.ProgramName != "None").ToList();
				foreach(var program in programsToDelete)
				{
					dc.Programs.Remove(program);
				}

				// Inserts, renames and deletes are all committed by this one call.
				dc.SaveChanges();

				HasChanges = false;
			}
            return true;
		}

		public void RemoveProgram()
		{ //Note: This method is only called if a program was selected.
			if (SelectedProgram == null)
			{
				//should never happen.
				return;
			}

			var message = string.Format("Delete the '{0}' program?", SelectedProgram.ProgramName);
			var result = IxvotraMessageBox.ShowDialog(message, "Confirm", "Delete", "Don't Delete", false, MessageType.Question,
				Brushes.White, Brushes.Black, null, null);

			// The result is a nullable bool, so closing the dialog (null) cancels just as "Don't
			// Delete" does.
			if(result == null || result == false)
			{
				return;
			}

			var programList = ProgramList.ToList();
			programList.Remove(SelectedProgram);
			ProgramList = programList;

			SelectedProgram = ProgramList.Count > 0 ? ProgramList[0] : null;
			HasChanges = true;
		}

		private bool ProgramAlreadyExists()
		{
			var programName = EditedProgram.ProgramName.Trim();
			// Compares the trimmed name case-insensitively against the names currently in the
			// list, which for a rename still includes the selected program's old name.
			var matchingPrograms = ProgramList.Where(program => String.Equals(program.ProgramName, programName, StringComparison.OrdinalIgnoreCase));
			if(matchingPrograms.Count() > 0)
			{
				// When adding, any match is a duplicate. When modifying, a single match that is
				// the selected program itself is allowed, for example renaming "art" to "Art". Two
				// matches, or a match on another program, are rejected.
				if(_isAddingProgram == true
					|| (_isAddingProgram == false && matchingPrograms.Count() > 1)
					|| (_isAddingProgram == false && matchingPrograms.First() != SelectedProgram))
				{
					IxvotraMessageBox.ShowDialog("The program '" + programName + "' is already set up.\r\nPlease enter a unique program name.",
						"Duplicate Program Name", "", "", false, MessageType.Error, Brushes.White, Brushes.Black, null, null);
					return true;
				}
			}
			return false;
		}

		private void LoadProgramsList()
		{
			using(IXVOTRAEntities dc = new IXVOTRAEntities(GlobalVariables.ConnectionString))
			{
				// The "None" row is never offered for editing. Names are sorted with
				// string.CompareTo, which is culture-sensitive.
				var programList = dc.Programs.Where(program => program.ProgramName != "None").ToList();
				programList.Sort(delegate(Program x, Program y)
				{
					return x.ProgramName.CompareTo(y.ProgramName);
				});
				ProgramList = programList;

				if(ProgramList.Count > 0)
				{
					SelectedProgram = ProgramList[0];
				}
			}
		}

		private bool Validated()
		{
			if (String.IsNullOrWhiteSpace(EditedProgram.ProgramName))
			{
				IxvotraMessageBox.ShowDialog("Please enter a program name.", "Missing Program Name", 
					"", "", false, MessageType.Error, Brushes.White, Brushes.Black, null, null);
				return false;
			}

			if(ProgramAlreadyExists() == true)
			{
				return false;
			}

			return true;
		}
	}
}
