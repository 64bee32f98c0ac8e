// Stand-in for WPFMediaKit's video sample event data: the frame a capture device delivered. These
// machines have no camera, so the stand-in never raises it.
using System;
using System.Drawing;

namespace WPFMediaKit.DirectShow.MediaPlayers
{
    public class VideoSampleArgs : EventArgs
    {
        public Bitmap VideoFrame { get; set; }
    }
}
