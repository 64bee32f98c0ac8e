using System;
using System.IO;
using ChildCheckIn.Models;
using ChildCheckIn.Views;
using GarsaNor;
using Microsoft.Win32;

namespace ChildCheckIn.ViewModels
{
    /// <summary>
    /// View model behind the child's photo window: browses for, takes, rotates and removes the photo
    /// of one child. The photo is kept in GlobalVariables.PhotoPath and stored on the child by file
    /// name, as the family and worker photos are.
    /// </summary>
    class AddChildsPhotoViewModel : BindableClassBase
    {
        private ChildModel _selectedChildModel;

        #region PROPERTIES
        /// <summary>
        /// The child whose PicturePath this window edits; the caller passes a copy.
        /// </summary>
        public ChildModel SelectedChildModel
        {
            get { return _selectedChildModel; }
            set
            {
                _selectedChildModel = value;
                OnPropertyChanged("SelectedChildModel");
            }
        }

        public AddChildsPhotoWindow View { get; set; }
        #endregion PROPERTIES

        #region METHODS
        public void BrowseForPhoto()
        {
            if (SelectedChildModel == null) return;
            string photoFolderPath = GlobalVariables.PhotoPath;
            OpenFileDialog fileDialog = new OpenFileDialog
            {
                InitialDirectory = photoFolderPath,
                Filter = "Image Files(*.BMP;*.JPG;*.GIF;*.PNG;*.TIF)|*.BMP;*.JPG;*.GIF;*.PNG;*.TIF",
                RestoreDirectory = true
            };

            if (fileDialog.ShowDialog() != true) return;

            // A picture from another folder is copied into the photo folder, unless a file of that
            // name is already there, so that it can be found by its name later.
            if (Path.GetDirectoryName(fileDialog.FileName) != photoFolderPath && !File.Exists(Path.Combine(photoFolderPath, Path.GetFileName(fileDialog.FileName))))
            {
                string destPath = Path.Combine(photoFolderPath, Path.GetFileName(fileDialog.FileName));
                try
                {
                    File.Copy(fileDialog.FileName, destPath);
                }
                catch (Exception ex)
                {
                    IxvotraMessageBox.ShowDialog(string.Format("Unable to copy the selected file: {0} to: {1} - {2}", fileDialog.FileName, destPath, ex.InnerException == null ? ex.Message : ex.InnerException.Message), "Invalid", "", "", false, MessageType.Error);
                }
            }

            SelectedChildModel.PicturePath = Path.GetFileName(fileDialog.FileName);
        }

        public void RemovePhoto()
        {
            if (SelectedChildModel == null) return;
            SelectedChildModel.PicturePath = "";
        }

        public void RotatePhoto()
        {
            if (SelectedChildModel == null || string.IsNullOrEmpty(SelectedChildModel.PicturePath)) return;

            string path = Path.Combine(GlobalVariables.PhotoPath, SelectedChildModel.PicturePath);
            if (!File.Exists(path))
            {
                IxvotraMessageBox.ShowDialog(string.Format("The file: '{0}' cannot be located.", path), "Photo File Not Found", "", "", false, MessageType.Error);
                return;
            }

            // Read through memory so the file is not held open when the rotated image is saved
            // over it; each call turns the photo 90 degrees clockwise.
            using (var stream = new MemoryStream(File.ReadAllBytes(path)))
            using (System.Drawing.Image image = System.Drawing.Image.FromStream(stream))
            {
                image.RotateFlip(System.Drawing.RotateFlipType.Rotate90FlipNone);
                image.Save(path);
            }

            // Setting the same name raises the change, so the bound photo reloads the rotated file.
            SelectedChildModel.PicturePath = SelectedChildModel.PicturePath;
        }

        public void TakePhoto()
        {
            if (SelectedChildModel == null) return;
            TakePhotoWindow window = new TakePhotoWindow
            {
                Owner = View,
                SelectedChildModel = SelectedChildModel
            };

            if (window.ShowDialog() ?? false)
            {
                SelectedChildModel.PicturePath = window.PermanentPicturePath;
            }
        }
        #endregion METHODS
    }
}
