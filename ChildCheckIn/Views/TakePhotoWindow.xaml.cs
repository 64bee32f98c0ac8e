/*
 * A dialog that takes a photo from a video device for a child, family or worker model held by a
 * private view model. Loading the window initializes the device, changing the device restarts the
 * preview, and the first video sample marks a device as found. While the view model shows its
 * progress bar, the Cancel button, the OK button and the window's own Closing all refuse to close.
 * Cancel deletes the temporary photo. OK closes only when KeepPhoto succeeds. Both call Close,
 * which raises Closing, so CleanUp runs after either one.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Forms;
using GarsaNor;
using ChildCheckIn.Models;
using ChildCheckIn.ViewModels;

namespace ChildCheckIn.Views
{
    public partial class TakePhotoWindow
    {
        /// <summary>
        /// The single view model behind all properties and handlers; the window is its DataContext.
        /// </summary>
        private readonly TakePhotoViewModel _vm = new TakePhotoViewModel();

        public string PermanentPicturePath
        {
            get
            {
                return _vm.PermanentPicturePath;
            }
        }

        public ChildModel SelectedChildModel
        {
            get { return _vm.SelectedChildModel; }
            set { _vm.SelectedChildModel = value; }
        }

        public FamilyModel SelectedFamilyModel
        {
            get { return _vm.SelectedFamilyModel; }
            set { _vm.SelectedFamilyModel = value; }
        }

        public WorkerModel SelectedWorkerModel
        {
            get { return _vm.SelectedWorkerModel; }
            set { _vm.SelectedWorkerModel = value; }
        }
        
        public TakePhotoWindow()
        {
            InitializeComponent();

            DataContext = _vm;

            _vm.View = this;
        }

        private void CancelButtonClick(object sender, RoutedEventArgs e)
        {
            // Checked before DeleteTempPhoto, so a busy device never has its temporary file
            // removed. Close would be refused by the Closing handler anyway.
            if (_vm.IsProgressBarVisible)
            {
                IxvotraMessageBox.ShowDialog(
                   "Unable to close the screen while initializing or using the video device.  Please wait until the progress bar disappears and try again.", "Busy");
                return;
            }
            
            _vm.DeleteTempPhoto();
            DialogResult = false;
            Close();
        }

        private void ClearLinkClicked(object sender, RoutedEventArgs e)
        {
            _vm.ClearPicture();
        }

        private void DeviceSelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            // Each selection change restarts the preview for the newly chosen device.
            _vm.StartPreview();
        }

        //Show the user manual
        private void HelpButtonClick(object sender, RoutedEventArgs e)
        {
            Help.ShowHelp(null, "ChildCheckIn.chm", HelpNavigator.Topic, "TakePhoto.htm");
        }

        private void OkButtonClick(object sender, RoutedEventArgs e)
        {
            if (_vm.IsProgressBarVisible)
            {
                IxvotraMessageBox.ShowDialog(
                   "Unable to close the screen while initializing or using the video device.  Please wait until the progress bar disappears and try again.", "Busy");
                return;
            }

            // When KeepPhoto returns false, the window stays open and the result is not set.
            if (_vm.KeepPhoto())
            {
                DialogResult = true;
                Close();
            }
        }

        private void OnNewVideoSample(object sender, WPFMediaKit.DirectShow.MediaPlayers.VideoSampleArgs e)
        {
            //if we are getting new video samples, then there is a video camera
            _vm.IsDeviceFound = true;
        }

        private void TakePhotoWindowClosing(object sender, CancelEventArgs e)
        {
            if (_vm.IsProgressBarVisible)
            {
                // Cancelling the close covers the title-bar close button too, not just the buttons
                // above.
                e.Cancel = true;
                IxvotraMessageBox.ShowDialog(
                   "Unable to close the screen while initializing or using the video device.  Please wait until the progress bar disappears and try again.", "Busy");
                return;
            }

            //It is possible that the videoCapElement attempted to create a file.
            //To release the file lock, cleanup must occur before closing
            _vm.CleanUp();
        }

        private void TakePhotoWindowLoaded(object sender, RoutedEventArgs e)
        {
            // Device setup waits until the window has loaded instead of running in the
            // constructor.
            _vm.Initialize();
        }

        private void TakeSnapshotButtonClick(object sender, RoutedEventArgs e)
        {
            _vm.TakeSnapshot();
        }
    }
}
