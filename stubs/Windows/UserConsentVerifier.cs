// Stand-in for the Windows Hello API, not the real one: the device's state is the variable
// WINDOWS_HELLO (Available when unset), and the consent prompt is the console.
using System;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Windows.Foundation;

namespace Windows.Foundation
{
    public interface IAsyncOperation<TResult>
    {
        TaskAwaiter<TResult> GetAwaiter();
    }

    internal class AsyncOperation<TResult>(Task<TResult> task) : IAsyncOperation<TResult>
    {
        public TaskAwaiter<TResult> GetAwaiter()
        {
            return task.GetAwaiter();
        }
    }
}

namespace Windows.Security.Credentials.UI
{
    public enum UserConsentVerifierAvailability
    {
        Available,
        DeviceBusy,
        DeviceNotPresent,
        DisabledByPolicy,
        NotConfiguredForUser,
    }

    public enum UserConsentVerificationResult
    {
        Verified,
        DeviceNotPresent,
        NotConfiguredForUser,
        DisabledByPolicy,
        DeviceBusy,
        RetriesExhausted,
        Canceled,
    }

    public static class UserConsentVerifier
    {
        public static IAsyncOperation<UserConsentVerifierAvailability> CheckAvailabilityAsync()
        {
            return new AsyncOperation<UserConsentVerifierAvailability>(Task.Run(State));
        }

        public static IAsyncOperation<UserConsentVerificationResult> RequestVerificationAsync(string message)
        {
            return new AsyncOperation<UserConsentVerificationResult>(Task.Run(() =>
            {
                var state = State();
                if (state != UserConsentVerifierAvailability.Available)
                {
                    return Enum.Parse<UserConsentVerificationResult>(state.ToString());
                }

                Console.WriteLine(message);
                // Only an answer of exactly "y" verifies, and any other line or end of input gives
                // Canceled, so this stub never returns RetriesExhausted, which the real verifier
                // can report after repeated failed attempts.
                return Console.ReadLine() == "y" ? UserConsentVerificationResult.Verified : UserConsentVerificationResult.Canceled;
            }));
        }

        private static UserConsentVerifierAvailability State()
        {
            var state = Environment.GetEnvironmentVariable("WINDOWS_HELLO") ?? "Available";
            return Enum.GetValues<UserConsentVerifierAvailability>().Single(a => a.ToString() == state);
        }
    }
}
