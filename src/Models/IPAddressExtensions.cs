/*
 * Validates and normalises dotted IPv4 address text and does subnet arithmetic on IPAddress
 * values. CheckIp chains the steps. CheckIpString rejects text that is not four decimal groups of
 * 0 to 255, IpZeroSuppress strips leading zeros before IPAddress.TryParse sees the text, and the
 * broadcast and network helpers then reject a subnet's two reserved addresses. IsInSameSubnet
 * compares two addresses by their network addresses under one mask.
 */
using System;
using System.Net;
using System.Linq;
using System.Text.RegularExpressions;

namespace DalteRix.Models
{
    public static class IPAddressExtensions
    {
        /// <summary>
        /// IPアドレスのゼロサプレート処理を行う
        /// </summary>
        /// <param name="aOrigin">オリジナルのIPアドレス</param>
        /// <returns>ゼロサプレート処理済みのIPアドレス</returns>
        public static string IpZeroSuppress(this string aOrigin)
        {
            string strZeroSupress = string.Empty;
            string[] strIP = aOrigin.Split('.');
            short[] shortIP = new short[4];

            // Any part count other than four, including text with no dots, is returned unchanged.
            if (4 != strIP.Count())
            {
                return aOrigin;
            }

            short.TryParse(strIP[0], out shortIP[0]);
            short.TryParse(strIP[1], out shortIP[1]);
            short.TryParse(strIP[2], out shortIP[2]);
            short.TryParse(strIP[3], out shortIP[3]);

            strZeroSupress = string.Format("{0}.{1}.{2}.{3}", shortIP[0],
                                                              shortIP[1],
                                                              shortIP[2],
                                                              shortIP[3]);

            Log.GetInstance().Out(string.Format("ZeroSuppress[{0}]->[{1}]", aOrigin, strZeroSupress), 
                                                                            Log.Level.Debug);
            return strZeroSupress;
        }

        /// <summary>
        /// IPアドレスのチェック
        /// </summary>
        /// <param name="a_ip">入力IPアドレス</param>
        /// <param name="a_sub">ネットマスク</param>
        /// <returns>チェック結果（true:入力チェック結果OK）</returns>
        public static bool CheckIp(this string a_ip, string a_sub)
        {
            // Both strings must pass the format check first, so the zero suppression below only
            // sees four groups in the range 0 to 255.
            if (!CheckIpString(a_ip))
            {
                return false;
            }

            if (!CheckIpString(a_sub))
            {
                return false;
            }

            System.Net.IPAddress ip;
            if (!System.Net.IPAddress.TryParse(IpZeroSuppress(a_ip), out ip))
            {
                return false;
            }

            System.Net.IPAddress subnet;
            if (!System.Net.IPAddress.TryParse(IpZeroSuppress(a_sub), out subnet))
            {
                return false;
            }
            
            // ブロードキャストアドレスチェック
            if (ip.GetBroadcastAddress(subnet).Equals(ip))
            {
                return false;
            }

            // ネットワークアドレスチェック
            if (ip.GetNetworkAddress(subnet).Equals(ip))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// 文字列チェック
        /// </summary>
        /// <param name="a_str">文字列データ</param>
        /// <returns>true:IPアドレス 0.0.0.0 から 255.255.255.255 まで、前の 0 は無視され，拒否されません。</returns>
        public static bool CheckIpString(string a_str)
        {
            if (string.IsNullOrEmpty(a_str))
            {
                return false;
            }

            if ((a_str.Length < 7) || (15 < a_str.Length))
            {
                return false;
            }

            // The anchored pattern allows exactly four digit groups separated by dots, with
            // nothing before or after. Groups 1 to 4 are then range-checked one by one.
            Regex regex = new Regex(@"^(\d+)\.(\d+)\.(\d+)\.(\d+)$");
            Match match = regex.Match(a_str);
            if (match.Success)
            {
                for (int i = 1; i < 5; i++)
                {
                    if (!isInByteRange(match.Groups[i].Value))
                    {
                        return false;
                    }
                }
            }
            else
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// 入力チェック
        /// </summary>
        /// <param name="block"></param>
        /// <returns></returns>
        static bool isInByteRange(string block)
        {
            // byte.TryParse succeeds only for values from 0 to 255, so "256" fails and "007"
            // passes as 7.
            byte num;
            if (!byte.TryParse(block, out num))
            {
                return false;
            }
            return true;
        }

        public static IPAddress GetBroadcastAddress(this IPAddress address, IPAddress subnetMask)
        {
            byte[] ipAdressBytes = address.GetAddressBytes();
            byte[] subnetMaskBytes = subnetMask.GetAddressBytes();

            // Both byte arrays must be the same length, so an IPv4 address paired with an IPv6
            // mask throws ArgumentException.
            if (ipAdressBytes.Length != subnetMaskBytes.Length)
            {
                throw new ArgumentException("Lengths of IP address and subnet mask do not match.");
            }

            byte[] broadcastAddress = new byte[ipAdressBytes.Length];
            for (int i = 0; i < broadcastAddress.Length; i++)
            {
                broadcastAddress[i] = (byte)(ipAdressBytes[i] | (subnetMaskBytes[i] ^ 255));
            }
            return new IPAddress(broadcastAddress);
        }

        public static IPAddress GetNetworkAddress(this IPAddress address, IPAddress subnetMask)
        {
            byte[] ipAdressBytes = address.GetAddressBytes();
            byte[] subnetMaskBytes = subnetMask.GetAddressBytes();

            if (ipAdressBytes.Length != subnetMaskBytes.Length)
            {
                throw new ArgumentException("Lengths of IP address and subnet mask do not match.");
            }

            byte[] networkAddress = new byte[ipAdressBytes.Length];
            for (int i = 0; i < networkAddress.Length; i++)
            {
                networkAddress[i] = (byte)(ipAdressBytes[i] & (subnetMaskBytes[i]));
            }
            return new IPAddress(networkAddress);
        }

        public static bool IsInSameSubnet(this IPAddress address2, IPAddress address, IPAddress subnetMask)
        {
            IPAddress network1 = address.GetNetworkAddress(subnetMask);
            IPAddress network2 = address2.GetNetworkAddress(subnetMask);

            return network1.Equals(network2);
        }
    }
}
