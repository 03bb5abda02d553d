using System.Runtime.InteropServices;
using System.Windows;

namespace PELBEDEX.DFR
{
    /// <summary>
    /// Reads and moves the mouse pointer in screen coordinates through user32.
    /// </summary>
    public static class InterceptMouse
    {
        [StructLayout(LayoutKind.Sequential)]
        private struct NativePoint
        {
            public int X;
            public int Y;
        }

        [DllImport("user32.dll")]
        private static extern bool GetCursorPos(out NativePoint point);

        [DllImport("user32.dll")]
        public static extern bool SetCursorPos(int x, int y);

        /// <summary>
        /// The pointer's position on the screen.
        /// </summary>
        public static Point GetCursorPosition()
        {
            GetCursorPos(out NativePoint point);
            return new Point(point.X, point.Y);
        }
    }
}
