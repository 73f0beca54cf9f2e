/*
 * Imports GetCurrentThreadId, which returns the calling thread's id.
 */
using System.Runtime.InteropServices;

namespace NorveVia.UI.Common.NativeMethods
{
    public static class Kernel32Dll
    {
        [DllImport("kernel32.dll")]
        public static extern uint GetCurrentThreadId();
    }
}
