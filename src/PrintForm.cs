/*
 * Runs a tray-resident WebSocket print service. The constructor reads the port and boot-up flag
 * from an ini file and starts the server. Each non-ping message is shown in the JSON box and
 * turned into a report on its own STA thread, and a SEND_SUCCESS result is broadcast to every
 * connected session. The tool buttons rerun the same pipeline from the JSON box, with the action
 * chosen by the shared type field. Starting the server also runs a licence check that matches a
 * decrypted licence file against hashes of this machine's CPU, MAC and disk IDs.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing.Printing;
using System.IO;
using System.Management;
using System.Net.Sockets;
using System.Threading;
using System.Web.Security;
using System.Windows.Forms;
using AutoUpdaterDotNET;
using FastReport;
using brateRix.common;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using belridex.Resources;
using SuperSocket.SocketBase.Config;
using SuperSocket.WebSocket;

namespace brateRix {
	public partial class PrintForm : Form {
		/// <summary>
		/// Becomes true only after both Setup and Start succeed; the socket button uses it to
		/// choose between starting and stopping.
		/// </summary>
		private bool isStart;
		/// <summary>
		/// Set only when every check in InitRegedit passes.
		/// </summary>
		private bool isLic;
		private WebSocketServer server;
		private string version = System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.ToString();
		/// <summary>
		/// Written by the tool buttons and read by tools_print on a new thread: 1 preview, 2 silent
		/// print, 3 design, any other value print.
		/// </summary>
		private int type = 1;
		/// <summary>
		/// Port is overwritten with the parsed textbox value before each Setup; MaxRequestLength
		/// caps the size of a single incoming message.
		/// </summary>
		private ServerConfig _serverConfig = new ServerConfig {
			Name = "belridex",
			MaxConnectionNumber = 10000,
			Mode = SuperSocket.SocketBase.SocketMode.Tcp,
			Port = 0,
			ClearIdleSession = false,
			ClearIdleSessionInterval = 120,
			ListenBacklog = 10,
			ReceiveBufferSize = 64 * 1024,
			SendBufferSize = 64 * 1024,
			KeepAliveInterval = 1,
			KeepAliveTime = 60,
			SyncSend = false,
			MaxRequestLength = 602000
		};
		/// <summary>
		/// The order matters: the port must be in tB_port before the simulated click, because that
		/// click starts the server by parsing it.
		/// </summary>
		public PrintForm() {
			InitializeComponent();
			tB_port.Text = IniFile.IniReadValue("ServerConfig", "Port");
			appSetting.AutoStart(Convert.ToBoolean(IniFile.IniReadValue("ServerConfig", "BootUp")));
			getSetting();
			btn_socket_Click(btn_socket, new EventArgs());
			getPrinters();
		}

		private void btn_socket_Click(object sender, EventArgs e) {
			try {
				int port = 0;
				// The port text has to parse as an int before either branch runs, so stopping also
				// needs a numeric port.
				if (!Int32.TryParse(tB_port.Text, out port)) {
					SetMsgText("请填写正确的端口号");
					return;
				}
				if (isStart) {
					btn_socket.Text = "启动";
					isStart = false;
					server.Stop();
					SetMsgText("WebSocket已停止");
				}
				else {
					// A new server with freshly attached handlers is built on every start, so a
					// stopped instance is never restarted.
					loadSocket();
					_serverConfig.Port = port;
					if (server.Setup(_serverConfig) && server.Start()) {
						// The port is saved to the ini only after a successful start, so a failing
						// port is never persisted.
						IniFile.IniWriteValue("ServerConfig", "Port", port.ToString());
						btn_socket.Text = "停止";
						isStart = true;
						nfi_jalvalin.ShowBalloonTip(5000, "提示", "简单打印启动成功！", ToolTipIcon.Info);
						this.SetMsgText(InitRegedit());
						// The machine code is three 16-character hashes joined by '-', which makes
						// 50 characters.
						this.SetMsgText("WebSocket启动成功\n" + md5(_computer.CpuID, 16)+"-"+md5(_computer.MacAddress, 16)+"-"+md5(_computer.DiskID, 16));
					}
				}
			}
			catch (Exception ex) {
				SetMsgText("系统错误请联系服务商：" + ex.Message);
			}
		}

		/// <summary>
		/// Each tool button sets type and then starts tools_print on a new STA thread, which is
		/// where the value is read.
		/// </summary>
		private void btn_Design_Click(object sender, EventArgs e) {
			type=3;
			Thread t = new Thread(new ThreadStart(tools_print));
			t.SetApartmentState(ApartmentState.STA);
			t.Start();
		}
		private void btn_Show_Click(object sender, EventArgs e) {
			type=1;
			Thread t = new Thread(new ThreadStart(tools_print));
			t.SetApartmentState(ApartmentState.STA);
			t.Start();
		}
		private void btn_Print_Click(object sender, EventArgs e) {
			type=2;
			Thread t = new Thread(new ThreadStart(tools_print));
			t.SetApartmentState(ApartmentState.STA);
			t.Start();
		}
		/// <summary>
		/// Formats the box by round-tripping it through an object and writing it back with 4-space
		/// indents. A null result leaves the text untouched, and parse errors are only logged.
		/// </summary>
		private void btn_json_Click(object sender, EventArgs e) {
			try {
				JsonSerializer serializer = new JsonSerializer();
				JsonTextReader reader = new JsonTextReader(new StringReader(GetJsonText(rTB_json)));
				object jsonObj = serializer.Deserialize(reader);
				if (jsonObj != null) {
					StringWriter stringWriter = new StringWriter();

					JsonTextWriter jsonWrite = new JsonTextWriter(stringWriter) {
						Formatting = Formatting.Indented,
						Indentation = 4,
						IndentChar = ' '
					};
					serializer.Serialize(jsonWrite, jsonObj);
					SetJsonText(stringWriter.ToString());
				}
			}
			catch (Exception) {
				SetMsgText("错误：请填写正确的JSON字符串");
			}

		}

		/// <summary>
		/// The settings and tools panels are mutually exclusive. Opening settings first shrinks the
		/// width by 338 if tools are open. The 338 and 211 deltas must match btn_tools_Click so
		/// that toggling returns the form to its base size.
		/// </summary>
		private void btn_Setting_Click(object sender, EventArgs e) {
			if (!isSettingShow) {
				if (isToolsShow) {
					this.FindForm().Width -= 338;
					btn_tools.Text = "工具OFF";
					isToolsShow = false;
				}
				this.FindForm().Height += 211;
				isSettingShow = true;
				btn_Setting.Text = "设置 ON";
			}
			else {
				this.FindForm().Height -= 211;
				btn_Setting.Text = "设置OFF";
				isSettingShow = false;
			}
		}

		private void btn_tools_Click(object sender, EventArgs e) {
			if (!isToolsShow) {
				if (isSettingShow) {
					this.FindForm().Height -= 211;
					btn_Setting.Text = "设置OFF";
					isSettingShow = false;
				}
				this.FindForm().Width += 338;
				btn_tools.Text = "工具 ON";
				isToolsShow = true;
			}
			else {
				this.FindForm().Width -= 338;
				btn_tools.Text = "工具OFF";
				isToolsShow = false;
			}
		}

		private void btn_save_Click(object sender, EventArgs e) {
			IniFile.IniWriteValue("ServerConfig", "BootUp", cB_BootUp.Checked.ToString());
			appSetting.AutoStart(cB_BootUp.Checked);
		}

		/// <summary>
		/// Reloads the checkbox from the ini and discards unsaved changes.
		/// </summary>
		private void btn_Reset_Click(object sender, EventArgs e) {
			getSetting();
		}

		private void PrintForm_Resize(object sender, EventArgs e) {
			if (this.WindowState == FormWindowState.Minimized) {
				this.Hide();
			}
		}

		/// <summary>
		/// A user close only hides the form to the tray. Application.Exit from the tray menu raises
		/// a different CloseReason, so that close is not cancelled.
		/// </summary>
		private void PrintForm_FormClosing(object sender, FormClosingEventArgs e) {
			if (e.CloseReason == CloseReason.UserClosing) {
				e.Cancel = true;
				this.WindowState = FormWindowState.Minimized;
				this.Hide();
			}
		}

		private void nfi_jalvalin_DoubleClick(object sender, EventArgs e) {
			this.Show();
			this.WindowState = FormWindowState.Normal;
			this.Focus();
		}

		private void tsm_exit_Click(object sender, EventArgs e) {
			Application.Exit();
		}

		private void loadSocket() {
			server = new WebSocketServer();
			server.NewSessionConnected += server_NewSessionConnected;
			server.NewMessageReceived += server_NewMessageReceived;
			server.SessionClosed += server_SessionClosed;
		}

		/// <summary>
		/// "ping" gets "pong" and stops there. Any other text is acknowledged with its character
		/// count, shown in the JSON box and printed.
		/// </summary>
		void server_NewMessageReceived(WebSocketSession session, string value) {

			if (value == "ping") {
				session.Send("pong");
				this.SetMsgText(session.SessionID + " 心跳检测");
				return;
			}
			
			string startMsg = "Received SUCCESS " + HumanReadableFilesize(value.Length);
			session.Send(startMsg);
			this.SetMsgText(startMsg);

			this.SetJsonText(value);
			// STA apartment, because WinForms UI opened on this thread requires it.
			Thread t = new Thread(new ParameterizedThreadStart(print));
			t.SetApartmentState(ApartmentState.STA);
			t.Start(value);
		}

		/// <summary>
		/// The list is locked because the session callbacks and SendAll can run on different socket
		/// threads. The welcome goes to every session, including the new one.
		/// </summary>
		void server_NewSessionConnected(WebSocketSession session) {
			lock (sessionList) sessionList.Add(session);
			string msg = "Welcome " + session.SessionID;
			this.SendAll(msg);
			this.SetMsgText("发送消息：" + msg);
		}

		void server_SessionClosed(WebSocketSession session, SuperSocket.SocketBase.CloseReason value) {
			string msg = string.Format("断开连接 {0}", value);
			lock (sessionList) sessionList.Remove(session);
			this.SendAll(msg);
			this.SetMsgText(msg);
		}

		void SendTo(string sessionID, string msg) {
			server.GetSessionByID(sessionID).Send(msg);
			this.SetMsgText("发送消息：" + msg);
		}

		void SendAll(string msg) {
			lock (sessionList) sessionList.ForEach(o => o.Send(msg));
		}

		/// <summary>
		/// Expects a "setting" table with at least one row. With no taskid column, a GUID in "N"
		/// format (32 hex digits) is used instead. Success is broadcast to all sessions once
		/// RunReport returns, while exceptions are only logged locally.
		/// </summary>
		void print(object json) {
			try {
				DataSet myset = baseReport.CreateDataSet((string)json);
				string taskid = myset.Tables["setting"].Columns.Contains("taskid") ? myset.Tables["setting"].Rows[0]["taskid"].ToString() : Guid.NewGuid().ToString("N");
				baseReport.RunReport(myset, printFinish);
				this.SendAll("{\"taskid\":\"" + taskid + "\",\"msg\":\"SEND_SUCCESS\"}");
				this.SetMsgText("{\"taskid\":\"" + taskid + "\",\"msg\":\"SEND_SUCCESS\"}");
			}
			catch (Exception ex) {
				this.SetMsgText("系统错误：" + ex.Message);
			}
		}

		/// <summary>
		/// Works like print, but reads the JSON from the box through GetJsonText and overwrites the
		/// action column in row 0 according to type.
		/// </summary>
		public void tools_print() {
			try {
				DataSet myset = baseReport.CreateDataSet(GetJsonText(rTB_json));
				string taskid = myset.Tables["setting"].Columns.Contains("taskid") ? myset.Tables["setting"].Rows[0]["taskid"].ToString() : Guid.NewGuid().ToString("N");
				switch (type) {
					case 1:
						myset.Tables["setting"].Rows[0]["action"] = "preview";
						break;
					case 2:
						myset.Tables["setting"].Rows[0]["action"] = "silentprint";
						break;
					case 3:
						myset.Tables["setting"].Rows[0]["action"] = "design";
						break;
					default:
						myset.Tables["setting"].Rows[0]["action"] = "print";
						break;
				}
				baseReport.RunReport(myset, printFinish);
				this.SendAll("{\"taskid\":\"" + taskid + "\",\"msg\":\"SEND_SUCCESS\"}");
				this.SetMsgText("{\"taskid\":\"" + taskid + "\",\"msg\":\"SEND_SUCCESS\"}");
			}
			catch (Exception ex) {
				this.SetMsgText("系统错误：" + ex.Message);
			}
		}

		void printFinish(object sender, EventArgs e) {
		}

		/// <summary>
		/// Prepends a timestamped entry followed by a separator, so the newest message appears at
		/// the top. Worker-thread callers are marshalled through Invoke.
		/// </summary>
		void SetMsgText(string text) {
			if (rTB_msg.InvokeRequired) {
				var a = new SetTextCallBack(SetMsgText);
				this.Invoke(a, new object[] { text });
			}
			else {
				rTB_msg.Text = DateTime.Now.ToString("MM/dd HH:mm:ss \n")+text + "\n======================\n" + rTB_msg.Text;
			}
		}
		void SetJsonText(string text) {
			if (rTB_json.InvokeRequired) {
				var a = new SetTextCallBack(SetJsonText);
				this.Invoke(a, new object[] { text });
			}
			else {
				rTB_json.Text = text;
			}
		}

		/// <summary>
		/// BeginInvoke followed immediately by EndInvoke blocks the worker until the UI thread has
		/// read the text.
		/// </summary>
		string GetJsonText(RichTextBox rtb) {
			if (rtb.InvokeRequired) {
				GetTextCallBack cd = new GetTextCallBack(GetJsonText);
				IAsyncResult m = rtb.BeginInvoke(cd, new object[] { rtb });
				return (string)rtb.EndInvoke(m);
			}
			else
				return rtb.Text;
		}

		void getSetting() {
			cB_BootUp.Checked = Convert.ToBoolean(IniFile.IniReadValue("ServerConfig", "BootUp"));
		}

		/// <summary>
		/// Reads the default printer name from a fresh PrintDocument, lists every installed printer
		/// and selects the default. Enumeration errors are swallowed.
		/// </summary>
		void getPrinters() {
			// 获取当前机器所有可用的打印机列表  
			PrintDocument pd = new PrintDocument();
			string sDefaultPrint = pd.PrinterSettings.PrinterName;
			lb_printers.Text = sDefaultPrint;
			try {
				foreach (String fPrinterName in PrinterSettings.InstalledPrinters) {
					lb_printers.Items.Add(fPrinterName);
					if (fPrinterName == sDefaultPrint) {
						lb_printers.SelectedIndex = lb_printers.Items.IndexOf(fPrinterName);
					}
				}
			}
			catch (Exception) {
			}
		}

		/// <summary>
		/// Appends the assembly version to the launcher group title and starts hidden in the tray.
		/// </summary>
		private void PrintForm_Load(object sender, EventArgs e) {
			groupBox2.Text += "(" + version + ")";
			this.Hide();
		}

		private void btn_clear_Click(object sender, EventArgs e) {
			rTB_msg.Text = "";
		}





		/// <summary>
		/// Divides by 1024 until the value is below 1024 and then rounds. For example, 1536 becomes
		/// 1.5 with i=1, which rounds to "2KB".
		/// </summary>
		static string HumanReadableFilesize(double size) {
			String[] units = new String[] { "B", "KB", "MB", "GB", "TB", "PB" };
			double mod = 1024.0;
			int i = 0;
			while (size >= mod) {
				size /= mod;
				i++;
			}
			return Math.Round(size) + units[i];
		}

		#region computer info
		/// <summary>
		/// Static and shared by all socket callbacks; every access is locked on the list itself.
		/// </summary>
		public static List<WebSocketSession> sessionList = new List<WebSocketSession>();   
		private bool isSettingShow;
		private bool isToolsShow;

		private void online_update_Click(object sender, EventArgs e) {
			AutoUpdater.Start("https://print-vendor.example/belridex/updates/AutoUpdater.php?code=" + md5(_computer.CpuID, 16) + "-" + md5(_computer.MacAddress, 16) + "-" + md5(_computer.DiskID, 16));
		}
		Computer _computer = new Computer();
		/// <summary>
		/// With code 16, the 32-character hex MD5 is lowercased and characters 8 to 23 are kept,
		/// giving 16 characters. Any other code returns all 32.
		/// </summary>
		public string md5(string str, int code) {
			if (code == 16) {
				return FormsAuthentication.HashPasswordForStoringInConfigFile(str, "MD5").ToLower().Substring(8, 16);
			}
			else {
				return FormsAuthentication.HashPasswordForStoringInConfigFile(str, "MD5").ToLower();
			}
		}
		private delegate void SetTextCallBack(string text);
		public delegate string GetTextCallBack(RichTextBox rtb);



		/// <summary>
		/// Requests a licence when the file is missing or does not split into four parts. Otherwise
		/// the decrypted parts are compared in order with the CPU hash, MAC hash, disk hash and
		/// expiry, and the first mismatch returns a status message.
		/// </summary>
		public string InitRegedit() {
			string license = "http://print-vendor.example/belridex/updates/AutoLic.php?code=" + md5(_computer.CpuID, 16) + "-" + md5(_computer.MacAddress, 16) + "-" + md5(_computer.DiskID, 16);
			string lic = Application.StartupPath + "\\\\Resources\\\\belridex.lic";
			if (!System.IO.File.Exists(lic)) {
				AutoUpdater.Start(license);
				return "自动获取授权";
			}

			string CPrivateKey = Resource.publicKey;//解密公钥
			#region 校验
			string content = System.IO.File.ReadAllText(lic);//解密内容
			string simple = RSAPcks12Helper.DecryptWithPublicKey(CPrivateKey, content, "UTF-8", "RSA/ECB/PKCS1Padding");
			string[] arr = simple.Split('-');
			if (arr.Length != 4 || arr == null) {
				AutoUpdater.Start(license);
				return "自动获取授权";
			}
			// Only a CPU mismatch requests a new licence; MAC and disk mismatches just return a
			// message.
			if (arr[0] != md5(_computer.CpuID, 16)) {
				AutoUpdater.Start(license);
				return "注册机器与本机不一致,请联系管理员！(1001)";
			}
			if (arr[1] != md5(_computer.MacAddress, 16)) {
				return "注册机器与本机不一致,请联系管理员！(1002)";
			}
			if (arr[2] != md5(_computer.DiskID, 16)) {
				return "注册机器与本机不一致,请联系管理员！(1003)";
			}
			string time = DateTime.Now.ToString("yyyyMMdd");
			// Both dates are compared as yyyyMMdd integers, so the expiry day itself still passes
			// because the difference is 0.
			if (Convert.ToInt32(arr[3]) - Convert.ToInt32(time) < 0) {
				return "授权过期，请联系管理员(www.print-vendor.example)";
			}
			isLic = true;
			this.Text = "打印服务-正式版";
			return "正式版运行中";
			#endregion
		}
		#endregion

		/// <summary>
		/// Opens the default browser on the debug page with this machine's code.
		/// </summary>
		private void online_debug_Click(object sender, EventArgs e) {
			System.Diagnostics.Process.Start("http://www.print-vendor.example/wstest.html?code=" + md5(_computer.CpuID, 16) + "-" + md5(_computer.MacAddress, 16) + "-" + md5(_computer.DiskID, 16));
		}
	}
}
