// Stand-in for the client library of the licence server, which can't be had here. It holds only
// the members LicenseProperties calls, and it always refuses: login answers a non-zero status and
// no call ever grants anything.
namespace Emulation.Licensing
{
    public class SslClient
    {
        const uint Refused = 1;

        public string Host;
        public ushort Port;

        public void Open() { }
        public void Close() { }

        public uint RpcLogin(string user, string password) { return Refused; }
        public uint RpcGetSN(out uint sn) { sn = 0; return Refused; }
        public uint RpcCheckProduct(uint product, uint version) { return Refused; }
        public uint RpcGetExpDate(out uint date) { date = 0; return Refused; }
        public uint RpcGetRuntimeLimit(out int hours) { hours = 0; return Refused; }
        public uint RpcGetUnits(uint kind, out uint total, out uint claimed) { total = claimed = 0; return Refused; }
    }
}
