/*
 * Plain record for one network interface: capture device, names, MACs, reference count.
 */
using System;

namespace EmuLaunch {
    public class EtherInfo {
        public string PcapDevice;
        public string PcapDescription;
        public string Name;
        public UInt64 CurrentMac;
        public UInt64 PermanentMac;
        public int RefCount;
    }
}
