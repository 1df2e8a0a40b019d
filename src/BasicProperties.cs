/*
 * Defines the settings objects that a property grid edits for a controller, using the
 * component-model attributes to set grid names, categories, defaults and converters.
 * BasicProperties keeps a SystemInfo and a MainForm reference that are hidden from the grid.
 * ControllerProperties adds a PCI slot in which -1 stands for automatic. Its nested converter
 * shows -1 as "auto" and offers a fixed drop-down of auto plus slots 1 to NumSlots, which it reads
 * from the edited object's SystemInfo field. ScsiControllerProperties adds a SCSI ID that starts
 * at 7, and a hidden controller index.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing.Design;

namespace EmuLaunch
{
    class BasicProperties
    {
        /// <summary>
        /// Set only by the one-argument constructor; the parameterless constructor leaves it null.
        /// </summary>
        [Browsable(false)]
        protected SystemInfo theSystemInfo;

        [Browsable(false)]
        public SystemInfo SystemInfo
        {
            get { return theSystemInfo; }
        }

        /// <summary>
        /// Public and hidden from the grid; nothing in this class assigns it.
        /// </summary>
        [Browsable(false)]
        public MainForm MainForm;

        public BasicProperties() { }
        public BasicProperties(SystemInfo info)
        {
            theSystemInfo = info;
        }

        /// <summary>
        /// Does nothing here; it is a virtual hook for derived classes.
        /// </summary>
        public virtual void Update() {
        }
    }

    class ControllerProperties : BasicProperties {
        /// <summary>
        /// Sentinel for automatic slot choice: the converter maps "" and "auto" to it and writes
        /// any negative slot back as "auto".
        /// </summary>
        const int DefaultSlot = -1;

        /// <summary>
        /// This field hides the inherited SystemInfo property, so inside ControllerProperties and
        /// its converter, SystemInfo means this field.
        /// </summary>
        public SystemInfo SystemInfo;

        private int theSlot = DefaultSlot;

        /// <summary>
        /// Chains to the parameterless base constructor, so info is stored only in the field
        /// declared above.
        /// </summary>
        public ControllerProperties(SystemInfo info) {
            this.SystemInfo = info;
        }

        [Description("Physical SLot Number")]
        [DisplayName("Slot")]
        [Category("PCI")]
        [TypeConverter(typeof(SlotTypeConverter))]
        [DefaultValue(DefaultSlot)]
        public int Slot {
            get { return theSlot; }
            set { theSlot = value; }
        }

        public class SlotTypeConverter : TypeConverter {
            public override bool CanConvertFrom(ITypeDescriptorContext context, Type t) {
                if (t == typeof(string)) {
                    return true;
                }
                return base.CanConvertFrom(context, t);
            }

            public override bool CanConvertTo(ITypeDescriptorContext context, Type t) {
                if (t == typeof(string)) {
                    return true;
                }
                return base.CanConvertTo(context, t);
            }

            public override object ConvertFrom(ITypeDescriptorContext context,
                                               System.Globalization.CultureInfo culture,
                                               object value) {
                // Example: "auto" or "" gives -1 and "3" gives 3; text that does not parse, such
                // as "x", goes on to the base converter.
                if (value.GetType() == typeof(string)) {
                    string str = (string)value;
                    if (str == "" || str == "auto") {
                        return DefaultSlot;
                    }
                    int num;
                    if (Int32.TryParse(str, out num)) {
                        return num;
                    }
                }
                return base.ConvertFrom(context, culture, value);
            }

            public override object ConvertTo(ITypeDescriptorContext context,
                                             System.Globalization.CultureInfo culture,
                                             object value, Type dt) {
                // Example: -1 becomes "auto" and 4 is formatted by the base converter as "4".
                if (dt == typeof(string) && (int)value < 0) {
                    return "auto";
                }
                return base.ConvertTo(context, culture, value,
                                                  dt);
            }

            public override bool GetStandardValuesSupported(ITypeDescriptorContext context) {
                return true;
            }

            /// <summary>
            /// Exclusive means the grid lets the user pick only from the list that
            /// GetStandardValues builds.
            /// </summary>
            public override bool GetStandardValuesExclusive(ITypeDescriptorContext context) {
                return true;
            }

            public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context) {
                // The cast assumes the object being edited is a ControllerProperties or a subclass
                // of it.
                ControllerProperties cprop = (ControllerProperties)context.Instance;
                uint num_slots = cprop.SystemInfo.NumSlots;
                List<object> values = new List<object>();
                values.Add(DefaultSlot);
                // Example: NumSlots 3 gives -1, 1, 2, 3, shown as auto, 1, 2, 3; NumSlots 0 leaves
                // only auto.
                for (int i = 1; i <= num_slots; i++) {
                    values.Add(i);
                }
                StandardValuesCollection svc = new StandardValuesCollection(values);
                return svc;
            }

        }
    }

    class ScsiControllerProperties : ControllerProperties {
        const uint DefaultScsiId = 7;

        [Browsable(false)]
        public uint ScsiControllerIndex;

        private uint theScsiId = DefaultScsiId;

        public ScsiControllerProperties(SystemInfo sysinfo) : base(sysinfo) {}

        /// <summary>
        /// The (object) cast selects the object overload, so the stored default stays a uint and
        /// compares equal to the property's value.
        /// </summary>
        [Description("SCSI ID of the controller.")]
        [DisplayName("SCSI ID")]
        [DefaultValue((object)DefaultScsiId)]
        [Category("SCSI emulation.")]
        [TypeConverter(typeof(ScsiIdTypeConverter))]
        public uint ScsiId {
            get { return theScsiId; }
            set { theScsiId = value; }
        }
    }
}
