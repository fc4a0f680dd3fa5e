/*
 * Reads the CPU id, MAC address and disk model through WMI when a Computer is created. A value
 * that cannot be read, or that has no matching instance, becomes "unknow".
 */
using System;
using System.Management;

namespace brateRix.common {
	/// <summary>The machine's ids the licence is bound to, read through WMI.</summary>
	public class Computer {
		public string CpuID = GetId("Win32_Processor", "ProcessorId", null);
		public string MacAddress = GetId("Win32_NetworkAdapterConfiguration", "MacAddress", "IPEnabled");
		public string DiskID = GetId("Win32_DiskDrive", "Model", null);

		static string GetId(string wmiClass, string property, string condition) {
			try {
				foreach (ManagementObject mo in new ManagementClass(wmiClass).GetInstances()) {
					// With a condition, only instances whose condition property is true count, so
					// the MAC comes from the first IP-enabled adapter.
					if (condition == null || (bool)mo[condition])
						return mo[property].ToString();
				}
			}
			catch (Exception) {
			}
			return "unknow";
		}
	}
}
