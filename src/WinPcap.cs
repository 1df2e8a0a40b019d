/*
 * Managed declarations for calling the wpcap.dll packet-capture library through P/Invoke. The
 * structs mirror the native C layouts field for field, so pointers returned by the library can be
 * read with Marshal.PtrToStructure. The static WinPcap class holds the extern entry points and a
 * few constants. Session and dump handles travel as IntPtr: a session from pcap_open_live,
 * pcap_open_dead or pcap_open_offline is passed to the other calls and ends with pcap_close.
 */
using System;
using System.Text;
using System.Runtime.InteropServices;

namespace EmuLaunch
{
	/// <summary>
	/// A node of the address list that hangs off pcap_if.addresses. next is IntPtr.Zero at the end,
	/// and each other pointer leads to a sockaddr or is zero.
	/// </summary>
	public struct pcap_addr
	{
		public IntPtr next;
		public IntPtr addr;
		public IntPtr netmask;
		public IntPtr broadaddr;
		public IntPtr dstaddr;
	}

	/// <summary>
	/// Two bytes of family plus 14 data bytes make the 16-byte generic socket address. SizeConst
	/// fixes the array length, so the marshaler reads exactly those bytes.
	/// </summary>
	public struct sockaddr
	{
		public ushort sa_family;

		[MarshalAs(UnmanagedType.ByValArray, SizeConst=14)]
		public byte[] sa_data;
	} 

	public struct in_addr
	{
		public uint s_addr;
	}

        /// <summary>
        /// Also 16 bytes, like sockaddr: 2 + 2 + 4 + 8 bytes of padding. The port and address are
        /// in network byte order, as the library stores them.
        /// </summary>
        public struct sockaddr_in
        {
            public short sin_family;
            public ushort sin_port;
            public in_addr sin_addr;

            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
            public byte[] sin_zero;
        };

        public struct pcap_file_header
        {
            public uint magic;
            public ushort version_major;
            public ushort version_minor;
            public uint thiszone;
            public uint sigfigs;
            public uint snaplen;
            public uint linktype;
        };

	/// <summary>
	/// Two 32-bit ints match the Windows C timeval, where long is 32 bits, which keeps pcap_pkthdr
	/// at 16 bytes.
	/// </summary>
	public struct timeval
	{
		public int tv_sec;
		public int tv_usec;
	};

        public struct pcap_pkthdr
        {
            public timeval ts;
            public uint caplen;
            public uint len;
        };

        /// <summary>
        /// Native code calls this with the Cdecl convention. The delegate passed to pcap_loop or
        /// pcap_dispatch must stay referenced until the call returns, or the collector may free it
        /// while the library still calls it.
        /// </summary>
        [UnmanagedFunctionPointerAttribute(CallingConvention.Cdecl)]
        public delegate void pcap_handler(IntPtr user, ref pcap_pkthdr header, IntPtr pkt_data);

	public enum pcap_direction_t
	{
		PCAP_D_INOUT = 0,
		PCAP_D_IN,
		PCAP_D_OUT
	};

	public struct pcap_stat
	{
		public uint ps_recv;
		public uint ps_drop;
		public uint ps_ifdrop;
		public uint ps_capt;
		public uint ps_sent;
		public uint ps_netdrop;
	};

	/// <summary>
	/// Read from the list returned by pcap_findalldevs by following next until IntPtr.Zero. The
	/// list is released with pcap_freealldevs once reading is done.
	/// </summary>
	public struct pcap_if
	{
		public IntPtr next;
		public string name;
		public string description;
		public IntPtr addresses;
		public uint flags;
	};

	/* Exported functions */
    public static class WinPcap
    {

        /// <summary>
        /// Any StringBuilder passed as errbuf needs a capacity of at least this many characters,
        /// because the library writes its error text into the buffer up to this size.
        /// </summary>
        public const int PCAP_ERRBUF_SIZE = 256;
        /// <summary>
        /// A bit in pcap_if.flags; test it with (flags &amp; PCAP_IF_LOOPBACK) != 0.
        /// </summary>
        public const int PCAP_IF_LOOPBACK = 1;

        /// <summary>
        /// Returns a pointer to a library-owned C string instead of a string, because the marshaler
        /// would free a returned string. Read it with Marshal.PtrToStringAnsi.
        /// </summary>
        [DllImport("wpcap.dll")]
        public static extern IntPtr pcap_lookupdev(StringBuilder errbuf);

        [DllImport("wpcap.dll")]
        public static extern int pcap_lookupnet(string device, ref uint netp, ref uint maskp, StringBuilder errbuf);

        public const int MODE_CAPT = 0;
        public const int MODE_STAT = 1;
        public const int MODE_MON = 2;

        [DllImport("wpcap.dll")]
        public static extern IntPtr pcap_open_live(string device, int snaplen, int promisc, int to_ms, StringBuilder errbuf);

        [DllImport("wpcap.dll")]
        public static extern IntPtr pcap_open_dead(int linktype, int snaplen);

        [DllImport("wpcap.dll")]
        public static extern IntPtr pcap_open_offline(string fname, StringBuilder errbuf);

        [DllImport("wpcap.dll")]
        public static extern IntPtr pcap_fopen_offline(IntPtr fname, StringBuilder errbuf);

