/*
 * P/Invoke declarations for user32 window functions: finding, querying and activating windows,
 * posting messages, and attaching thread input.
 */
using System.Runtime.InteropServices;
using NorveVia.NativeMethods.Structs;

namespace NorveVia.UI.Common.NativeMethods
{
    public static class User32Dll
    {
        private const string Dll = "user32.dll";

        /// <summary>
        /// The Unicode charset binds this to FindWindowW; a null argument matches any window, and
        /// zero means no window was found.
        /// </summary>
        [DllImport(Dll, CharSet = CharSet.Unicode)]
        public static extern nint FindWindow(string className, string windowName);

        [DllImport(Dll)]
        public static extern nint GetForegroundWindow();

        /// <summary>
        /// Returns the id of the thread that created the window and writes the id of its owning
        /// process to processId.
        /// </summary>
        [DllImport(Dll)]
        public static extern uint GetWindowThreadProcessId(nint hwnd, out uint processId);

        [DllImport(Dll)]
        public static extern bool SetForegroundWindow(nint hwnd);

        [DllImport(Dll)]
        public static extern bool BringWindowToTop(nint hwnd);

        [DllImport(Dll)]
        public static extern bool ShowWindow(nint hwnd, ShowWindowCommands command);

        [DllImport(Dll)]
        public static extern bool PostMessage(nint hwnd, uint message, nint wParam, nint lParam);

        public static class OsSpecific
        {
            [DllImport(Dll)]
            public static extern bool AttachThreadInput(uint attach, uint attachTo, bool doAttach);
        }
    }
}
