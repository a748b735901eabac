/*
 * Wraps the user32 device-context calls used for non-client painting so that they do nothing on
 * platforms other than Windows NT. Also gives a test for Windows XP or later.
 */
using System;
using System.Runtime.InteropServices;

namespace EVDANO.Controls.Win
{
    /// <summary>
    /// 绘制非客户区边框所用的user32函数；非Windows系统没有user32.dll，GetDCEx返回IntPtr.Zero（调用方不绘制）
    /// </summary>
    internal static class WindowsAPI
    {
        public const int WM_NCPAINT = 0x0085;

        /// <summary>
        /// Checked once when the class initializes; every later call uses this result.
        /// </summary>
        private static readonly bool isWindows = Environment.OSVersion.Platform == PlatformID.Win32NT;

        [DllImport("user32.dll", EntryPoint = "GetDCEx")]
        private static extern IntPtr NativeGetDCEx(IntPtr hWnd, IntPtr hrgnClip, int flags);

        [DllImport("user32.dll", EntryPoint = "ReleaseDC")]
        private static extern int NativeReleaseDC(IntPtr hWnd, IntPtr hDC);

        public static IntPtr GetDCEx(IntPtr hWnd, IntPtr hrgnClip, int flags)
        {
            return isWindows ? NativeGetDCEx(hWnd, hrgnClip, flags) : IntPtr.Zero;
        }

        public static int ReleaseDC(IntPtr hWnd, IntPtr hDC)
        {
            // Nothing is released for a zero handle, which matches the zero that GetDCEx returns
            // off Windows.
            return isWindows && hDC != IntPtr.Zero ? NativeReleaseDC(hWnd, hDC) : 0;
        }
    }

    /// <summary>
    /// Windows消息
    /// </summary>
    internal static class WindowMessages
    {
        /// <summary>
        /// Same value as WindowsAPI.WM_NCPAINT, kept under the messages class name.
        /// </summary>
        public const int WM_NCPAINT = WindowsAPI.WM_NCPAINT;
    }

    internal static class NativeMethods
    {
        /// <summary>
        /// Windows XP(5.1)或更高版本的Windows
        /// </summary>
        public static bool IsWindowsXP
        {
            // Compares the full OS version: 6.1 passes and 5.0 does not.
            get { return Environment.OSVersion.Platform == PlatformID.Win32NT && Environment.OSVersion.Version >= new Version(5, 1); }
        }
    }
}