        [DllImport("wpcap.dll")]
        public static extern void pcap_close(IntPtr p);

        /// <summary>
        /// Both block the calling thread while they run the callback for incoming packets. A call
        /// to pcap_breakloop from the callback makes them return early.
        /// </summary>
        [DllImport("wpcap.dll")]
        public static extern int pcap_loop(IntPtr p, int cnt, pcap_handler callback, IntPtr user);

        [DllImport("wpcap.dll")]
        public static extern int pcap_dispatch(IntPtr p, int cnt, pcap_handler callback, IntPtr user);

        /// <summary>
        /// Returns a pointer to the packet data, which stays owned by the library.
        /// </summary>
        [DllImport("wpcap.dll")]
        public static extern IntPtr pcap_next(IntPtr p, ref pcap_pkthdr h);

        /// <summary>
        /// On success, pkt_header and pkt_data receive pointers into library memory. Read them with
        /// Marshal.PtrToStructure and Marshal.Copy before the next read on the same handle.
        /// </summary>
        [DllImport("wpcap.dll")]
        public static extern int pcap_next_ex(IntPtr p, ref IntPtr pkt_header, ref IntPtr pkt_data);

        [DllImport("wpcap.dll")]
        public static extern void pcap_breakloop(IntPtr p);

        [DllImport("wpcap.dll")]
        public static extern int pcap_stats(IntPtr p, ref pcap_stat ps);

        [DllImport("wpcap.dll")]
        public static extern int pcap_setdirection(IntPtr p, pcap_direction_t dir);

        [DllImport("wpcap.dll")]
        public static extern int pcap_getnonblock(IntPtr p, StringBuilder errbuf);

        [DllImport("wpcap.dll")]
        public static extern int pcap_setnonblock(IntPtr p, int nonblock, StringBuilder errbuf);

        [DllImport("wpcap.dll")]
        public static extern void pcap_perror(IntPtr p, StringBuilder prefix);

        /// <summary>
        /// The packet goes as its bytes, unconverted.
        /// </summary>
        [DllImport("wpcap.dll")]
        public static extern int pcap_sendpacket(IntPtr p, byte[] buf, int size);

        /// <summary>
        /// Like pcap_lookupdev, these calls and the later name, description and version calls
        /// return pointers to library-owned text. Read them with Marshal.PtrToStringAnsi and do not
        /// free them.
        /// </summary>
        [DllImport("wpcap.dll")]
        public static extern IntPtr pcap_strerror(int error);

        [DllImport("wpcap.dll")]
        public static extern IntPtr pcap_geterr(IntPtr p);


        [DllImport("wpcap.dll")]
        public static extern int pcap_datalink(IntPtr p);

        [DllImport("wpcap.dll")]
        public static extern int pcap_list_datalinks(IntPtr p, ref IntPtr dlt_buf);

        [DllImport("wpcap.dll")]
        public static extern int pcap_set_datalink(IntPtr p, int dlt);

        [DllImport("wpcap.dll")]
        public static extern int pcap_datalink_name_to_val(string name);

        [DllImport("wpcap.dll")]
        public static extern IntPtr pcap_datalink_val_to_name(int dlt);

        [DllImport("wpcap.dll")]
        public static extern IntPtr pcap_datalink_val_to_description(int dlt);

        [DllImport("wpcap.dll")]
        public static extern int pcap_snapshot(IntPtr p);

        [DllImport("wpcap.dll")]
        public static extern int pcap_is_swapped(IntPtr p);

        [DllImport("wpcap.dll")]
        public static extern int pcap_major_version(IntPtr p);

        [DllImport("wpcap.dll")]
        public static extern int pcap_minor_version(IntPtr p);

        [DllImport("wpcap.dll")]
        public static extern IntPtr pcap_file(IntPtr p);

        [DllImport("wpcap.dll")]
        public static extern int pcap_fileno(IntPtr p);

        [DllImport("wpcap.dll")]
        public static extern IntPtr pcap_dump_open(IntPtr pd, string fname);

        [DllImport("wpcap.dll")]
        public static extern IntPtr pcap_dump_fopen(IntPtr pd, IntPtr fp);

        [DllImport("wpcap.dll")]
        public static extern IntPtr pcap_dump_file(IntPtr pd);

        [DllImport("wpcap.dll")]
        public static extern int pcap_dump_ftell(IntPtr pd);

        [DllImport("wpcap.dll")]
        public static extern int pcap_dump_flush(IntPtr pd);

        [DllImport("wpcap.dll")]
        public static extern void pcap_dump_close(IntPtr pd);

        [DllImport("wpcap.dll")]
        public static extern void pcap_dump(IntPtr pd, ref pcap_pkthdr pkt_h, IntPtr pkt_data);

        [DllImport("wpcap.dll")]
        public static extern int pcap_findalldevs(ref IntPtr alldevsp, StringBuilder errbuf);

        [DllImport("wpcap.dll")]
        public static extern int pcap_findalldevs_ex(string source, IntPtr auth, ref IntPtr alldevsp, StringBuilder errbuf);

        [DllImport("wpcap.dll")]
        public static extern void pcap_freealldevs(IntPtr alldevsp);

        [DllImport("wpcap.dll")]
        public static extern IntPtr pcap_lib_version();


    }
}
