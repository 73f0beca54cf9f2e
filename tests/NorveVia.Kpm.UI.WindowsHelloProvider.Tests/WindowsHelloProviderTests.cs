/*
 * Tests the provider against the stubbed verifier, setting the device state through WINDOWS_HELLO
 * and the user's answer through Console.SetIn; both are process-wide, so each test sets its own.
 */
using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using NorveVia.Kpm.UI.Contracts.Contracts;
using Xunit;

namespace NorveVia.Kpm.UI.WindowsHelloProvider.Tests
{
    public class WindowsHelloProviderTests
    {
        private readonly IWindowsHelloProvider _provider = new WindowsHelloProvider();

        /// <summary>
        /// "Nonsense" names no availability, so the stub's lookup throws, and the test expects the
        /// provider to report that as Unavailable.
        /// </summary>
        [Theory]
        [InlineData(null, WindowsHelloAvailability.Available)]
        [InlineData("DeviceBusy", WindowsHelloAvailability.Unavailable)]
        [InlineData("Nonsense", WindowsHelloAvailability.Unavailable)]
        public void CheckAvailabilityFollowsTheDevice(string state, WindowsHelloAvailability expected)
        {
            Environment.SetEnvironmentVariable("WINDOWS_HELLO", state);
            Assert.Equal(expected, _provider.CheckAvailability());
        }

        /// <summary>
        /// An empty reader yields null from ReadLine, which the stub treats as a cancel; with
        /// DeviceNotPresent the stub returns before reading, so the answer is ignored.
        /// </summary>
        [Theory]
        [InlineData(null, "y", WindowsHelloVerificationResult.Verified)]
        [InlineData(null, "", WindowsHelloVerificationResult.Failed)]
        [InlineData("DeviceNotPresent", "y", WindowsHelloVerificationResult.Failed)]
        public void RequestVerificationAsksTheUser(string state, string answer, WindowsHelloVerificationResult expected)
        {
            Environment.SetEnvironmentVariable("WINDOWS_HELLO", state);
            Console.SetIn(new StringReader(answer));
            Assert.Equal(expected, _provider.RequestVerification("Unlock"));
        }

        [Fact]
        public async Task SecondRequestFailsWhileTheFirstWaits()
        {
            Environment.SetEnvironmentVariable("WINDOWS_HELLO", null);
            var user = new WaitingUser();
            Console.SetIn(user);
            var first = Task.Run(() => _provider.RequestVerification("first"));
            // Waiting for Asked ensures the first request is already pending in ReadLine before
            // the second one is made.
            user.Asked.Wait(10000);

            Assert.Equal(WindowsHelloVerificationResult.Failed, _provider.RequestVerification("second"));
            user.Answer.Set();
            Assert.Equal(WindowsHelloVerificationResult.Verified, await first);
        }

        /// <summary>
        /// ReadLine signals Asked, waits up to ten seconds for Answer, then returns "y" whether or
        /// not that wait timed out.
        /// </summary>
        private class WaitingUser : TextReader
        {
            public readonly ManualResetEventSlim Asked = new();
            public readonly ManualResetEventSlim Answer = new();

            public override string ReadLine()
            {
                Asked.Set();
                Answer.Wait(10000);
                return "y";
            }
        }
    }
}
