/*
 * Holds the grid-editable settings of an emulated SCSI device: an address made of bus, target ID
 * and LUN, three tracing switches, and an asynchronous-IO switch. Each property is a plain get/set
 * over a private field. Each field's initial value matches the property's DefaultValue attribute,
 * so an untouched value shows as the default. The setters accept any value; nothing in this class
 * checks that the (bus, id, lun) path is unique.
 */
using System.ComponentModel;

namespace EmuLaunch {
    class ScsiDeviceProperties : BasicProperties {
        const uint DefaultBusId = 0;
        const uint DefaultScsiId = 0;
        const uint DefaultLun = 0;

        uint theBusId = DefaultBusId;
        uint theScsiId = DefaultScsiId;
        uint theLun = DefaultLun;
        bool theTraceCmd = false;
        bool theTraceSense = false;
        bool theTraceIO = false;
        /// <summary>
        /// Asynchronous IO is on by default, matching DefaultValue(true) on Async.
        /// </summary>
        bool theAsync = true;

        /// <summary>
        /// Passes info to the base class, so the inherited SystemInfo property returns it.
        /// </summary>
        public ScsiDeviceProperties(SystemInfo info) : base(info) { }

        /// <summary>
        /// As with the other address properties, the (object) cast in DefaultValue keeps the
        /// default typed as uint, so the grid recognises value 0 as the default.
        /// </summary>
        [Description("The emulated SCSI Bus Id. There are currently 2 buses; one for each controller PKA and PKB.")]
        [DisplayName("SCSI Bus ID")]
        [TypeConverter(typeof(ScsiBusTypeConverter))]
        [DefaultValue((object)DefaultBusId)]
        [Category("SCSI Address")]
        public uint BusId {
            get { return theBusId; }
            set { theBusId = value; }
        }

        /// <summary>
        /// The setter stores any uint; the converter only shapes what the grid offers.
        /// </summary>
        [DisplayName("SCSI Target ID")]
        [Description("The emulated SCSI Target Id. SCSI path (bus, id, lun) must be unique for each unit. Note that SCSI ID 7 is usually used by the SCSI controller.")]
        [TypeConverter(typeof(ScsiIdTypeConverter))]
        [DefaultValue((object)DefaultScsiId)]
        [Category("SCSI Address")]
        public uint ScsiId {
            get { return theScsiId; }
            set { theScsiId = value; }
        }

        [DisplayName("SCSI Lun")]
        [Description("The emulated SCSI Lun. SCSI path (bus, id, lun) must be unique for each unit.")]
        [TypeConverter(typeof(ScsiLunTypeConverter))]
        [DefaultValue((object)DefaultLun)]
        [Category("SCSI Address")]
        public uint Lun {
            get { return theLun; }
            set { theLun = value; }
        }

        [Description("Trace SCSI commands.")]
        [DefaultValue(false)]
        [Category("Tracing")]
        public bool TraceCmd {
            get { return theTraceCmd; }
            set { theTraceCmd = value; }
        }

        [Description("Trace SCSI commands sense information. SCSI sense information is normally associated with errors and unusual conditions.")]
        [DefaultValue(false)]
        [Category("Tracing")]
        public bool TraceSense {
            get { return theTraceSense; }
            set { theTraceSense = value; }
        }

        [Description("Trace low-level IO.")]
        [DefaultValue(false)]
        [Category("Tracing")]
        public bool TraceIO {
            get { return theTraceIO; }
            set { theTraceIO =  value; }
        }

        [Description("Asynchronous IO.")]
        [DefaultValue(true)]
        [Category("Emulation")]
        public bool Async {
            get { return theAsync; }
            set { theAsync = value; }
        }
    }
}
