/*
 * Calls the Win32 user32 library through P/Invoke. FindWindow finds the taskbar by its window
 * class alone, since a null title matches any window, and ShowWindow with SW_SHOW makes it visible
 * again.
 */
using System;
using System.Runtime.InteropServices;

namespace OblaVik.Helpers
{
    public static class WindowsHelper
    {
        private const int SW_SHOW = 5;

        [DllImport("user32.dll", CharSet = CharSet.Unicode)]
        private static extern IntPtr FindWindow(string className, string windowName);

        [DllImport("user32.dll")]
        private static extern bool ShowWindow(IntPtr hWnd, int command);

        /// <summary>
        /// Shows the Windows taskbar again (the window of class Shell_TrayWnd).
        /// </summary>
        public static void ShowTaskBar()
        {
            ShowWindow(FindWindow("Shell_TrayWnd", null), SW_SHOW);
        }
    }
}
