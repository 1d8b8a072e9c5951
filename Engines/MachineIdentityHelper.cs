/*
 * Collects hardware identifiers through WMI queries: processor IDs, hard-disk serial numbers and
 * the MAC addresses of IP-enabled network adapters. Each method runs one query, trims each value,
 * drops empty and duplicate values, and returns the rest as an array in the order found. It
 * returns null, never an empty array, when nothing was found or the query failed. An error reading
 * one object skips only that object, while a failed query is logged through DebugLogger. The
 * methods share no state, so they can be called in any order.
 */
using System;
using System.Collections;
using System.Management;

using LorroMex.PelveLix.Client.Common;

namespace LorroMex.PelveLix.Client.Engines
{
    /// <summary>
    /// Provides machine identity related methods. 
    /// </summary>
    internal sealed class MachineIdentityHelper
    {
        /// <summary>
        /// The private constructor keeps the class from being instantiated, since all its members
        /// are static.
        /// </summary>
        private MachineIdentityHelper()
        { 
        }

        /// <summary>
        /// Returns one entry per distinct ProcessorId. For example, two processors reporting the
        /// same ID give a one-element array.
        /// </summary>
        public static string[] GetCpuSerials()
        { 
            try
            { 
                using (ManagementObjectSearcher mos = new ManagementObjectSearcher(
                    "SELECT ProcessorId FROM Win32_Processor"))
                {
                    using (ManagementObjectCollection moc = mos.Get())
                    {
                        // ArrayList.Contains compares strings with Equals, which is ordinal and
                        // case-sensitive, so IDs differing only in case are both kept.
                        IList serials = new ArrayList(4);
                        foreach (ManagementObject mo in moc)
                        {
                            try
                            {
                                // An exception here, from reading the property or from the cast,
                                // skips only this processor.
                                string processorId = (string)mo["ProcessorId"];
                                if (processorId != null)
                                {
                                    processorId = processorId.Trim();
                                    if (processorId.Length > 0 && !serials.Contains(processorId))
                                    { 
                                        serials.Add(processorId);
                                    }
                                }
                            }
                            catch 
                            { 
                            }
                        }

                        // An empty result is returned as null, so callers have to test for null
                        // rather than for length zero.
                        if (serials.Count > 0)
                        { 
                            string[] data = new string[serials.Count];
                            serials.CopyTo(data, 0);
                            return data;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                DebugLogger.WriteException(ex);
            }

            return null;
        }

        /// <summary>
        /// Only media of type 29 are queried, so CD, DVD, removable and RAM media are left out of
        /// the result.
        /// </summary>
        public static string[] GetDiskSerials()
        {
            if (!OSHelper.IsWinXpOrHigher)
            {
                // Win32_PhysicalMedia only exists on Windows XP and above, for Windows 2000
                // class Win32_DiskDrive is used as alternative, but in win2k the serial number
                // is not accessible in Win32_DiskDrive, no other api to access serial number
                // is available.

                return null;
            }

            try
            {
                using (ManagementObjectSearcher mos = new ManagementObjectSearcher(
                    "SELECT SerialNumber FROM Win32_PhysicalMedia WHERE MediaType = 29"
                    // MediaType: 12-CD-Rom, 16-DVD-Rom, 18-Removable, 21-RAM, 29-Hard Disk
                    ))
                {
                    using (ManagementObjectCollection moc = mos.Get())
                    {
                        IList serials = new ArrayList(8);
                        foreach (ManagementObject mo in moc)
                        {
                            try
                            {
                                // The property is checked for null before the cast. A missing
                                // serial, or one that is blank after trimming, adds nothing.
                                if (mo["SerialNumber"] != null)
                                { 
                                    string serialNumber = (string)mo["SerialNumber"];
                                    if (serialNumber != null)
                                    {
                                        serialNumber = serialNumber.Trim();
                                        if (serialNumber.Length > 0 && !serials.Contains(serialNumber))
                                        { 
                                            serials.Add(serialNumber);
                                        }    
                                    } 
                                }
                            }
                            catch 
                            { 
                            }
                        }

                        if (serials.Count > 0)
                        { 
                            string[] data = new string[serials.Count];
                            serials.CopyTo(data, 0);
                            return data;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                DebugLogger.WriteException(ex);
            }

            return null;
        }

        /// <summary>
        /// Only adapters with IP enabled are queried, so adapters without an IP binding add no
        /// address.
        /// </summary>
        public static string[] GetMacAddresses()
        {
            try
            { 
                using (ManagementObjectSearcher mos = new ManagementObjectSearcher(
                    "SELECT MacAddress FROM Win32_NetworkAdapterConfiguration WHERE IPEnabled = TRUE"))
                {
                    using (ManagementObjectCollection moc = mos.Get())
                    {
                        IList macAddreses = new ArrayList(4);
                        foreach (ManagementObject mo in moc)
                        {
                            try
                            {
                                string macAddress = (string)mo["MacAddress"];
                                if (macAddress != null)
                                {
                                    macAddress = macAddress.Trim();
                                    if (macAddress.Length > 0)
                                    {
                                        // Colons are replaced with dashes before the duplicate
                                        // check, so 00:1A:2B:3C:4D:5E is stored as
                                        // 00-1A-2B-3C-4D-5E. The same address reported by two
                                        // configurations is kept once.
                                        macAddress = macAddress.Replace(":", "-");
                                        if (!macAddreses.Contains(macAddress))
                                        {
                                            macAddreses.Add(macAddress);
                                        }    
                                    }    
                                }
                            }
                            catch 
                            { 
                            }
                        }

                        // Addresses are kept in the order WMI returned their adapters, or null is
                        // returned when none qualified.
                        if (macAddreses.Count > 0)
                        { 
                            string[] data = new string[macAddreses.Count];
                            macAddreses.CopyTo(data, 0);
                            return data;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                DebugLogger.WriteException(ex);
            }

            return null;
        }
    }
}
