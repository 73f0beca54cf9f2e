/*
 * Contract for a Windows Hello provider: a synchronous availability check and a verification
 * request with a tip, each reporting a small enum.
 */
namespace NorveVia.Kpm.UI.Contracts.Contracts
{
    public interface IWindowsHelloProvider
    {
        WindowsHelloAvailability CheckAvailability();

        WindowsHelloVerificationResult RequestVerification(string tip);
    }

    public enum WindowsHelloAvailability
    {
        Available,
        Unavailable,
        NotSupported,
    }

    public enum WindowsHelloVerificationResult
    {
        Verified,
        Failed,
        Unknown,
    }
}
