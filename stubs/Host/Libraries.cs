// Stand-ins for the UI and protocol libraries the plug-in uses (DarkUI, GMap.NET, MavLinkNet):
// only the members it uses, as plain WinForms controls and MAVLink's command number.
using System.Windows.Forms;

namespace DarkUI.Docking
{
    public class DarkToolWindow : UserControl
    {
    }
}

namespace DarkUI.Controls
{
    public class DarkContextMenu : ContextMenuStrip
    {
    }
}

namespace GMap.NET.WindowsForms
{
    /// <summary>A blank map: the host stand-in renders no tiles.</summary>
    public class GMapControl : UserControl
    {
    }
}

namespace MavLinkNet
{
    public enum MavCmd
    {
        DO_DIGICAM_CONTROL = 203
    }
}
