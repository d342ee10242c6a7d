// Stand-in for the sprinkler controller's USB library, which cannot be had here. A device is not
// rebuilt: it answers that no controller is attached, and holds only the members the program names.
namespace UsbComm
{
    /// <summary>
    /// Presence of the USB controller.
    /// </summary>
    public static class Win32Usb
    {
        /// <summary>
        /// Always false: no controller is attached to this machine.
        /// </summary>
        public static bool IsDevicePresent { get { return false; } }
    }
}

namespace UsbComm.Tools
{
    /// <summary>
    /// The library's logging helper; the program only constructs it.
    /// </summary>
    public class UsbLoggingTools
    {
    }
}
