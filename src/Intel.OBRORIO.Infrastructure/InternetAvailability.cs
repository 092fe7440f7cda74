using System.Net.NetworkInformation;

namespace Intel.OBRORIO.Infrastructure
{
    public static class InternetAvailability
    {
        /// <summary>
        /// True when the machine has a network connection.
        /// </summary>
        public static bool IsInternetAvailable()
        {
            return NetworkInterface.GetIsNetworkAvailable();
        }
    }
}
