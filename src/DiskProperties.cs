/*
 * Holds one SCSI disk's settings for a property grid. Attributes group the image options under
 * Disk image and the target id under SCSI Address, pick FileNameEditor with a .dd filter for the
 * image, and limit the id to ScsiIdTypeConverter's list of 0 to 7. Each property only reads and
 * writes its own backing field, so setting one flag never changes another.
 */
using System.ComponentModel;
using System.Drawing.Design;

namespace EmuLaunch
{
    /// <summary>
    /// Settings of one emulated SCSI disk; a disk without an image is left out of the saved
    /// configuration.
    /// </summary>
    class DiskProperties
    {
        /// <summary>
        /// Starts as the empty string DefaultValue names, so a new disk's image shows as unchanged
        /// in the grid.
        /// </summary>
        string theImage = "";
        [Editor(typeof(FileNameEditor), typeof(UITypeEditor))]
        [FileNameEditor.Title("Select the disk image")]
        [FileNameEditor.Filter("Disk Image File|*.dd|All Files|*.*")]
        [Category("Disk image")]
        [DefaultValue("")]
        [DisplayName("Image file")]
        [Description("The emulated disk image file")]
        public string Image
        {
            get { return theImage; }
            set { theImage = value; }
        }

        /// <summary>
        /// Every new disk, like a new CD/DVD drive, starts at target 0, so distinct ids must be set
        /// by whoever sets up the units.
        /// </summary>
        uint theScsiId = 0;
        [TypeConverter(typeof(ScsiIdTypeConverter))]
        [Category("SCSI Address")]
        [DisplayName("SCSI Target ID")]
        [Description("The emulated SCSI Target Id; it must be unique for each unit.")]
        public uint ScsiId
        {
            get { return theScsiId; }
            set { theScsiId = value; }
        }

        /// <summary>
        /// ReadOnly, Shared, Caching and WriteThrough are independent; nothing here stops, for
        /// example, ReadOnly and WriteThrough from both being true.
        /// </summary>
        bool theReadOnly = false;
        [Category("Disk image")]
        [DefaultValue(false)]
        [Description("Emulate read-only disk. The disk image is open in read-only mode.")]
        public bool ReadOnly
        {
            get { return theReadOnly; }
            set { theReadOnly = value; }
        }

        bool theShared = false;
        [Category("Disk image")]
        [DefaultValue(false)]
        [Description("Open the disk image in shared mode")]
        public bool Shared
        {
            get { return theShared; }
            set { theShared = value; }
        }

        bool theCaching = false;
        [Category("Disk image")]
        [DefaultValue(false)]
        [Description("Cache the disk image in the host memory")]
        public bool Caching
        {
            get { return theCaching; }
            set { theCaching = value; }
        }

        bool theWriteThrough = false;
        [Category("Disk image")]
        [DefaultValue(false)]
        [DisplayName("Write through")]
        [Description("Write every change straight through to the disk image")]
        public bool WriteThrough
        {
            get { return theWriteThrough; }
            set { theWriteThrough = value; }
        }
    }
}
