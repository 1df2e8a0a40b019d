using System.ComponentModel;

namespace EmuLaunch
{
    /// <summary>
    /// Settings of the emulated Ethernet controller: its hardware address and the host device it
    /// is connected to, "No device" for none.
    /// </summary>
    class EtherProperties
    {
        ulong theAddress = 0;
        [Category("Ethernet")]
        [DisplayName("MAC address")]
        [Description("Hardware address of the emulated controller")]
        public ulong Address
        {
            get { return theAddress; }
            set { theAddress = value; }
        }

        string theDevice = "No device";
        [Category("Ethernet")]
        [DefaultValue("No device")]
        [Description("Host network device the controller is connected to")]
        public string Device
        {
            get { return theDevice; }
            set { theDevice = value; }
        }

        string theInterface = "No interface";
        [Category("Ethernet")]
        [DefaultValue("No interface")]
        [ReadOnly(true)]
        [Description("Host network interface name")]
        public string Interface
        {
            get { return theInterface; }
            set { theInterface = value; }
        }
    }
}
