/*
 * Adds tape-image settings to the SCSI device properties: an image path picked through a file
 * editor, a size cap in MB, and flags for read-only, shared, initial load, load on access and
 * auto-creation. Each property is a plain get/set over a private field.
 */
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing.Design;
using System.Drawing;

namespace EmuLaunch {
    class TapeProperties : ScsiDeviceProperties {
        /// <summary>
        /// Hands info to ScsiDeviceProperties, which passes it up to BasicProperties.
        /// </summary>
        public TapeProperties(SystemInfo info) : base(info) {
        }

        bool theReadOnly = false;
        ulong theMaxSize = 0;
        string theImage;
        bool theShared = false;
        bool theInitialLoad = true;
        /// <summary>
        /// Load on access is on by default, matching DefaultValue(true) on AutoLoad.
        /// </summary>
        bool theAutoLoad = true;
        bool theAutoCreate = true;

        [Category("Tape image")]
        [Description("Emulate read-only disk. The disk image is open in read-only mode.")]
        [DefaultValue(false)]
        public bool ReadOnly {
            get { return theReadOnly; }
            set { theReadOnly = value; }
        }

        [Description("Automatically load the tape at the emulator start up.")]
        [Category("Tape image")]
        [DefaultValue(true)]
        public bool InitialLoad {
            get { return theInitialLoad; }
            set { theInitialLoad = value; }
        }

        [Description("Automatically load the tape at access. Disable for multi-volume backups. See the User Manual for details.")]
        [Category("Tape image")]
        [DefaultValue(true)]
        public bool AutoLoad {
            get { return theAutoLoad; }
            set { theAutoLoad = value; }
        }

        [Description("Automatically create empty tape file if it does not exist.")]
        [Category("Tape image")]
        [DefaultValue(true)]
        public bool AutoCreate {
            get { return theAutoCreate; }
            set {theAutoCreate = value; }
        }

        /// <summary>
        /// The (object)0ul cast keeps the default typed as ulong, so it matches MaxSize and the
        /// grid treats 0 as the default.
        /// </summary>
        [Description("Maximal size of the tape image file, in MB.")]
        [Category("Tape image")]
        [DefaultValue((object)0ul)]
        public ulong MaxSize {
            get { return theMaxSize; }
            set { theMaxSize = value; }
        }

        /// <summary>
        /// The filter uses the file-dialog format of label|patterns pairs: tape images (*.tape,
        /// *.tap) or all files.
        /// </summary>
        [Category("Tape image")]
        [Editor(typeof(FileNameEditor), typeof(UITypeEditor))]
        [FileNameEditor.Title("Select the tape image")]
        [FileNameEditor.Filter("Tape Image File|*.tape;*.tap|All Files|*.*")]
        [DefaultValue("")]
        [Description("The emulated tape image file")]
        [DisplayName("Image file")]
        public string Image {
            get { return theImage; }
            set { theImage = value; }
        }

        [Description("Open the tape image in shared mode")]
        [Category("Tape image")]
        [DefaultValue(false)]
        public bool Shared {
            get { return theShared; }
            set { theShared = value; }
        }
    }
}
