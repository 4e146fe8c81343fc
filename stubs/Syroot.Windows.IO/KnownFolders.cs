// Stand-in for the Syroot.Windows.IO.KnownFolders package, which is not served here: the two
// folders the widget asks for, taken from the user's profile.
using System;
using System.IO;

namespace Syroot.Windows.IO
{
    public class KnownFolder
    {
        internal KnownFolder(string path)
        {
            Path = path;
        }

        public string Path { get; }
    }

    public static class KnownFolders
    {
        public static KnownFolder Desktop
        {
            get { return new KnownFolder(Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory)); }
        }

        public static KnownFolder Downloads
        {
            get { return new KnownFolder(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), "Downloads")); }
        }
    }
}
