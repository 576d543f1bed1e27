// Stand-in: the scale page's native half (its MFC property page). +1012 the status text window,
// +1388 the hosted scale control (site at +1468), +1584/+1588/+1592 the gcroots of the settings,
// the scales depot and the scale-models depot, +1604 the connected byte, +1605 the enabled state
// of the page's setting controls, which ScalePageEnableSettingControls sets.
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Seagull.Controls.ScaleInput;
using Seagull.Scales.Configuration;

[StructLayout(LayoutKind.Sequential, Size = 1612)] internal struct ScalePage { }

internal unsafe partial class Module1
{
    internal static ScalePage* ScalePageConstruct(ScalePage* b)
    {
        byte* p = (byte*)b;
        *(int*)(p + 1584) = (int)GCHandle.ToIntPtr(GCHandle.Alloc(new ScaleSettings()));
        *(int*)(p + 1588) = (int)GCHandle.ToIntPtr(GCHandle.Alloc(ScaleSupport.ReadScalesDepot()));
        *(int*)(p + 1592) = (int)GCHandle.ToIntPtr(GCHandle.Alloc(ScaleSupport.ReadScaleModelsDepot()));
        Control status = new Label(), scale = new ScaleControl { Top = 30 };
        UserControl page = new UserControl();
        page.Controls.AddRange(new[] { status, scale });
        AttachControl((CWnd*)b, page);
        AttachControl((CWnd*)(p + 1012), status);
        HostControl((CWnd*)(p + 1388), scale);
        p[1605] = 1;
        return b;
    }

    internal static void ScalePageEnableSettingControls(ScalePage* b, bool bEnable)
    {
        ((byte*)b)[1605] = bEnable ? (byte)1 : (byte)0;
    }
}
