/*
 * Finds the emulator's product details by running its executable with --print-parameters and
 * parsing each output line as a name, a space and a value. LoadParameters runs from the
 * constructor and again whenever Executable is set to a different path. It clears the table,
 * refills it, then recomputes every public field, using empty strings or numeric defaults for
 * missing keys. The dotted version is split into major, minor and build and packed into
 * NumericVersion.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;

namespace EmuLaunch {
    public class VMInfo {
        public uint VersionMajor;
        public uint VersionMinor;
        public uint VersionBuild;

        /// <summary>
        /// Packs major into bits 24 and up, minor into bits 16 to 23, and build into the low bits;
        /// "2.1.305" gives (2&lt;&lt;24)|(1&lt;&lt;16)|305 = 33620273.
        /// </summary>
        public uint NumericVersion;

        private const string DefaultExecutable = "alphavm.exe";

        public string Executable {
            get { return theExecutable; }
            // Assigning the same path returns early, so the executable is not started again.
            set {
                if (value == theExecutable) {
                    return;
                }
                theExecutable = value;
                LoadParameters();
            }
        }

        /// <summary>
        /// Public field; writing it directly skips LoadParameters, unlike the Executable setter.
        /// </summary>
        public string theExecutable = DefaultExecutable;
        /// <summary>
        /// These "unknown" values are overwritten when the constructor runs LoadParameters, and a
        /// key that is absent becomes an empty string.
        /// </summary>
        public string Product = "unknown";
        public string Version = "unknown";
        public string BuildDate = "unknown";
        public string BuildTime = "unknown";
        public string BuildTarget = "unknown";
        public string LicenseType = "unknown";
        public uint MaxCPUs = 1;
        public uint MaxMemory = 512;

        private Dictionary<string, string> theParameters = new Dictionary<string, string>();

        public VMInfo() {
            LoadParameters();
        }

        public void LoadParameters() {
            theParameters.Clear();
            // A relative name resolves against the current directory; if no file is there, the
            // table stays empty and every field takes its default.
            if (File.Exists(Executable)) {
                try {
                    Process p = new Process();
                    p.StartInfo.FileName = Executable;
                    p.StartInfo.Arguments = "--print-parameters ";
                    // Redirecting output requires UseShellExecute to be false; CreateNoWindow
                    // keeps a console window from appearing.
                    p.StartInfo.RedirectStandardOutput = true;
                    p.StartInfo.UseShellExecute = false;
                    p.StartInfo.CreateNoWindow = true;
                    p.Start();
                    StreamReader stdout = p.StandardOutput;
                    string line;
                    // Reads until the process closes its output. "max_cpus 4" gives name max_cpus
                    // and value 4, a line without a space gives an empty value, and a repeated
                    // name keeps the last value.
                    while ((line = stdout.ReadLine()) != null) {
                        int si = line.IndexOf(' ');
                        string name, value;
                        if (si == -1) {
                            name = line;
                            value = "";
                        } else {
                            name = line.Substring(0, si);
                            value = line.Substring(si + 1);
                        }
                        theParameters[name] = value;
                        Trace.WriteLine(String.Format("read parameter {0}: {1}", name, value));
                    }
                    p.Close();
                } catch (Exception e) {
                    Trace.WriteLine(String.Format("failed to read parameters: {0}", e));
                }
            }
            Product = GetParam("product");
            Version = GetParam("version");
            BuildDate = GetParam("build-date");
            BuildTime = GetParam("build-time");
            BuildTarget = GetParam("build-target");
            LicenseType = GetParam("license-type");
            MaxCPUs = GetUIntParam("max_cpus", 1);
            MaxMemory = GetUIntParam("max_memory", 512);

            // "2.1.305" yields 2, 1 and 305; a version with any other number of dot-separated
            // parts, including "", yields 0.0.0.
            string[] vers = Version.Split('.');
            if (vers.Length == 3) {
                VersionMajor = UInt32.Parse(vers[0]);
                VersionMinor = UInt32.Parse(vers[1]);
                VersionBuild = UInt32.Parse(vers[2]);
            } else {
                VersionMajor = 0;
                VersionMinor = 0;
                VersionBuild = 0;
            }
            NumericVersion = (VersionMajor << 24) |
                             (VersionMinor << 16) |
                              VersionBuild;
        }

        private string GetParam(string name) {
            if (theParameters.ContainsKey(name)) {
                return theParameters[name];
            } else {
                return "";
            }
        }

        /// <summary>
        /// Example: "4" returns 4, while "abc" or a missing key returns def.
        /// </summary>
        private uint GetUIntParam(string name, uint def) {
            if (theParameters.ContainsKey(name)) {
                string str = theParameters[name];
                uint v;
                if (UInt32.TryParse(str, out v)) {
                    return v;
                } else {
                    return def;
                }
            } else {
                return def;
            }
        }
    }
}
