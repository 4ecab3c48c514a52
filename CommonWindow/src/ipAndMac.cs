/*
 * Reports this machine's IPv4 and MAC address as strings. Both methods walk the same list of
 * running non-loopback adapters from getAdapters, take the first match in enumeration order, and
 * fall back to a fixed value when nothing matches or any exception occurs.
 */
using System;
using System.Net.NetworkInformation;
using System.Net.Sockets;

namespace CommonWindow
{
    class ipAndMac
    {
        /// <summary>
        /// 本机 IPv4 地址，只有回环网卡时为 127.0.0.1
        /// </summary>
        public static string LocalIPAddress()
        {
            try
            {
                foreach (NetworkInterface adapter in getAdapters())
                {
                    // IPv6 entries are skipped; the first IPv4 address of the first adapter that
                    // has one wins.
                    foreach (UnicastIPAddressInformation address in adapter.GetIPProperties().UnicastAddresses)
                    {
                        if (address.Address.AddressFamily == AddressFamily.InterNetwork)
                        {
                            return address.Address.ToString();
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
            // Also returned when no adapter has an IPv4 address or enumeration throws, not only on
            // a loopback-only machine.
            return "127.0.0.1";
        }

        /// <summary>
        /// 本机网卡 MAC 地址，如 00-1A-2B-3C-4D-5E；取不到时为空串
        /// </summary>
        public static string getLocalMac()
        {
            try
            {
                foreach (NetworkInterface adapter in getAdapters())
                {
                    byte[] mac = adapter.GetPhysicalAddress().GetAddressBytes();
                    // Adapters with an empty hardware address are skipped, so the next adapter is
                    // tried.
                    if (mac.Length > 0)
                    {
                        return BitConverter.ToString(mac);
                    }
                }
            }
            catch (Exception)
            {
            }
            return "";
        }

        //已启用的非回环网卡
        private static NetworkInterface[] getAdapters()
        {
            return Array.FindAll(NetworkInterface.GetAllNetworkInterfaces(), adapter => adapter.OperationalStatus == OperationalStatus.Up && adapter.NetworkInterfaceType != NetworkInterfaceType.Loopback);
        }
    }
}
