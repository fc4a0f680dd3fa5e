// Stand-in for AutoUpdater.NET, which no registry here serves. Only AutoUpdater.Start.
// The vendor's update and licence servers are not rebuilt: where nothing answers, nothing is shown.
using System;
using System.Diagnostics;
using System.Net;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using System.Xml.Linq;

namespace AutoUpdaterDotNET {
	public static class AutoUpdater {
		/// <summary>Fetches the update XML (&lt;item&gt;&lt;version/&gt;&lt;url/&gt;&lt;/item&gt;) and offers a newer version.</summary>
		public static void Start(string appCast) {
			new Thread(() => {
				try {
					XElement item = XDocument.Parse(new WebClient().DownloadString(appCast)).Root;
					Version current = Assembly.GetEntryAssembly().GetName().Version;
					if (new Version((string)item.Element("version")) > current
						&& MessageBox.Show("有新版本 " + (string)item.Element("version") + "，是否下载？", "在线升级", MessageBoxButtons.YesNo) == DialogResult.Yes)
						Process.Start((string)item.Element("url"));
				}
				catch (Exception) {
				}
			}) { IsBackground = true }.Start();
		}
	}
}
