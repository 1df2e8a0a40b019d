/*
 * Queries a license server through an SSL client and exposes the results as categorized properties
 * for a property browser, along with the connection settings and the system's license
 * requirements. Each Update call runs the base update and then refreshes the server-derived
 * fields. That refresh clears them, opens a fresh connection and logs in with the stored user and
 * password. It then reads the serial number, expiration, runtime limit and CPU and memory unit
 * counts in turn. A query that returns a nonzero status leaves its field at the reset value, any
 * exception ends the sequence with a status text, and the connection is closed on every path.
 */
using System;
using System.ComponentModel;
using System.Net.Sockets;
using System.Security;
using System.Security.Authentication;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Net.Security;
using Emulation.Licensing;

namespace EmuLaunch {
	/// <summary>
	/// Manage simulator license properties
	/// </summary>
	class LicenseProperties : BasicProperties {
		/// <summary>
		/// License key serial numbr
		/// </summary>
		private uint theSerialNumber;
		/// <summary>
		/// Unit counts are filled only by UpdateLicenseInfo from RpcGetUnits, with kind 0 for CPU
		/// and 1 for memory; available is derived as total minus claimed.
		/// </summary>
		private uint theTotalCPULicense;
		public uint theClaimedCPULicense;
		public uint theAvailableCPULicense;
		public uint theTotalMemoryLicense;
		public uint theClaimedMemoryLicense;
		public uint theAvailableMemoryLicense;
		/// <summary>
		/// These initial values must stay equal to the DefaultValue attributes on Host, Port, User
		/// and Password, because the property grid compares against those attributes to decide
		/// whether a value has been changed.
		/// </summary>
		private string theHost = "localhost";
		private UInt16 thePort = 19992;
		private string theUser = "user0";
		private string thePassword = "default";
		/// <summary>
		/// Human-readable result of the last update: "unconnected" after a reset, then replaced by
		/// the login result or by text chosen from the exception that was caught.
		/// </summary>
		public string theAccessStatus = "unknown";
		/// <summary>
		/// License expiration date
		/// </summary>
		[Category("License Server Information"), Description("Expiration Date"),
		ReadOnly(true), Browsable(false)]
		public DateTime theExpDate = DateTime.MinValue;
		/// <summary>
		/// Text description to express expiration information
		/// </summary>
		private string theExpInfo = "unavailable";
		/// <summary>
		/// -1 means unavailable or no limit, and it stays -1 whenever the server query fails.
		/// </summary>
		public int theRuntimeLimit;

		/// <summary>
		/// The SystemInfo supplies the version sent in the product check and the required unit
		/// counts shown under License Requirements.
		/// </summary>
		public LicenseProperties(SystemInfo info) {
			theSystemInfo = info;
		}

		/// <summary>
		/// The base update runs first, and every call then makes a new network round trip to the
		/// license server.
		/// </summary>
		public override void Update() {
			base.Update();
			UpdateLicenseInfo();
		}

		/// <summary>
		/// Clearing everything first means a failed or partial update never shows values left over
		/// from an earlier successful one.
		/// </summary>
		private void ResetLicenseInfo() {
			theAccessStatus = "unconnected";
			theSerialNumber = 0;
			theExpInfo = "unavailable";
			theExpDate = DateTime.MinValue;
			theTotalCPULicense = 0;
			theClaimedCPULicense = 0;
			theAvailableCPULicense = 0;
			theTotalMemoryLicense = 0;
			theClaimedMemoryLicense = 0;
			theAvailableMemoryLicense = 0;
			theRuntimeLimit = -1;
		}

