using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text;
using System.Runtime.InteropServices;
using Microsoft.Win32;
using Microsoft.Win32.SafeHandles;

namespace EmuLaunch
{
    /// <summary>
    /// Wrapper around PInvoke methods.
    /// </summary>
    public class HostInfo
    {

        public const string pcap_prefix = "\\Device\\NPF_";
        /// <summary>
        /// The available network (Ethernet) interfaces. 
        /// </summary>
        public List<EtherInfo> EtherList;

        /// <summary>
        /// The network interfaces indexed by friendly name.
        /// </summary>
        public Dictionary<string, EtherInfo> EtherInterfaceDictionary;
        public Dictionary<string, EtherInfo> EtherDeviceDictionary;

        /// <summary>
        /// Constructor. Detects available network interfaces.
        /// </summary>
        public HostInfo()
        {
            // Detect network interfaces.
            EtherList = GetEtherInterfaces();


            // Index interfaces  by friendly name.
            EtherInterfaceDictionary = new Dictionary<string, EtherInfo>();
            EtherDeviceDictionary = new Dictionary<string, EtherInfo>();

            foreach (EtherInfo ether in EtherList)
            {
                if (ether.Name != null)
                    EtherInterfaceDictionary.Add(ether.Name, ether);
                EtherDeviceDictionary.Add(ether.PcapDevice, ether);
            }
        }

        public static string GetDeviceName(string pcap_device)
        {
            string guid = pcap_device.Substring(pcap_prefix.Count());
            RegistryKey cxSubKey = Registry.LocalMachine.OpenSubKey("SYSTEM\\CurrentControlSet\\Control\\Network\\{4D36E972-E325-11CE-BFC1-08002BE10318}\\" + guid + "\\Connection");
            string name = (string)cxSubKey.GetValue("Name");
            cxSubKey.Close();
            return name;
        }

        /// <summary>
        /// Returns a list of available network interfaces approving to WinPcap default method.
        /// </summary>
        /// <returns>An empty list if no interfaces are found.</returns>
        public static List<EtherInfo> GetEtherInterfaces()
        {
            List<EtherInfo> list = new List<EtherInfo>();
            try
            {
                IntPtr interfaces = IntPtr.Zero;
                StringBuilder error = new StringBuilder(256);

                if (WinPcap.pcap_findalldevs(ref interfaces, error) == -1)
                {
                    return list;
                }

                IntPtr current_p = interfaces;

                while (current_p != IntPtr.Zero)
                {
                    pcap_if c = (pcap_if)Marshal.PtrToStructure(current_p, typeof(pcap_if));
                    try
                    {
                        EtherInfo interface_info = new EtherInfo();

                        interface_info.PcapDevice = c.name;
                        interface_info.PcapDescription = c.description;
                        interface_info.Name = GetDeviceName(c.name);
                        interface_info.CurrentMac = GetCurrentMacAddr(interface_info.PcapDevice);
                        interface_info.PermanentMac = GetPermanentMacAddr(interface_info.PcapDevice);
                        interface_info.RefCount = 0;
                        list.Add(interface_info);
                    }
                    catch (Exception ex)
                    {
                        System.Diagnostics.Trace.WriteLine(
                            string.Format("Failed to add interface {0}, {1}", c.name, ex));
                    }
                    current_p = c.next;
                }

                WinPcap.pcap_freealldevs(interfaces);
            }
            catch (Exception ex)
            {
                System.Diagnostics.Trace.WriteLine(
                    string.Format("Error in GetInterfaces: {0}", ex));
            }

            return list;
        }

        /// <summary>
        /// Returns a list of available network interfaces approving to WinPcap extensions.
        /// </summary>
        /// <returns>An empty list if no interfaces are found.</returns>
        public static List<EtherInfo> GetEtherInterfacesEx()
        {
            List<EtherInfo> list = new List<EtherInfo>();
            try
            {
                IntPtr interfaces = IntPtr.Zero;
                StringBuilder error = new StringBuilder(256);

                if ((WinPcap.pcap_findalldevs_ex("rpcap://", IntPtr.Zero, ref interfaces, error)) == -1)
                {
                    return list;
                }

                IntPtr current_p = interfaces;

                while (current_p != IntPtr.Zero)
                {
                    pcap_if c = (pcap_if)Marshal.PtrToStructure(current_p, typeof(pcap_if));
                    try
                    {
                        EtherInfo interface_info = new EtherInfo();

                        // The name carries the "rpcap://" scheme before the device.
                        string device = c.name.Substring(c.name.IndexOf(pcap_prefix));
                        interface_info.PcapDevice = c.name;
                        interface_info.PcapDescription = c.description;
                        interface_info.Name = GetDeviceName(device);
                        interface_info.CurrentMac = GetCurrentMacAddr(device);
                        interface_info.PermanentMac = GetPermanentMacAddr(device);
                        interface_info.RefCount = 0;
                        list.Add(interface_info);
                    }
                    catch (Exception ex)
                    {
                        System.Diagnostics.Trace.WriteLine(
                            string.Format("Failed to add interface {0}, {1}", c.name, ex));
                    }
                    current_p = c.next;
                }

                WinPcap.pcap_freealldevs(interfaces);
            }
            catch (Exception ex)
            {
                System.Diagnostics.Trace.WriteLine(
                    string.Format("Error in GetInterfaces: {0}", ex));
            }

            return list;
        }


        #region Get MAC Addresses.

