/*
 * Handles the credential prompt window: ToForeground raises it and Close asks it to close, and
 * both do nothing when no prompt is found.
 */
using NorveVia.UI.Common.NativeMethods;

namespace NorveVia.Kpm.UI.WindowsHelloProvider
{
    public partial class WindowsHelloProvider
    {
        private void ToForeground(object state)
        {
            var prompt = FindCredentialPrompt();
            // Remembering the handle means each new prompt is forced forward once, not on every
            // call.
            if (prompt != nint.Zero && prompt != _currentWindow)
            {
                _currentWindow = prompt;
                ForceForeground(prompt);
            }
        }

        private void Close()
        {
            var prompt = FindCredentialPrompt();
            if (prompt != nint.Zero)
            {
                User32Dll.PostMessage(prompt, WM_CLOSE, 0, 0);
            }
        }
    }
}
