/*
 * Holds the CD/DVD drive's settings as plain properties whose attributes tell a property grid how
 * to group, label, describe and edit them. The image is edited through FileNameEditor with an ISO
 * filter, and the target id through ScsiIdTypeConverter's fixed list of 0 to 7.
 */
using System.ComponentModel;
using System.Drawing.Design;

namespace EmuLaunch
{
    /// <summary>
    /// Settings of the emulated CD/DVD drive; its image may be a file or a host device path.
    /// </summary>
    class CdromProperties
    {
        /// <summary>
        /// Starts as the empty string that DefaultValue names, so a new drive's image shows as
        /// unchanged in the grid.
        /// </summary>
        string theImage = "";
        [Editor(typeof(FileNameEditor), typeof(UITypeEditor))]
        [FileNameEditor.Title("Select the CD/DVD image")]
        [FileNameEditor.Filter("CD/DVD Image File|*.iso|All Files|*.*")]
        [Category("CD/DVD image")]
        [DefaultValue("")]
        [DisplayName("Image file")]
        [Description("The emulated CD/DVD image file or host device")]
        public string Image
        {
            get { return theImage; }
            set { theImage = value; }
        }

        /// <summary>
        /// Has no DefaultValue attribute, so the grid has no default to reset it to; the setter
        /// stores any uint assigned in code, not only the eight listed ids.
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

        bool theShared = false;
        [Category("CD/DVD image")]
        [DefaultValue(false)]
        [Description("Open the image in shared mode")]
        public bool Shared
        {
            get { return theShared; }
            set { theShared = value; }
        }

        bool theCaching = false;
        [Category("CD/DVD image")]
        [DefaultValue(false)]
        [Description("Cache the image in the host memory")]
        public bool Caching
        {
            get { return theCaching; }
            set { theCaching = value; }
        }
    }
}
