using Microsoft.Win32;
using System.Windows.Forms;

namespace brateRix.common {
	public static class appSetting {
		public const string RunKey = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Run";

		/// <summary>Starts the program with the user's session (the Run key) or stops doing so.</summary>
		public static void AutoStart(bool isAuto) {
			using (RegistryKey run = Registry.CurrentUser.CreateSubKey(RunKey)) {
				if (isAuto)
					run.SetValue("brateRix", Application.ExecutablePath);
				else
					run.DeleteValue("brateRix", false);
			}
		}
	}
}
