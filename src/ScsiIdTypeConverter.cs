/*
 * Gives a uint property a drop-down of the eight SCSI target ids; because the list is exclusive,
 * the grid offers only these, while UInt32Converter still converts text.
 */
using System.ComponentModel;

namespace EmuLaunch
{
    /// <summary>
    /// Offers the SCSI target ids 0 to 7 as a fixed list.
    /// </summary>
    class ScsiIdTypeConverter : UInt32Converter
    {
        public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
        {
            return true;
        }

        public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
        {
            return true;
        }

        public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
        {
            return new StandardValuesCollection(new uint[] { 0, 1, 2, 3, 4, 5, 6, 7 });
        }
    }
}
