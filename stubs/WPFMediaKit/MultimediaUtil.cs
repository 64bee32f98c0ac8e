// Stand-in for WPFMediaKit's device list: the names of the video input devices. These machines
// have no camera, so the list is empty.
namespace WPFMediaKit.DirectShow.Controls
{
    public static class MultimediaUtil
    {
        public static string[] VideoInputNames
        {
            get { return new string[0]; }
        }
    }
}