		private void UpdateLicenseInfo() {
			ResetLicenseInfo();
			SslClient client = new SslClient();
			try {
				client.Host = theHost;
				client.Port = thePort;
				client.Open();
				// On a nonzero login status the method returns at once; the finally block still
				// closes the client, and all other fields keep their reset values.
				uint status = client.RpcLogin(theUser, thePassword);
				if (status != 0) {
					theAccessStatus = "login failed";
					return;
				}
				theAccessStatus = "connected successfully";
				uint sn;
				status = client.RpcGetSN(out sn);
				if (status == 0) {
					theSerialNumber = sn;
				}
				status = client.RpcCheckProduct(1,
					theSystemInfo.VMInfo.NumericVersion);
				uint expDate;
				status = client.RpcGetExpDate(out expDate);
				if (status == 0) {
					// A zero expiration value means the license has no expiration date.
					if (expDate == 0) theExpInfo = "none";
					else {
						// Convert back to Date
						int year = (int)(expDate >> 16), month = (int)((expDate >> 8) & 0xff), day = (int)(expDate & 0xff);
						// The packed value holds the year in the upper 16 bits, the month in bits
						// 8 to 15 and the day in the low 8 bits. A month or day out of range makes
						// this constructor throw, which the general catch reports as "connection
						// failed", skipping the remaining queries.
						DateTime expdate = new DateTime(year, month, day);
						theExpDate = expdate;
						theExpInfo = expdate.ToString();
					}
				} else {
					theExpInfo = "unavailable";
				}
				int runtimeLimit;
				status = client.RpcGetRuntimeLimit(out runtimeLimit);
				if (status == 0) {
					theRuntimeLimit = runtimeLimit;
				}
				uint cpuTotalUnits, cpuClaimedUnits;
				status = client.RpcGetUnits(0, out cpuTotalUnits, out cpuClaimedUnits);
				if (status == 0) {
					theTotalCPULicense = cpuTotalUnits;
					theClaimedCPULicense = cpuClaimedUnits;
					// For example, 8 total and 3 claimed units leave 5 available.
					theAvailableCPULicense = cpuTotalUnits - cpuClaimedUnits;
				}
				uint memTotalUnits, memClaimedUnits;
				status = client.RpcGetUnits(1, out memTotalUnits, out memClaimedUnits);
				if (status == 0) {
					theTotalMemoryLicense = memTotalUnits;
					theClaimedMemoryLicense = memClaimedUnits;
					theAvailableMemoryLicense = memTotalUnits - memClaimedUnits;
				}
			} catch (AuthenticationException) {
				// The specific handlers must precede the general Exception handler, or the
				// compiler rejects them as unreachable.
				theAccessStatus = "authentication failed";
			} catch (TimeoutException) {
				theAccessStatus = "connection timed out";
			} catch (Exception) {
				theAccessStatus = "connection failed";
			} finally {
				// Runs after a normal finish, after the early return on a failed login, and after
				// any caught exception.
				client.Close();
			}
		}

		#region Access Information
		/// <summary>
		/// IP address
		/// </summary>
		[Category("License Server Access"), Description("IP address of the network host."),
		DefaultValue("localhost"), DisplayName("Host")]
		public String Host {
			get { return theHost; }
			// A changed host or port takes effect only on the next Update, since the connection is
			// opened anew there.
			set { theHost = value; }
		}
		/// <summary>
		/// Communiction port number
		/// </summary>
		[Category("License Server Access"), Description("Port to connect on the server."),
		DefaultValue((UInt16)19992)]
		public UInt16 Port {
			// The cast makes the attribute's default a UInt16, so it compares equal to this
			// property's value; without it the attribute would hold an int.
			get { return thePort; }
			set { thePort = value; }
		}
		/// <summary>
		/// Username login property
		/// </summary>
		[Category("License Server Access"), Description("Username used to log on to the license server."),
		DefaultValue("user0")]
		public string User {
			get { return theUser; }
			set { theUser = value; }
		}
		/// <summary>
		/// Login password
		/// </summary>
		[Category("License Server Access"), Description("Password used to log on to the license server."),
		DefaultValue("default")]
		public string Password {
			get { return thePassword; }
			set { thePassword = value; }
		}
		/// <summary>
		/// Access status
		/// </summary>
		[Category("License Server Access"), Description("License Server Access Status"),
		Browsable(true), ReadOnly(true), DisplayName("Access Status")]
		public string AccessStatus {
			// Read-only in the grid; reflects the outcome of the most recent Update.
			get { return theAccessStatus; }
		}
		#endregion // Access status

