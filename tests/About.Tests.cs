/*
 * Checks that the about dialog keeps its title and subtitle as texts at offsets 4 and 8, and that
 * the splash, given the same texts through calls with a null receiver, shows as the single Splash
 * instance that closes on deactivation and sits centred on the primary screen's working area.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Seagull.Framework.About;
using Xunit;

public unsafe class AboutTests
{
  [Fact]
  public void AboutStoresTitlesAndSplashShowsCentred()
  {
    byte* about = Native.Block(12);
    Module1.SAboutDialogSetTitle((SAboutDialog*)about, Native.Str("Title"));
    Module1.SAboutDialogSetSubTitle((SAboutDialog*)about, Native.Str("Sub"));
    Assert.Equal("Title", Native.Text(about + 4));
    Assert.Equal("Sub", Native.Text(about + 8));

    Module1.SSplashSetTitle(null, Native.Str("Title"));
    Module1.SSplashSetSubTitle(null, Native.Str("Sub"));
    Module1.SSplashShow(null);
    Splash splash = Splash.Instance;
    Assert.True(splash.Visible && splash.CloseOnDeactivate);
    Assert.Equal("Title", splash.Title);
    Assert.Equal("Sub", splash.SubTitle);
    Rectangle area = Screen.PrimaryScreen.WorkingArea;
    // Both sides are doubled centres, so no halves arise; the tolerance of 1 allows for an odd
    // leftover pixel, e.g. a width of 301 in an area 1000 wide cannot be centred exactly.
    Assert.InRange(Math.Abs(2 * splash.Left + splash.Width - 2 * area.Left - area.Width), 0, 1);
    Assert.InRange(Math.Abs(2 * splash.Top + splash.Height - 2 * area.Top - area.Height), 0, 1);
    splash.Close();
  }
}