        [DllImport("Kernel32.dll", CharSet = CharSet.Auto, SetLastError = true)]
        static extern SafeFileHandle CreateFile
        (
            String lpFileName,
            FileAccess dwDesiredAccess,
            ShareMode dwShareMode,
            IntPtr SecurityAttributes,
            CreationDisposition dwCreationDisposition,
            FileAttributes dwFlagsAndAttributes,
            IntPtr hTemplateFile
        );

        [DllImport("Kernel32.dll", CharSet = CharSet.Auto, SetLastError = true)]
        static extern bool DeviceIoControl(
            SafeFileHandle hDevice,
            uint dwIoControlCode,
            IntPtr lpInBuffer,
            [MarshalAs(UnmanagedType.U4)]
            uint nInBufferSize,
            IntPtr lpOutBuffer,
            [MarshalAs(UnmanagedType.U4)]
            uint nOutputBufferSize,
            [MarshalAs(UnmanagedType.U4)]
            out uint pBytesReturned,
            IntPtr pOverlapped
        );

        /// <summary>
        /// Flags for the dwDesiredAccess.
        /// </summary>
        [FlagsAttribute]
        enum FileAccess : uint
        {
            /// <summary>
            /// Enables reading from the device (GenericRead = 0x80000000).
            /// </summary>
            GenericRead = 0x80000000
        }

        /// <summary>
        /// Device types with common precedence.
        /// </summary>
        [FlagsAttribute]
        enum DeviceTypes : uint
        {
            /// <summary>
            /// Physical netcard id
            /// </summary>
            PhysicalNetcard = 23      //0x00000017
        }

        /// <summary>
        /// IO control codes included most frequently.
        /// </summary>
        [FlagsAttribute]
        enum IOControlCode : uint
        {
            IOCTL_NDIS_QUERY_GLOBAL_STATS = 0x00170002
        }

        /// <summary>
        /// NDIS oids.
        /// </summary>
        enum NdisOids : uint
        {
            OID_802_3_PERMANENT_ADDRESS = 0x01010101,
            OID_802_3_CURRENT_ADDRESS = 0x01010102
        }

        /// <summary>
        /// Methods, the last two bits of the control code.
        /// </summary>
        [FlagsAttribute]
        enum Methods : uint
        {
            /// <summary>
            /// Lets the operating system determine how to pass user-mode data to drivers (METHOD_OUT_DIRECT = 2).
            /// </summary>
            OutDirect = 2  //METHOD_OUT_DIRECT = 2
        }

        /// <summary>
        /// Share mode for the dwShareMode parameter.
        /// </summary>
        [FlagsAttribute]
        enum ShareMode : uint
        {
            /// <summary>
            /// Enables subsequent open operations on a file or device to request read access.
            /// </summary>
            Read = 0x00000001,
            /// <summary>
            /// Enables subsequent open operations on a file or device to request write access.
            /// </summary>
            Write = 0x00000002
        }

        /// <summary>
        /// An action to take on a file or device that exists or does not exist.
        /// </summary>
        enum CreationDisposition : uint
        {
            /// <summary>
            /// Opens the file or device, only if it exists
            /// </summary>
            OpenExisting = 3

        }

        /// <summary>
        /// FileAttributes - only 0 is required.
        /// </summary>
        [FlagsAttribute]
        enum FileAttributes : uint
        {
            None = 0x00000000
        }

        private static ulong GetMacAddress(string dev, NdisOids oid)
        {
            try
            {
                if (dev.Substring(0, pcap_prefix.Length) != pcap_prefix)
                {
                    return (0);
                }
                string adapter_guid = dev.Substring(pcap_prefix.Length);
                string full_guid = string.Format(@"\\.\{0}", adapter_guid);
                SafeFileHandle adapter = CreateFile
                (
                    full_guid,
                    FileAccess.GenericRead,
                    ShareMode.Read | ShareMode.Write,
                    IntPtr.Zero,
                    CreationDisposition.OpenExisting,
                    FileAttributes.None,
                    IntPtr.Zero
                );
                if (adapter.IsInvalid)
                {
                    return (0);
                }
                byte[] mac = new byte[6];
                IntPtr mac_ptr = Marshal.AllocHGlobal(mac.Length);
                IntPtr code_ptr = Marshal.AllocHGlobal(4);
                Marshal.WriteInt32(code_ptr, (int)oid);
                uint returned;
                bool ok = DeviceIoControl(adapter, (uint)IOControlCode.IOCTL_NDIS_QUERY_GLOBAL_STATS,
                    code_ptr, (uint)Marshal.SizeOf(typeof(uint)),
                    mac_ptr, (uint)mac.Length,
                    out returned, IntPtr.Zero);
                Marshal.Copy(mac_ptr, mac, 0, mac.Length);
                Marshal.FreeHGlobal(code_ptr);
                Marshal.FreeHGlobal(mac_ptr);

                adapter.Close();

                if (!ok)
                {
                    return (0);
                }
                if (returned < mac.Length)
                {
                    return (0);
                }
                ulong result = ((ulong)mac[0] << 40) |
                               ((ulong)mac[1] << 32) |
                               ((ulong)mac[2] << 24) |
                               ((ulong)mac[3] << 16) |
                               ((ulong)mac[4] << 8) |
                               (ulong)mac[5];
                return (result);
            }
            catch (Exception)
            {
                return (0);
            }
        }

        public static ulong GetCurrentMacAddr(string dev)
        {
            return (GetMacAddress(dev, NdisOids.OID_802_3_CURRENT_ADDRESS));
        }

        public static ulong GetPermanentMacAddr(string dev)
        {
            return (GetMacAddress(dev, NdisOids.OID_802_3_PERMANENT_ADDRESS));
        }
        #endregion //Get Mac Address


    }
}
