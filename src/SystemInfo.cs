namespace EmuLaunch
{
    /// <summary>
    /// What the licence and controller properties need to know of the emulated system: the
    /// virtual machine executable's details, the number of slots and the licence units it needs.
    /// </summary>
    class SystemInfo
    {
        public VMInfo VMInfo = new VMInfo();
        public uint NumSlots;
        public ulong RequiredCPULicense = 1;
        public ulong RequiredMemoryLicense = SystemProperties.DefaultMemorySize;
    }
}
