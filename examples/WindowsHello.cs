/*
 * Prints the provider's availability, then its verification result for a prompt taken from the
 * first argument or a default.
 */
#:project ../src/win/ui/norvevia.kpm.ui.windowshelloprovider
using NorveVia.Kpm.UI.Contracts.Contracts;
using NorveVia.Kpm.UI.WindowsHelloProvider;

IWindowsHelloProvider provider = new WindowsHelloProvider();
Console.WriteLine(provider.CheckAvailability());
Console.WriteLine(provider.RequestVerification(args.Length > 0 ? args[0] : "Confirm it is you"));
