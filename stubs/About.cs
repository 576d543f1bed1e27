// Stand-in: the about box and splash (native half) and the maker's splash window.
// SAboutDialog: +4 the title, +8 the subtitle (CStrings).
using System;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;

[StructLayout(LayoutKind.Sequential, Size = 12)] internal struct SAboutDialog { }
[StructLayout(LayoutKind.Sequential, Size = 4)] internal struct SSplash { }

namespace Seagull.Framework.About
{
    /// <summary>The one splash window; a closed splash is replaced on the next use.</summary>
    public class Splash : Form
    {
        private static Splash s_instance;
        private readonly Label m_text = new Label { Dock = DockStyle.Fill };

        public Splash()
        {
            FormBorderStyle = FormBorderStyle.None;
            ShowInTaskbar = false;
            Controls.Add(m_text);
        }

        public static Splash Instance => s_instance == null || s_instance.IsDisposed ? s_instance = new Splash() : s_instance;

        public string Title { get; set; }
        public string SubTitle { get; set; }
        public bool CloseOnDeactivate { get; set; }

        public void CenterOnScreen()
        {
            StartPosition = FormStartPosition.Manual;
            Rectangle area = Screen.PrimaryScreen.WorkingArea;
            Location = new Point(area.Left + (area.Width - Width) / 2, area.Top + (area.Height - Height) / 2);
        }

        /// <summary>Gathers what the splash shows: its title and subtitle.</summary>
        public void CollectData()
        {
            Text = Title;
            m_text.Text = Title + Environment.NewLine + SubTitle;
        }

        protected override void OnDeactivate(EventArgs e)
        {
            base.OnDeactivate(e);
            if (CloseOnDeactivate)
            {
                Close();
            }
        }
    }
}
