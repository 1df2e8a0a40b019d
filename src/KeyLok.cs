using System;
using System.Text;
using System.Runtime.InteropServices;

namespace EmuLaunch {
    public class KeyLok {
		// ** error code macros (preceded by 0x) **
		// general status codes
		public const long KEY_ERROR_NOERROR = (0);			// no error detected
		public const long KEY_ERROR_FORTRESS_NOAUTHENTICATION = (0x20000301);
		public const long KEY_ERROR_FORTRESS_NOFOLDER = (0x20000302);
		public const long KEY_ERROR_FORTRESS_WRONGPIN = (0x20000303);
		public const long KEY_ERROR_EXE_ERROR = (0x20000304); // KFortress executable error
		// realclock (DS1302) error codes
		public const long KEY_ERROR_NO_REALCLOCK = (0x20000018); // no realclock detected
		public const long KEY_ERROR_RTC_NO_POWER = (0x20000019); // realclock off by user

		public const int LEASEOK = 65535;
		public const int LEASEEXPIRED = 65534;
		public const int SYSDATESETBACK = 65533;
		public const int NOLEASEDATE = 65532;
		public const int LEASEDATEBAD = 65531;
		public const int LASTSYSDATECORRUPT = 65530;

		// ** KTASK command codes/opcodes (ascending) **
		private static ushort ValidateCode1 = 0x9D41;		   // validate first 16-bit authorization code
		private static ushort ValidateCode2 = 0xD125;		   // validate second 16-bit authorization code
		private static ushort ValidateCode3 = 0xC926;		   // validate third 16-bit authorization code
		private static ushort ClientIDCode1 = 0x1FAD;		   // 16-bit return code+1 for ID code validation
		private static ushort ClientIDCode2 = 0x94D4;		   // 16-bit return code+0 for ID code validation
		private static ushort ReadCode1     = 0xDDA7;           // READ authorization code 1
		private static ushort ReadCode2     = 0x03C9;           // READ authorization code 2
		private static ushort ReadCode3     = 0x0ADE;           // READ authorization code 3
		private static ushort WriteCode1    = 0xF78F;           // WRITE authorization code 1
		private static ushort WriteCode2    = 0xF65C;           // WRITE authorization code 2
		private static ushort WriteCode3    = 0xBC0D;           // WRITE authorization code 3
		private static uint RemoteUpdateEncryptKey = 0x93E4D4BE;// Remote update key
		private static ushort Terminate     = 0xFFFF;           // session termination
		private static ushort KLCheck       = 1;                // KeyLok 2 PRESENCE CHECK   
		private static ushort ReadAuth      = 2;                // AUTHORIZE READ
		private static ushort GetSN         = 3;                // GET KeyLokS/N
		private static ushort GetVarWord    = 4;                // READ KeyLok REG
		private static ushort WriteAuth     = 5;                // AUTHORIZE WRITE
		private static ushort WriteVarWord  = 6;                // WRITE KeyLok REG
		private static ushort DecrementMem  = 7;                // DECREMENT REG
		private static ushort GetExpDate    = 8;                // read EXPdate TO KEYLOK REG
		private static ushort CheckLeaseDate = 9;               // check EXPdate/return expiration
		// realclock command codes
		private static ushort CheckRealClock    = 0x0052;       // presence of realclock
		private static ushort ReadBlock         = 0x0054;       // Read a real-time clock block
		private static ushort WriteBlock        = 0x0055;       // Write a real-time clock block

        [DllImport("KL2DLL64.DLL", CharSet = CharSet.Auto)]
        private static extern uint KFUNC(
                         int arg1,	// KTASK command
                         int arg2,	// data passed to command routine
                         int arg3,	// data passed to command routine
                         int arg4); 	// data passed to command routine
        [DllImport("KL2DLL64.DLL", CharSet = CharSet.Auto)]
        private static extern uint KEYBD(
                         int arg1);

        [DllImport("KL2DLL64.DLL", CharSet = CharSet.Ansi)]
        private static extern uint KBLOCK( // Read a block of up to 64 bytes of KeyLok memory
                         uint task,		// 0 = READ, 1 = WRITE
                         uint address,	// starting byte address (0-64)
                         uint byteCount,	// no. of bytes to transfer (1-64)
                         ushort[] pArray  // pointer to array into which to place data
                         );		

        [DllImport("KL2DLL64.DLL", CharSet = CharSet.Ansi)]
        private static extern uint KEXEC( // Launch a Fortress executable
                         string ExeDir, // null terminated string of the EXE directory,  e.g.,"C:\\EXEDIR", "." for current directory
                         string ExeFile, // null terminated string of the EXE name, e.g., "SAMPLE.EXE"
                         string UserPin, // null teminated string of the user pin, SAMPLE1, SAMPLE2, SAMPLE3  
                         System.Text.StringBuilder InBuffer, // null terminated string passed to EXE as a command line parameter, e.g., "DEMO.KF2"
                         short SizeBuffer);

        // KGETGUSN reads the Global Unit Serial Number (GUSN) from the KeyLok 2
        //
        // using C:
        //			read_gusn(unsigned char *pArray)
        //			// *pArray = pointer to DWORD to receive GUSN
        // ***note: there is no 'termination' required for this call
        [DllImport("KL2DLL64.DLL", CharSet = CharSet.Ansi)]
        public static extern void KGETGUSN(IntPtr pArray);

