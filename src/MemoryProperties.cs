/*
 * Holds the emulated memory settings that a PropertyGrid edits. Setting Size writes the value
 * through to the shared SystemInfo, while Lock is kept only in this object. The nested converter
 * lets the grid turn typed text into a uint and offers a fixed drop-down list of sizes in
 * megabytes.
 */
using System;
using System.ComponentModel;

namespace EmuLaunch
{
    /// <summary>
    /// Properties of the emulated system memory.
    /// Used with the PropertyGrid.
    /// </summary>
    class MemoryProperties : BasicProperties
    {
        /// <summary>
        /// Default memory size is 128 MB.
        /// </summary>
        public const uint DefaultSize = 128;

        /// <summary>
        /// Hidden member variables for the device attributes.
        /// </summary>
        private bool theLock;
        /// <summary>
        /// Starts at DefaultSize, but SystemInfo.MemorySize is only updated when the Size setter
        /// runs, not at construction.
        /// </summary>
        private uint theSize = DefaultSize;

        /// <summary>
        /// The info passed here must not be null, because the Size setter writes to it.
        /// </summary>
        public MemoryProperties(SystemInfo info)
        {
            theSystemInfo = info;
        }

        /// <summary>
        /// The emulated system memory size in megabytes.
        /// </summary>
        [Category("Memory")]
        [Description("The system memory size in Megabytes")]
        [DefaultValue((object)DefaultSize)]
        [DisplayName("MemorySize")]
        [TypeConverter(typeof(MemoryTypeConverter))]
        public uint Size
        {
            get { return this.theSize; }
            set
            {
                this.theSize = value;
                // Writing through keeps SystemInfo.MemorySize equal to what the grid shows after
                // each edit.
                this.theSystemInfo.MemorySize = this.theSize;
            }
        }

        [Category("Memory")]
        [Description("Lock the VM memory pages in the host memory. This attribute can degrade performance of the whole system. Use it with caution.")]
        [DefaultValue(false)]
        public bool Lock
        {
            get { return this.theLock; }
            // Unlike Size, this value is not copied into SystemInfo.
            set { this.theLock = value; }
        }

        public class MemoryTypeConverter : TypeConverter
        {
            public override bool CanConvertFrom(ITypeDescriptorContext context, Type t)
            {
                if (t == typeof(string))
                {
                    return true;
                }
                return base.CanConvertFrom(context, t);
            }

            public override bool CanConvertTo(ITypeDescriptorContext context, Type t)
            {
                if (t == typeof(string))
                {
                    return true;
                }
                return base.CanConvertTo(context, t);
            }

            public override object ConvertFrom(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value)
            {
                uint result;
                // Text such as "512" parses to 512u; text like "abc" or "-1" fails TryParse and
                // falls back to the base conversion.
                if (value.GetType() == typeof(string) && uint.TryParse((string)value, out result))
                {
                    return result;
                }
                return base.ConvertFrom(context, culture, value);
            }

            public override object ConvertTo(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, Type dt)
            {
                // Conversion back to text is left to the base converter, so a uint such as 1024 is
                // shown as "1024".
                return base.ConvertTo(context, culture, value, dt);
            }

            public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
            {
                // A pick list of memory sizes is offered.
                return true;
            }

            /// <summary>
            /// Returning true makes the grid show a drop-down list rather than a free-text box.
            /// </summary>
            public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
            {
                // Only the listed values can be picked.
                return true;
            }

            public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
            {
                return new StandardValuesCollection(Values);
            }

            /// <summary>
            /// Sizes are in megabytes, from 128 (DefaultSize) up to 65536, which is 64 GB.
            /// </summary>
            static uint[] Values = 
            {
                128, 256, 512, 768, 1024, 1536, 2048, 3072,
                4096, 6144, 8192, 10240, 12288, 14336, 16384,
                20480, 24576, 28672, 32768, 49152, 65536
            };   

        }


    }
}
