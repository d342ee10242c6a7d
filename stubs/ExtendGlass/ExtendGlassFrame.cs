// Stand-in for the outside glass library: extends a window's frame into its client area through the
// desktop window manager (dwmapi). Where dwmapi is missing, DllNotFoundException reaches the caller.
using System;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Media;

namespace ExtendGlass
{
    public class ExtendGlassFrame
    {
        [StructLayout(LayoutKind.Sequential)]
        private struct MARGINS
        {
            public int cxLeftWidth;
            public int cxRightWidth;
            public int cyTopHeight;
            public int cyBottomHeight;
        }

        [DllImport("dwmapi.dll")]
        private static extern int DwmExtendFrameIntoClientArea(IntPtr hwnd, ref MARGINS margins);

        /// <summary>
        /// Extends the frame of the shown window by the given thickness; -1 on every side gives a
        /// full sheet of glass, seen where the window's own background lets it through. Where the
        /// desktop window manager refuses, the window keeps its plain frame.
        /// </summary>
        public void Extend(Window window, Thickness thickness)
        {
            IntPtr hwnd = new WindowInteropHelper(window).Handle;
            HwndSource source = HwndSource.FromHwnd(hwnd);
            if (source == null)
                return;
            source.CompositionTarget.BackgroundColor = Colors.Transparent;
            MARGINS margins = new MARGINS
            {
                cxLeftWidth = (int)thickness.Left,
                cxRightWidth = (int)thickness.Right,
                cyTopHeight = (int)thickness.Top,
                cyBottomHeight = (int)thickness.Bottom
            };
            DwmExtendFrameIntoClientArea(hwnd, ref margins);
        }
    }
}
