/*
 * Wraps the Windows Hello user consent verifier behind a synchronous interface and maps its WinRT
 * result enums onto the program's own availability and verification enums. RequestVerification
 * marks the provider busy and calls Close. It starts a 500 ms timer that invokes ToForeground
 * while the thread blocks on the verifier, then stops the timer and clears the flag.
 * FindCredentialPrompt and ForceForeground locate the system credential window by class name and
 * push a window to the front. _currentWindow and _isBusy are state shared between these calls and
 * the timer callback.
 */
using System;
using System.Diagnostics;
using System.Threading;
using NorveVia.Kpm.UI.Contracts.Contracts;
using NorveVia.UI.Common.NativeMethods;

namespace NorveVia.Kpm.UI.WindowsHelloProvider
{
    public partial class WindowsHelloProvider : IWindowsHelloProvider
    {
        private nint _currentWindow;
        private bool _isBusy;
        /// <summary>
        /// Fires ToForeground on a thread pool thread, so that callback can run while
        /// RequestVerification is still blocked.
        /// </summary>
        private readonly Timer _foregroundTimer;

        private const string CredentialPromptClassName = "Credential Dialog Xaml Host";
        private const int ToForegroundInterval = 500;
        private const int WM_CLOSE = 0x0010;

        public WindowsHelloProvider()
        {
            // Both due time and period are Infinite, so the timer stays idle until
            // StartForegroundTimer changes it.
            _foregroundTimer = new Timer(ToForeground, null, Timeout.Infinite, Timeout.Infinite);
        }

        public WindowsHelloAvailability CheckAvailability()
        {
            Trace.TraceInformation("CheckAvailability");

            // Starting from NotConfiguredForUser means a failed call falls through the switch to
            // Unavailable rather than NotSupported.
            var availability = Windows.Security.Credentials.UI.UserConsentVerifierAvailability.NotConfiguredForUser;
            try
            {
                availability = RunSync(Windows.Security.Credentials.UI.UserConsentVerifier.CheckAvailabilityAsync);
            }
            catch (Exception e)
            {
                Trace.TraceInformation($"Unable to call CheckAvailabilityAsync\r\n{e}");
            }

            // Any verifier value not listed here, such as one added by a newer Windows, becomes
            // NotSupported.
            return availability switch
            {
                Windows.Security.Credentials.UI.UserConsentVerifierAvailability.Available => WindowsHelloAvailability.Available,
                Windows.Security.Credentials.UI.UserConsentVerifierAvailability.DeviceBusy => WindowsHelloAvailability.Unavailable,
                Windows.Security.Credentials.UI.UserConsentVerifierAvailability.DeviceNotPresent => WindowsHelloAvailability.Unavailable,
                Windows.Security.Credentials.UI.UserConsentVerifierAvailability.DisabledByPolicy => WindowsHelloAvailability.Unavailable,
                Windows.Security.Credentials.UI.UserConsentVerifierAvailability.NotConfiguredForUser => WindowsHelloAvailability.Unavailable,
                _ => WindowsHelloAvailability.NotSupported,
            };
        }

        public WindowsHelloVerificationResult RequestVerification(string tip)
        {
            Trace.TraceInformation("RequestVerification");
            // A second request while one is pending is not queued: it clears _currentWindow, calls
            // ToForeground once directly and reports Failed at once.
            if (_isBusy)
            {
                _currentWindow = nint.Zero;
                ToForeground(null);
                return WindowsHelloVerificationResult.Failed;
            }

            _isBusy = true;
            // Canceled is the fallback if the call throws, so an exception yields Failed.
            var result = Windows.Security.Credentials.UI.UserConsentVerificationResult.Canceled;

            Close();
            StartForegroundTimer();

            try
            {
                // Blocks this thread until the user answers the prompt, and the timer keeps firing
                // every 500 ms meanwhile.
                result = RunSync(() => Windows.Security.Credentials.UI.UserConsentVerifier.RequestVerificationAsync(tip));
            }
            catch(Exception e)
            {
                Trace.TraceInformation($"Unable to call RequestVerification\r\n{e}");
            }

            // The exception is caught above, so the timer is always stopped and the busy flag
            // always cleared once the call returns.
            StopForegroundTimer();
            _isBusy = false;

            return result switch
            {
                Windows.Security.Credentials.UI.UserConsentVerificationResult.Verified => WindowsHelloVerificationResult.Verified,
                Windows.Security.Credentials.UI.UserConsentVerificationResult.DeviceNotPresent => WindowsHelloVerificationResult.Failed,
                Windows.Security.Credentials.UI.UserConsentVerificationResult.NotConfiguredForUser => WindowsHelloVerificationResult.Failed,
                Windows.Security.Credentials.UI.UserConsentVerificationResult.DisabledByPolicy => WindowsHelloVerificationResult.Failed,
                Windows.Security.Credentials.UI.UserConsentVerificationResult.DeviceBusy => WindowsHelloVerificationResult.Failed,
                Windows.Security.Credentials.UI.UserConsentVerificationResult.RetriesExhausted => WindowsHelloVerificationResult.Failed,
                Windows.Security.Credentials.UI.UserConsentVerificationResult.Canceled => WindowsHelloVerificationResult.Failed,
                _ => WindowsHelloVerificationResult.Unknown,
            };
        }

        private nint FindCredentialPrompt()
        {
            return User32Dll.FindWindow(CredentialPromptClassName, null);
        }

        private static TResult RunSync<TResult>(Func<Windows.Foundation.IAsyncOperation<TResult>> method)
        {
            // GetResult rethrows a failure from the async operation directly, which the callers'
            // catch blocks rely on.
            return method().GetAwaiter().GetResult();
        }

        private void StartForegroundTimer()
        {
            _foregroundTimer.Change(ToForegroundInterval, ToForegroundInterval);
        }

        private void StopForegroundTimer()
        {
            _foregroundTimer.Change(Timeout.Infinite, Timeout.Infinite);
        }

        private static void ForceForeground(IntPtr hwnd)
        {
            // The process id out value is discarded, and only the thread that owns the current
            // foreground window is needed.
            var foregroundThreadId = User32Dll.GetWindowThreadProcessId(User32Dll.GetForegroundWindow(), out _);
            var currentThreadId = Kernel32Dll.GetCurrentThreadId();

            // Sharing input state with the foreground thread lets this thread change the
            // foreground window. Without it, Windows may refuse SetForegroundWindow.
            User32Dll.OsSpecific.AttachThreadInput(foregroundThreadId, currentThreadId, true);
            User32Dll.SetForegroundWindow(hwnd);
            User32Dll.BringWindowToTop(hwnd);

            User32Dll.ShowWindow(
                hwnd,
                NativeMethods.Structs.ShowWindowCommands.Show);

            // Detaches again so the two threads' input queues do not stay linked.
            User32Dll.OsSpecific.AttachThreadInput(foregroundThreadId, currentThreadId, false);
        }
    }
}
