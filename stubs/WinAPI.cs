// Stand-in for the user32 call GetSystemMetrics, which Mono on Linux lacks. The one metric that
// the code asks for, the height of a horizontal scroll bar, comes from the toolkit instead.
using System.Windows.Forms;

namespace BririLor
{
    public static class WinAPI
    {
        public enum SystemMetric
        {
            SM_CYHSCROLL = 3
        }

        public static int GetSystemMetrics(SystemMetric metric)
        {
            return SystemInformation.HorizontalScrollBarHeight;
        }
    }
}