		#region Requirements
		/// <summary>
		/// Required CPU Licenses
		/// </summary>
		[Category("License Requirements"), Description("Required CPU License Units."),
		ReadOnly(true), DisplayName("CPU Units")]
		public UInt64 RequiredCPUUnits {
			// Read directly from the SystemInfo passed to the constructor, not from the license
			// server.
			get { return theSystemInfo.RequiredCPULicense; }
		}
		/// <summary>
		/// Required memory licenses
		/// </summary>
		[Category("License Requirements"), Description("Required Memory License Units."),
		ReadOnly(true), DisplayName("Memory Units.")]
		public UInt64 RequiredMemoryUnits {
			get { return theSystemInfo.RequiredMemoryLicense; }
		}
		#endregion // Requirements

		#region Server Information
		[Category("License Server Information"), Description("License Key Serial Number. Zero means not available or not applicable." +
		"The serial number shall be reported by license key update requests."),
		ReadOnly(true), DisplayName("Serial Number")]
		/// <summary>
		/// License Server Serial Number
		/// </summary>
		public uint SerialNumber {
			// Zero when the serial number query failed or the server was not reached.
			get { return theSerialNumber; }
		}

		/// <summary>
		/// License Expiration Date short description
		/// </summary>
		[Category("License Server Information"), Description("Expiration Date Information"),
		ReadOnly(true), Browsable(true), DisplayName("Expiration Date")]
		public string ExpInfo {
			// "none" when the server reports no expiration, "unavailable" when it could not be
			// read, otherwise the DateTime text; the parsed value is kept in theExpDate, which is
			// hidden from the grid.
			get { return theExpInfo; }
		}

		[Category("License Server Information"), Description("Total CPU License Units available on the server"),
		ReadOnly(true), Browsable(true), DisplayName("Total CPU License Units")]
		public uint TotalCPULicense {
			get { return theTotalCPULicense; }
		}

		[Category("License Server Information"), Description("CPU License Units claimed on the server"),
		ReadOnly(true), Browsable(true), DisplayName("Claimed CPU License Units")]
		public uint ClaimedCPULicense {
			get { return theClaimedCPULicense; }
		}

		[Category("License Server Information"), Description("CPU License Units currently available on the server"),
		ReadOnly(true), Browsable(true), DisplayName("Avaliable CPU License Units")]
		public uint AvailableCPULicense {
			// Derived during UpdateLicenseInfo, not by the server.
			get { return theAvailableCPULicense; }
		}

		[Category("License Server Information"), Description("Total Memory License Units available on the server"),
		ReadOnly(true), Browsable(true), DisplayName("Total Memory License Units")]
		public uint TotalMemoryLicense {
			get { return theTotalMemoryLicense; }
		}

		[Category("License Server Information"), Description("Memory License Units claimed on the server"),
		ReadOnly(true), Browsable(true), DisplayName("Claimed Memory License Units")]
		public uint ClaimedMemoryLicense {
			get { return theClaimedMemoryLicense; }
		}

		[Category("License Server Information"), Description("Memory License Units currently available on the server"),
		ReadOnly(true), Browsable(true), DisplayName("Avaliable Memory License Units")]
		public uint AvailableMemoryLicense {
			// Derived during UpdateLicenseInfo as total minus claimed memory units.
			get { return theAvailableMemoryLicense; }
		}

		[Category("License Server Information"), Description("A number of hours the application can run " +
		"(-1 means unavailable or no limit)"), ReadOnly(true), Browsable(true), DisplayName("Runtime limit")]
		public int RuntimeLimit {
			// Reported in hours, per the description attribute; -1 after any reset or failed
			// query.
			get { return theRuntimeLimit; }
		}
		#endregion // Server Information
	}
}
