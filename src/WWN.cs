/*
 * Stores a value as eight 16-bit words. Two values are equal when all words match, the text form
 * is eight four-digit hex groups joined by dashes, and the hash uses only the first two words.
 */
using System;

namespace EmuLaunch {
    public class WWN {
        public WWN() {
            for (uint i = 0; i < 8; ++i) {
                theData[i] = 0;
            }
        }
        /// <summary>
        /// The index must be 0 to 7; any other index throws from the array access.
        /// </summary>
        public ushort this[uint index] {
            get { return theData[index]; }
            set { theData[index] = value; }
        }
        public override bool Equals(object x) {
            if (x == null) {
                return false;
            }
            // A subclass instance of WWN also passes this check and is compared word by word.
            if (!(x is WWN)) {
                return false;
            }
            WWN wwn = (WWN)x;
            for (uint i = 0; i < 8; ++i) {
                if (this[i] != wwn[i]) {
                    return false;
                }
            }
            return true;
        }
        public override string ToString() {
            string str = String.Format("{0:X4}-{1:X4}-{2:X4}-{3:X4}-{4:X4}-{5:X4}-{6:X4}-{7:X4}",
                                     theData[0], theData[1], theData[2], theData[3],
                                     theData[4], theData[5], theData[6], theData[7]);
            return str;
        }
        public override int GetHashCode() {
            // Example: words 0x1234 and 0xABCD give 0x1234ABCD; equal values always share a hash
            // because it uses a subset of the compared words.
            int h = ((theData[0] << 0x10) | theData[1]);
            return h;
        }

        public ushort[] theData = new ushort[8];
    }
}
