using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Windows.Media.Imaging;
using ChildCheckIn.Models;
using ChildCheckIn.Views;
using GarsaNor;
using GarsaNor.Helpers;
using WPFMediaKit.DirectShow.Controls;
using WPFMediaKit.DirectShow.MediaPlayers;

namespace ChildCheckIn.ViewModels
{
    /// <summary>
    /// View model behind the photo window: shows the chosen camera, takes a snapshot from its
    /// latest frame into a temporary JPEG file, and on OK keeps it in GlobalVariables.PhotoPath
    /// under a name made from the person's name. The caller reads the file name from
    /// PermanentPicturePath.
    /// </summary>
    class TakePhotoViewModel : BindableClassBase
    {
        private string[] _deviceList = new string[0];
        private readonly object _frameLock = new object();
        private bool _isDeviceFound;
        private bool _isProgressBarVisible;
        private Bitmap _lastFrame;
        private string _selectedDevice;
        private BitmapImage _snapshotImage;
        private string _tempPhotoPath;

        #region PROPERTIES
        /// <summary>
        /// The names of the cameras; empty where none is attached.
        /// </summary>
        public string[] DeviceList
        {
            get { return _deviceList; }
            set
            {
                _deviceList = value;
                OnPropertyChanged("DeviceList");
            }
        }

        /// <summary>
        /// Set once the chosen camera delivers pictures. It is set for every frame, so the change
        /// is announced only when the value differs.
        /// </summary>
        public bool IsDeviceFound
        {
            get { return _isDeviceFound; }
            set
            {
                if (_isDeviceFound == value) return;
                _isDeviceFound = value;
                OnPropertyChanged("IsDeviceFound");
            }
        }

        /// <summary>
        /// True while the camera is being started or the snapshot saved; the window refuses to
        /// close meanwhile.
        /// </summary>
        public bool IsProgressBarVisible
        {
            get { return _isProgressBarVisible; }
            set
            {
                _isProgressBarVisible = value;
                OnPropertyChanged("IsProgressBarVisible");
            }
        }

        /// <summary>
        /// The file name of the kept photo in the photo folder, set by KeepPhoto.
        /// </summary>
        public string PermanentPicturePath { get; private set; }

        public ChildModel SelectedChildModel { get; set; }

        public string SelectedDevice
        {
            get { return _selectedDevice; }
            set
            {
                _selectedDevice = value;
                OnPropertyChanged("SelectedDevice");
            }
        }

        public FamilyModel SelectedFamilyModel { get; set; }

        public WorkerModel SelectedWorkerModel { get; set; }

        /// <summary>
        /// The snapshot taken, shown beside the live picture; null when there is none.
        /// </summary>
        public BitmapImage SnapshotImage
        {
            get { return _snapshotImage; }
            set
            {
                _snapshotImage = value;
                OnPropertyChanged("SnapshotImage");
            }
        }

        public TakePhotoWindow View { get; set; }
        #endregion PROPERTIES

        #region METHODS
        /// <summary>
        /// Releases the camera and the last frame when the window closes.
        /// </summary>
        public void CleanUp()
        {
            View.VideoCapElement.NewVideoSample -= VideoCapElementNewVideoSample;
            View.VideoCapElement.Close();
            lock (_frameLock)
            {
                if (_lastFrame != null)
                {
                    _lastFrame.Dispose();
                    _lastFrame = null;
                }
            }
        }

        public void ClearPicture()
        {
            DeleteTempPhoto();
            SnapshotImage = null;
        }

        public void DeleteTempPhoto()
        {
            if (!string.IsNullOrEmpty(_tempPhotoPath) && File.Exists(_tempPhotoPath))
            {
                File.Delete(_tempPhotoPath);
            }
            _tempPhotoPath = null;
        }

        /// <summary>
        /// Lists the cameras and selects the one used last time, or the first; the window's
        /// selection handler then starts its preview.
        /// </summary>
        public void Initialize()
        {
            View.VideoCapElement.NewVideoSample += VideoCapElementNewVideoSample;
            DeviceList = MultimediaUtil.VideoInputNames;
            if (DeviceList.Length == 0) return;

            SelectedDevice = DeviceList.Contains(GlobalVariables.VideoDevice) ? GlobalVariables.VideoDevice : DeviceList[0];
        }

