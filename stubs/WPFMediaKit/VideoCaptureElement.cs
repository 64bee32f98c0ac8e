// Stand-in for WPFMediaKit's capture element, which shows the picture of a video capture device
// (a web cam). It keeps the settings the photo window gives it and shows nothing: these machines
// have no camera, so no device is opened and NewVideoSample is never raised.
using System;
using System.Windows;
using WPFMediaKit.DirectShow.MediaPlayers;

namespace WPFMediaKit.DirectShow.Controls
{
    public class VideoCaptureElement : FrameworkElement
    {
        public static readonly DependencyProperty DesiredPixelHeightProperty = DependencyProperty.Register(
            "DesiredPixelHeight", typeof(int), typeof(VideoCaptureElement), new FrameworkPropertyMetadata(0));

        public static readonly DependencyProperty DesiredPixelWidthProperty = DependencyProperty.Register(
            "DesiredPixelWidth", typeof(int), typeof(VideoCaptureElement), new FrameworkPropertyMetadata(0));

        public static readonly DependencyProperty EnableSampleGrabbingProperty = DependencyProperty.Register(
            "EnableSampleGrabbing", typeof(bool), typeof(VideoCaptureElement), new FrameworkPropertyMetadata(false));

        public static readonly DependencyProperty VideoCaptureSourceProperty = DependencyProperty.Register(
            "VideoCaptureSource", typeof(string), typeof(VideoCaptureElement), new FrameworkPropertyMetadata(null));

        /// <summary>
        /// Raised for each frame of the device while EnableSampleGrabbing is set.
        /// </summary>
        public event EventHandler<VideoSampleArgs> NewVideoSample;

        public int DesiredPixelHeight
        {
            get { return (int)GetValue(DesiredPixelHeightProperty); }
            set { SetValue(DesiredPixelHeightProperty, value); }
        }

        public int DesiredPixelWidth
        {
            get { return (int)GetValue(DesiredPixelWidthProperty); }
            set { SetValue(DesiredPixelWidthProperty, value); }
        }

        public bool EnableSampleGrabbing
        {
            get { return (bool)GetValue(EnableSampleGrabbingProperty); }
            set { SetValue(EnableSampleGrabbingProperty, value); }
        }

        /// <summary>
        /// The name of the device to show, one of MultimediaUtil.VideoInputNames.
        /// </summary>
        public string VideoCaptureSource
        {
            get { return (string)GetValue(VideoCaptureSourceProperty); }
            set { SetValue(VideoCaptureSourceProperty, value); }
        }

        /// <summary>
        /// Releases the device.
        /// </summary>
        public void Close()
        {
            VideoCaptureSource = null;
        }
    }
}
