/*
 * Static IPv4 helpers that validate dotted addresses, split an address range into CIDR blocks,
 * expand a CIDR to its first and last address, test membership, and list the host's addresses.
 * IpToLong and LongToIp convert between dotted text and a 32-bit value held in a long, and the
 * range arithmetic and inclusive comparisons run on that value. IsIpInCidr chains
 * GetIpRangeFromCidr into IsAddressStringBetweenIpStrings. Most public methods log exceptions
 * through modLogger.Logger and rethrow them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Text.RegularExpressions;
using Microsoft.VisualBasic.CompilerServices;

namespace xCore.IpUtility
{
    [global::Microsoft.VisualBasic.CompilerServices.StandardModule]
    public sealed class solvodexIp
    {
            /// <summary>
            /// Built on first use by IsIpAddress and reused by later calls.
            /// </summary>
            private static Regex rr;

        public static bool IsIpAddress(string ip)
        {
            if (solvodexExtensions.IsNullOrWhiteSpace(ip))
                return false;
            if (rr == null)
                rr = new Regex(@"^\d{1,3}\.\d{1,3}\.\d{1,3}\.\d{1,3}$", RegexOptions.Compiled);
            if (!rr.Match(ip).Success)
                return false;
            string logicalIpText = ip;
            IPAddress logicalEmpty = null;
            return IPAddress.TryParse(logicalIpText, out logicalEmpty);
        }

        /// <summary>
        /// Returns ascending blocks covering start..end inclusive; a start above the end gives an
        /// empty list.
        /// </summary>
        public static List<string> GetCidrFromIpRange(string ipStart, string ipEnd)
        {
            try
            {
                if (!IsIpAddress(ipStart) || !IsIpAddress(ipEnd))
                    throw new Exception("Invalid IP");

                long ipLngStart = IpToLong(ipStart);
                long ipLngEnd = IpToLong(ipEnd);
                var cidr = new List<string>();
                while (ipLngEnd >= ipLngStart)
                {
                    // Lowers the prefix while the start stays aligned to the block one bit larger
                    // (the mask tested is for prefix m-1), so at the break m is the shortest
                    // prefix whose block begins at start. A start of 0 runs all the way down to 0.
                    int maxPossibleIpStart = 32;
                    for (; maxPossibleIpStart > 0; maxPossibleIpStart -= 1)
                    {
                        long possibleIpStart = (long)Math.Round(Math.Pow(2, 32) - Math.Pow(2, 32 - (maxPossibleIpStart - 1)));
                        if ((ipLngStart & possibleIpStart) != ipLngStart)
                            break;
                    }

                    // 32 minus floor(log2(addresses left)) is the shortest prefix the remaining
                    // count allows; taking the longer of the two prefixes keeps the block aligned
                    // and inside the range.
                    double remainingCountLog2 = Math.Log(ipLngEnd - ipLngStart + 1) / Math.Log(2);
                    int maxPossibleIpStartFromCount = (int)Math.Round(32 - Math.Floor(remainingCountLog2));
                    if (maxPossibleIpStart < maxPossibleIpStartFromCount)
                        maxPossibleIpStart = maxPossibleIpStartFromCount;
                    string ip = LongToIp(ipLngStart);
                    cidr.Add(ip + "/" + Convert.ToString(maxPossibleIpStart));
                    ipLngStart += (long)Math.Round(Math.Pow(2, 32 - maxPossibleIpStart));
                }

                return cidr;
            }
            catch (Exception ex)
            {
                modLogger.Logger.LogException_LogOnly(ex, "GetCidrFromIpRange");
                throw;
            }
        }

        public static List<string> GetIpRangeFromCidr(string cidr)
        {
            try
            {
                var returns = new List<string>();
                var cidrArray = new List<string>(cidr.Trim().Split("/".ToCharArray(), 2, StringSplitOptions.RemoveEmptyEntries));
                try
                {
                    returns.Add(cidrArray[0]);
                }
                catch (Exception ex)
                {
                    modLogger.Logger.LogException_LogOnly(ex, "GetIpRangeFromCidr");
                    throw;
                }

                try
                {
                    // The prefix is clamped to 0..32; a non-numeric prefix makes
                    // Conversions.ToLong throw.
                    long subnet = Math.Min(32L, Math.Max(0L, Conversions.ToLong(cidrArray[1])));
                    long ipLng = checked(IpToLong(returns[0]) + IpToLong((Math.Pow(2, 32 - subnet) - 1).ToString()));

                    string ipHigh = LongToIp(ipLng);
                    returns.Add(ipHigh);
                }
                catch (Exception ex)
                {
                    modLogger.Logger.LogException_LogOnly(ex, "GetIpRangeFromCidr");
                    throw;
                }

                return returns;
            }
            catch (Exception ex)
            {
                modLogger.Logger.LogException_LogOnly(ex, "GetIpRangeFromCidr");
                throw;
            }
        }

        /// <summary>
        /// Only ip goes through IsIpAddress; bad ipStart or ipEnd text throws from IPAddress.Parse.
        /// Both bounds are inclusive.
        /// </summary>
        public static bool IsAddressStringBetweenIpStrings(string ip, string ipStart, string ipEnd)
        {
            try
            {
                bool returns = false;
                if (!IsIpAddress(ip))
                    throw new Exception("Invalid IP");

                IPAddress address1 = IPAddress.Parse(ipStart);
                IPAddress address2 = IPAddress.Parse(ipEnd);
                IPAddress addressToCheck = IPAddress.Parse(ip);
                byte[] BA1 = address1.GetAddressBytes();
                byte[] BA2 = address2.GetAddressBytes();
                byte[] BA3 = addressToCheck.GetAddressBytes();

                // Reversing the network-order bytes lets BitConverter.ToUInt32 read the numeric
                // value on a little-endian machine, so the comparisons follow address order.
                Array.Reverse(BA1);
                Array.Reverse(BA2);
                Array.Reverse(BA3);

                long startValue = BitConverter.ToUInt32(BA1, 0);
                long endValue = BitConverter.ToUInt32(BA2, 0);
                long valueToCheck = BitConverter.ToUInt32(BA3, 0);

                if (valueToCheck >= startValue && valueToCheck <= endValue)
                    returns = true;
                return returns;
            }
            catch (Exception ex)
            {
                modLogger.Logger.LogException_LogOnly(ex, "IsAddressStringBetweenIpStrings");
                throw;
            }
        }

        public static bool IsIpInCidr(string ip, string cidr)
        {
            try
            {
                if (!IsIpAddress(ip)) throw new Exception("Invalid IP");
                List<string> r = GetIpRangeFromCidr(cidr);
                return IsAddressStringBetweenIpStrings(ip, r[0], r[1]);
            }
            catch (Exception ex)
            {
                modLogger.Logger.LogException_LogOnly(ex, "IsIpInCidr");
                throw;
            }
        }

        /// <summary>
        /// Includes every DNS address of the local host, IPv6 as well. On failure it logs and
        /// returns the list built so far, which may be empty.
        /// </summary>
        public static List<string> GetIpList()
        {
            var ipAddrList = new List<string>();
            try
            {
                System.Net.IPAddress[] ipAddressList = System.Net.Dns.GetHostEntry(System.Net.Dns.GetHostName()).AddressList;
                if (ipAddressList.Count() > 0)
                {
                    foreach (System.Net.IPAddress ipAddress in ipAddressList)
                        ipAddrList.Add(ipAddress.ToString());
                }

                return ipAddrList;
            }
            catch (Exception ex)
            {
                modLogger.Logger.LogException_LogOnly(ex, "GetIpList");
                return ipAddrList;
            }
        }

        private static long IpToLong(string ip)
        {
            IPAddress address = System.Net.IPAddress.Parse(ip);
            return (long)address.GetAddressBytes()[0] << 24 | (long)address.GetAddressBytes()[1] << 16 | (long)address.GetAddressBytes()[2] << 8 | (long)address.GetAddressBytes()[3];
        }
        private static string LongToIp(long ip)
        {
            var ipAddr = new IPAddress(ip);
            byte[] ipBytes = ipAddr.GetAddressBytes();
            Array.Reverse(ipBytes);
            return (new IPAddress(BitConverter.ToUInt32(ipBytes, 0))).ToString();
        }
        }

}