        /// <summary>
        /// Copies the snapshot into the photo folder and sets PermanentPicturePath to its file name.
        /// False, after telling the user, when there is no snapshot or the copy fails.
        /// </summary>
        public bool KeepPhoto()
        {
            if (string.IsNullOrEmpty(_tempPhotoPath) || !File.Exists(_tempPhotoPath))
            {
                IxvotraMessageBox.ShowDialog("Please press 'Take Snapshot' to take a photo first, or press Cancel.", "No Photo", "", "", false, MessageType.Information);
                return false;
            }

            // For example "Smith_Ann_20240131154502.jpg"; the time keeps earlier photos of the same
            // person, which may still be in use, from being overwritten.
            string fileName = string.Format("{0}_{1}.jpg", PersonsName(), DateTime.Now.ToString("yyyyMMddHHmmss"));
            fileName = Path.GetInvalidFileNameChars().Aggregate(fileName, (name, invalid) => name.Replace(invalid, '_'));
            string destPath = Path.Combine(GlobalVariables.PhotoPath, fileName);
            try
            {
                File.Copy(_tempPhotoPath, destPath, true);
            }
            catch (Exception ex)
            {
                IxvotraMessageBox.ShowDialog(string.Format("Unable to save the photo to: {0} - {1}", destPath, ex.InnerException == null ? ex.Message : ex.InnerException.Message), "Invalid", "", "", false, MessageType.Error);
                return false;
            }

            DeleteTempPhoto();
            PermanentPicturePath = fileName;
            return true;
        }

        /// <summary>
        /// Shows the selected camera and remembers it for the next time.
        /// </summary>
        public void StartPreview()
        {
            if (string.IsNullOrEmpty(SelectedDevice)) return;

            IsProgressBarVisible = true;
            try
            {
                // The new device is found again by its first frame.
                IsDeviceFound = false;
                View.VideoCapElement.VideoCaptureSource = SelectedDevice;
                GlobalVariables.VideoDevice = SelectedDevice;
                Properties.Settings.Default.VideoDevice = SelectedDevice;
                Properties.Settings.Default.Save();
            }
            finally
            {
                IsProgressBarVisible = false;
            }
        }

        /// <summary>
        /// Saves the camera's latest frame as a temporary JPEG file and shows it.
        /// </summary>
        public void TakeSnapshot()
        {
            IsProgressBarVisible = true;
            try
            {
                lock (_frameLock)
                {
                    if (_lastFrame == null)
                    {
                        IxvotraMessageBox.ShowDialog("There is no picture from a camera to take.  Please select a camera and wait for its picture to appear.", "No Picture", "", "", false, MessageType.Information);
                        return;
                    }
                    DeleteTempPhoto();
                    _tempPhotoPath = Path.Combine(Path.GetTempPath(), "ChildCheckInSnapshot_" + Guid.NewGuid().ToString("N") + ".jpg");
                    _lastFrame.Save(_tempPhotoPath, ImageFormat.Jpeg);
                    SnapshotImage = ImageHelper.ConvertBitmapToBitmapImage(_lastFrame);
                }
            }
            finally
            {
                IsProgressBarVisible = false;
            }
        }
        #endregion METHODS

        #region PRIVATE METHODS
        private string PersonsName()
        {
            if (SelectedChildModel != null) return SelectedChildModel.LastName + "_" + SelectedChildModel.FirstName;
            if (SelectedFamilyModel != null) return SelectedFamilyModel.FamilyName + "_" + SelectedFamilyModel.Name1;
            if (SelectedWorkerModel != null) return SelectedWorkerModel.LastName + "_" + SelectedWorkerModel.FirstName;
            return "Photo";
        }

        /// <summary>
        /// Keeps a copy of each frame (the device reuses its bitmap), raised on the device's thread.
        /// </summary>
        private void VideoCapElementNewVideoSample(object sender, VideoSampleArgs e)
        {
            if (e.VideoFrame == null) return;
            lock (_frameLock)
            {
                if (_lastFrame != null)
                {
                    _lastFrame.Dispose();
                }
                _lastFrame = new Bitmap(e.VideoFrame);
            }
        }
        #endregion PRIVATE METHODS
    }
}