        // GETLASTKEYERROR returns the last error code generated by the KeyLok driver.
        // A value of zero indicates there are no pending errors.
        //
        // usage:
        //      read_error()
        //      returns: 64-bit return code (UINT)
        [DllImport("KL2DLL64.DLL", CharSet = CharSet.Ansi)]
        public static extern ulong GETLASTKEYERROR();

        static ushort RotateLeft(ushort val, int n) {
            int v = val << n;
            return (ushort)((v & 0xFFFF) | (v >> 16));
        }

        public KeyLok() {
            Update();
        }

        public void Reset(){
            KFUNC(KLCheck, 0, 0, 0);
        }   

        public void AuthorizeRead() {
            KFUNC(ReadAuth, ReadCode1, ReadCode2, ReadCode3);
        }

        public void AuthorizeWrite() {
            KFUNC(WriteAuth, WriteCode1, WriteCode2, WriteCode3);
        }

        public ushort ReadSN() {
            uint rval = KFUNC(GetSN, 0, 0, 0);
            return (ushort)rval;
        }

        public ushort ReadParam(ushort reg) {
            // * NOTE register addresses MUST be between 0 and 55 for User Region registers
            if ((reg < 0) || (reg > 55)) {
                return 0;
            }
            uint rval = KFUNC(GetVarWord, reg, 0,0);
            return (ushort)rval;
        }

        public void WriteParam(ushort reg, ushort val) {
            if ((reg < 0) || (reg > 55)) {
                return;
            }
            KFUNC(WriteVarWord, reg, val, 0); 
        }

        public DateTime ReadExpDate() {
            int rval =(int) KFUNC(GetExpDate, 0, 0, 0);
            int year = 1990 + ((rval >> 9) & 0x7F);
            int month = ((rval >> 5) & 0x0F);
            int day = (rval & 0x1F);
            DateTime date = new DateTime(year, month, day, 0, 0, 0);
            return date;
        }

        public String ReadExpDateInfo() {
            KTASK(CheckLeaseDate,0,0,0);
            switch (ReturnValue2) {
            case 65534:
                return String.Format("{0} (expired)", ReadExpDate());
            case 65533:
                return "invalid system date";
            case 65532:
                return "no lease date";
            case 65531:
                return "invalid system date";
            case 65530:
                return "invalid system date";
            default:
                    if (ReturnValue2 >= 0) {
                        string str;
                        try {
                            str = String.Format("{0} (not expired)", ReadExpDate());
                        } catch {
                            str = String.Format("{0} days left", ReturnValue2);
                        }
                        return str;
                    } else {
                        return "failed";
                    }
            }
        }


        public void LaunchAntiDebug() {
            try {
                KEYBD(0);
            } catch (Exception) {
                return;
            }
        }

        int ReturnValue1 = 0;
        int ReturnValue2 = 0;

        public void KTASK(int Arg1, int Arg2, int Arg3, int Arg4) {
            long modv;
            long rv;
            long newArg1 = Arg1;
            if (newArg1 < 0)
                newArg1 = newArg1 + 2 ^ 16;

            long newArg2 = Arg2;
            if (newArg2 < 0)
                newArg2 = newArg2 + 2 ^ 16;

            long newArg3 = Arg3;
            if (newArg3 < 0)
                newArg3 = newArg3 + 2 ^ 16;

            long newArg4 = Arg4;
            if (newArg4 < 0)
                newArg4 = newArg4 + 2 ^ 16;

            rv = KFUNC((int)newArg1, (int)newArg2, (int)newArg3, (int)newArg4);
            modv = rv % 65536;
            ReturnValue1 = (int)modv;
            ReturnValue2 = (int)((rv / 65536));
        }        

        private bool Open() {
            ReturnValue1 = 0;
            ReturnValue2 = 0;

            KTASK(KLCheck, ValidateCode1, ValidateCode2, ValidateCode3);

            ushort w1 = (ushort)(RotateLeft((ushort)ReturnValue1, (ReturnValue2 & 0x7)) ^ ReadCode3 ^ ReturnValue2);
            ushort w2 = (ushort)(RotateLeft((ushort)ReturnValue2, (ReturnValue1 & 0xf)));
            ushort w3 = (ushort)(ReturnValue1 ^ ReturnValue2);

            KTASK(w1, w2, w3, 0);

            bool isOK =  (ReturnValue1 == ClientIDCode1) && (ReturnValue2 == ClientIDCode2);

            return isOK;
        }

        private void Close() {
            KTASK(Terminate, ValidateCode1, ValidateCode2, ValidateCode3);
        }

        public ushort theUnits;
        public ushort Units { get { return theUnits; } }
        public ushort theSerialNumber;
        public ushort SerialNumber { get { return theSerialNumber; } }
        public string theExpDate = "";
        public string ExpDate { get { return theExpDate; } }
        public void Update() {
            bool s = Open();
            if (s) {
                AuthorizeRead();
                theUnits = ReadParam(0);
                theSerialNumber = ReadSN();
                theExpDate = ReadExpDateInfo();
                Close();
            } else {
                theUnits = 0;
                theSerialNumber = 0;
            }
        }
    }
}
