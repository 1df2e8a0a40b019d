using System;
using System.ComponentModel;

namespace EmuLaunch
{
    /// <summary>
    ///  Properties of the ScsiPt device.
    ///  Used with the PropertyGrid.
    /// </summary>
    class ScsiPtProperties : ScsiDeviceProperties
    {
        /// <summary>
        /// Sets the default values for the device properties.
        /// </summary>
        private const string DefaultDevice = "";
        private const uint DefaultHostScsiPort = 0;
        private const uint DefaultHostScsiPath = 0;
        private const uint DefaultHostScsiId = 0;
        private const uint DefaultHostScsiLun = 0;
        private const uint DefaultScsiVersion = 0;
        private const uint DefaultTimeout = 60;

        /// <summary>
        /// Hidden member variables for the device attributes.
        /// </summary>
        private string theDevice = DefaultDevice;
        private uint theHostScsiPort = DefaultHostScsiPort;
        private uint theHostScsiPath = DefaultHostScsiPath;
        private uint theHostScsiId = DefaultHostScsiId;
        private uint theHostScsiLun = DefaultHostScsiLun;
        private uint theScsiVersion = DefaultScsiVersion;
        private uint theTimeout = DefaultTimeout;
        private bool theEmulateMP1;
        private bool theSuppressVPD;
        private bool theConvertCDB;

        public ScsiPtProperties(SystemInfo info)
            : base(info)
        { }

        /// <summary>
        /// The windows device to to be mapped to the SCSI controller.
        /// </summary>
        [Category("Host Device Mapping")]
        [Description("Windows device")]
        [DefaultValue(DefaultDevice)]
        public string Device
        {
            get { return theDevice; }
            set { theDevice = value; }
        }

        /// <summary>
        /// The port of the device in the host system. Usually 0 for Max SCSI controllers.
        /// </summary>
        [Category("Host Device Mapping")]
        [Description("SCSI Path element. Ignored when the device is specified.")]
        [DefaultValue((object)DefaultHostScsiPort)]
        [DisplayName("Host SCSI Port")]
        public uint HostScsiPort
        {
            get { return theHostScsiPort; }
            set { theHostScsiPort = value; }
        }

        /// <summary>
        /// The path of the device in the host system. Usually 0 for Max SCSI controllers.
        /// </summary>
        [Category("Host Device Mapping")]
        [Description("SCSI Path element. Ignored when the device is specified.")]
        [DefaultValue((object)DefaultHostScsiPath)]
        [DisplayName("Host SCSI Path")]
        public uint HostScsiPath
        {
            get { return theHostScsiPath; }
            set { theHostScsiPath = value; }
        }

        /// <summary>
        /// The SCSI ID of the device in the host system.
        /// </summary>
        [Category("Host Device Mapping")]
        [Description("The emulated SCSI Target Id. SCSI path (bus, id, lun) must be unique for each unit. Note that SCSI ID 7 is usually used by the SCSI controller.")]
        [DefaultValue((object)DefaultHostScsiId)]
        [DisplayName("Host SCSI ID")]
        [TypeConverter(typeof(ScsiIdTypeConverter))]
        public uint HostScsiId
        {
            get { return theHostScsiId; }
            set { theHostScsiId = value; }
        }

        /// <summary>
        /// The SCSI lun of the device in the host system.
        /// </summary>
        [Category("Host Device Mapping")]
        [Description("The emulated SCSI Lun. SCSI path (bus, id, lun) must be unique for each unit.")]
        [DefaultValue((object)DefaultHostScsiLun)]
        [DisplayName("Host SCSI Lun")]
        [TypeConverter(typeof(ScsiLunTypeConverter))]
        public uint HostScsiLun
        {
            get { return theHostScsiLun; }
            set { theHostScsiLun = value; }
        }

        /// <summary>
        /// Reported SCSI version. If not zero, this version is reported instead of the version reported by the real device.
        /// </summary>
        [Category("Emulation")]
        [Description("Reported SCSI version. If not zero, this version is reported instead of the version reported by the real device.")]
        [DefaultValue((object)DefaultScsiVersion)]
        [DisplayName("SCSI Version")]
        public uint ScsiVersion
        {
            get { return theScsiVersion; }
            set { theScsiVersion = value; }
        }

        /// <summary>
        /// Default command timeout.
        /// </summary>
        [Category("Emulation")]
        [Description("SCSI Timeout used by default, if no specified for a SCSI command.")]
        [DefaultValue((object)DefaultTimeout)]
        [DisplayName("Timeout")]
        public uint Timeout
        {
            get { return theTimeout; }
            set { theTimeout = value; }
        }

        /// <summary>
        /// Emulates SCSI Mode page 1 (Read-Write Error Recovery Page)
        /// </summary>
        [Category("Emulation")]
        [Description("Emulate SCSI mode page 1 (Read-Write Error Recovery Page). The guest OS can reject devices that do not provide this mode page.")]
        [DefaultValue(false)]
        public bool EmulateMP1
        {
            get { return theEmulateMP1; }
            set { theEmulateMP1 = value; }
        }

        /// <summary>
        /// Suppress Vital Product Data returned by the Inquiry command.
        /// Useful for problemtic host devices that return incorrect information.
        /// </summary>
        [Category("Emulation")]
        [Description("Suppress Vital Product Data returned by the Inquiry command. The guest OS can reject devices that return unsupported information.")]
        [DefaultValue(false)]
        public bool SuppressVPD
        {
            get { return theSuppressVPD; }
            set { theSuppressVPD = value; }
        }

        /// <summary>
        /// Convert 6-byte commands to 10-byte commands. This option canbe used to map to ATAPI devices that support 10-bytes SCSI commands.
        /// </summary>
        [Category("Emulation")]
        [Description("Convert 6-byte commands to 10-byte commands. This option canbe used to map to ATAPI devices that support 10-bytes SCSI commands.")]
        [DefaultValue(false)]
        public bool ConvertCDB
        {
            get { return this.theConvertCDB; }
            set { this.theConvertCDB = value; }
        }
    }
}
