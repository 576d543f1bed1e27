// Stand-in: the about box and splash (native half) and the maker's splash window.
using System.Runtime.InteropServices;

[StructLayout(LayoutKind.Sequential, Size = 12)] internal struct SAboutDialog { }
[StructLayout(LayoutKind.Sequential, Size = 4)] internal struct SSplash { }

namespace Seagull.Framework.About
{
    public class Splash : System.Windows.Forms.Form
    {
        public static Splash Instance => throw new System.NotImplementedException();
        public string Title { get; set; }
        public string SubTitle { get; set; }
        public bool CloseOnDeactivate { get; set; }
        public void CenterOnScreen() => throw new System.NotImplementedException();
        public void CollectData() => throw new System.NotImplementedException();
    }
}
