// Stand-in for the device side of the Java plug-in com.jalrano.androidnetworkcheck.Bridge, which
// AndroidBridge calls through AndroidJavaObject: it answers from this machine's network state.
using System.Net.NetworkInformation;

namespace com.jalrano.androidnetworkcheck
{
    public class Bridge
    {
        public bool isNetworkAvailable() => NetworkInterface.GetIsNetworkAvailable();
    }
}
