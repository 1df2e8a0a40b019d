// Stand-in for the emulator that EmuLaunch starts (AddLaunchConfig's default executable, placed
// beside EmuLaunch.exe by the build). With --print-parameters it prints the figures the launcher
// reads; with a configuration file it reports what it read, listens on each serial port on this
// machine and runs until it is killed.
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;

class Emulator
{
    static int Main(string[] args)
    {
        if (args.Length > 0 && args[0] == "--print-parameters")
        {
            Console.WriteLine("product Emulator stand-in");
            Console.WriteLine("version 1.2.3");
            Console.WriteLine("build-date Dec 18 2026");
            Console.WriteLine("build-time 12:00:00");
            Console.WriteLine("build-target x86_64");
            Console.WriteLine("license-type none");
            Console.WriteLine("max_cpus 2");
            Console.WriteLine("max_memory 1024");
            return 0;
        }

        string text;
        try
        {
            text = File.ReadAllText(args[0]);
        }
        catch (Exception e)
        {
            Console.Error.WriteLine("cannot read the configuration: " + e.Message);
            return 1;
        }

        Console.WriteLine("configuration " + args[0] + " in " + Environment.CurrentDirectory);
        foreach (Match m in Regex.Matches(text, @"scsi_(disk|cdrom)\s+(\w+)\s*\{[^}]*?file\s*=\s*'([^']*)'"))
            Console.WriteLine(m.Groups[2].Value + " image " + m.Groups[3].Value);
        foreach (Match m in Regex.Matches(text, @"serial\s+(\w+)\s*\{[^}]*?port\s*=\s*(\d+)"))
        {
            string name = m.Groups[1].Value;
            TcpListener listener = new TcpListener(IPAddress.Loopback, int.Parse(m.Groups[2].Value));
            listener.Start();
            Console.WriteLine(name + " listening on port " + m.Groups[2].Value);
            new Thread(delegate()
            {
                while (true)
                {
                    using (TcpClient client = listener.AcceptTcpClient())
                    {
                        byte[] greeting = Encoding.ASCII.GetBytes("Welcome to " + name + "\r\n");
                        client.GetStream().Write(greeting, 0, greeting.Length);
                    }
                }
            }) { IsBackground = true }.Start();
        }
        Console.Error.WriteLine("emulation running");
        Thread.Sleep(Timeout.Infinite);
        return 0;
    }
}
