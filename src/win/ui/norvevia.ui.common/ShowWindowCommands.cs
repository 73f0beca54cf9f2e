/*
 * Win32 ShowWindow commands; Show is SW_SHOW, which activates and shows the window.
 */
namespace NorveVia.NativeMethods.Structs
{
    public enum ShowWindowCommands
    {
        Show = 5,
    }
}
