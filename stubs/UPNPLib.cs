// Stand-in for Windows' UPnP COM library (upnp.dll, "UPnP 1.0 Type Library"): only the types and
// members that BackGroundThread names. Nothing implements them here; without COM, the device finder
// cannot be created and BackGroundThread.FindBy ends in its own catch.
using System.Collections;

namespace UPNPLib
{
    public interface UPnPDeviceFinder
    {
        UPnPDevices FindByType(string bstrTypeURI, int dwFlags);
    }

    /// <summary>The devices a search found; enumerating it yields UPnPDevice.</summary>
    public interface UPnPDevices : IEnumerable
    {
    }

    public interface UPnPDevice
    {
        string FriendlyName { get; }
        string PresentationURL { get; }
        string ModelNumber { get; }
    }
}
