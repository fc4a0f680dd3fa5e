/*
 * Exercises the running PrintForm end to end through the shared fixture. It covers start-up state,
 * the INI file, the licence check, RSA block decryption, WebSocket clients that ping and send
 * print jobs, the start/stop button with port checks, printing to PDF, the JSON tools, start at
 * boot and hiding to the tray. Print jobs come from example/job.json, with the template path made
 * absolute and "Pear" replaceable, so each printout can be told apart.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Net.WebSockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using brateRix.common;
using Microsoft.Win32;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Crypto.Generators;
using Org.BouncyCastle.Security;
using Org.BouncyCastle.X509;
using Xunit;

namespace brateRix.Tests {
	[Collection("form")]
	public class PrintFormTests {
		private readonly FormFixture app;
		/// <summary>
		/// Read anew on each use, so it follows a port the form has saved to Setting.ini.
		/// </summary>
		private string port => IniFile.IniReadValue("ServerConfig", "Port");

		public PrintFormTests(FormFixture app) {
			this.app = app;
		}

		static ClientWebSocket Connect(string port) {
			ClientWebSocket ws = new ClientWebSocket();
			// Waits at most ten seconds. A refused connection surfaces as an exception from Wait,
			// which the stop test expects.
			ws.ConnectAsync(new Uri("ws://127.0.0.1:" + port + "/"), CancellationToken.None).Wait(10000);
			return ws;
		}

		static string Receive(ClientWebSocket ws) {
			// Joins a message's frames into one 8 KB buffer before decoding it as UTF-8.
			byte[] buffer = new byte[8192];
			int length = 0;
			WebSocketReceiveResult r;
			do {
				r = ws.ReceiveAsync(new ArraySegment<byte>(buffer, length, buffer.Length - length), CancellationToken.None).Result;
				length += r.Count;
			} while (!r.EndOfMessage);
			return Encoding.UTF8.GetString(buffer, 0, length);
		}

		static void Send(ClientWebSocket ws, string text) {
			ws.SendAsync(new ArraySegment<byte>(Encoding.UTF8.GetBytes(text)), WebSocketMessageType.Text, true, CancellationToken.None).Wait();
		}

		static string Job(string pear) {
			// Uses an absolute template path with forward slashes, so the JSON string needs no
			// backslash escapes. Every "Pear" becomes the caller's text.
			return File.ReadAllText("example/job.json").Replace("example/example.frx", Path.GetFullPath("example/example.frx").Replace("\\", "/")).Replace("Pear", pear);
		}

		[Fact]
		public void StartReadsIniPortListsPrintersAndTellsLicence() {
			Assert.Equal(port, app.On(() => app.Field<TextBox>("tB_port").Text));
			Assert.Contains("WebSocket启动成功", app.Log);
			Assert.Contains("自动获取授权", app.Log);
			// The form is expected to start hidden, with the printer named PDF selected.
			Assert.Equal("PDF", app.On(() => (string)app.Field<ListBox>("lb_printers").SelectedItem));
			Assert.False(app.On(() => app.Form.Visible));
		}

		[Fact]
		public void IniFileWritesAndReadsBack() {
			IniFile.IniWriteValue("Test", "Key", "a=b");
			Assert.Equal("a=b", IniFile.IniReadValue("Test", "Key"));
			Assert.Equal("", IniFile.IniReadValue("Test", "Missing"));
			// Relies on BootUp being saved as False, which the boot test also leaves behind.
			Assert.Equal("False", IniFile.IniReadValue("ServerConfig", "BootUp"));
		}

		[Fact]
		public void LicenceCheckRefusesMissingAndBadFile() {
			string lic = Path.Combine(Application.StartupPath, "Resources", "belridex.lic");
			File.Delete(lic);
			// With no licence file, InitRegedit returns the text asking for an automatic licence.
			Assert.Equal("自动获取授权", app.On(() => app.Form.InitRegedit()));
			Directory.CreateDirectory(Path.GetDirectoryName(lic));
			// Valid Base64 that is not a ciphertext must make InitRegedit throw and leave isLic
			// false.
			File.WriteAllText(lic, Convert.ToBase64String(Encoding.UTF8.GetBytes("not a licence")));
			try {
				Assert.ThrowsAny<Exception>(() => app.On(() => app.Form.InitRegedit()));
				Assert.False(app.Field<bool>("isLic"));
			}
			finally {
				File.Delete(lic);
			}
		}

		[Fact]
		public void RsaDecryptsWhatThePrivateKeyEncryptedBlockByBlock() {
			RsaKeyPairGenerator generator = new RsaKeyPairGenerator();
			// A 512-bit key gives 64-byte blocks. PKCS#1 padding allows at most 64 - 11 = 53
			// plaintext bytes per block. The 66-byte plaintext is therefore encrypted as 50 + 16
			// bytes, giving 128 bytes that must be cut back into two blocks.
			generator.Init(new KeyGenerationParameters(new SecureRandom(), 512));
			AsymmetricCipherKeyPair pair = generator.GenerateKeyPair();
			IBufferedCipher cipher = CipherUtilities.GetCipher("RSA/ECB/PKCS1Padding");
			cipher.Init(true, pair.Private);
			byte[] plain = Encoding.UTF8.GetBytes("cpu1234567890abc-mac1234567890abc-disk234567890abc-20991231-打印");
			byte[] encrypted = cipher.DoFinal(plain, 0, 50).Concat(cipher.DoFinal(plain, 50, plain.Length - 50)).ToArray();
			string publicKey = Convert.ToBase64String(SubjectPublicKeyInfoFactory.CreateSubjectPublicKeyInfo(pair.Public).GetEncoded());
			Assert.Equal(Encoding.UTF8.GetString(plain), RSAPcks12Helper.DecryptWithPublicKey(publicKey, Convert.ToBase64String(encrypted), "UTF-8", "RSA/ECB/PKCS1Padding"));
		}

		[Fact]
		public void WebPageClientsGetWelcomePongAndPrintResults() {
			using (ClientWebSocket a = Connect(port)) {
				// Each new client is welcomed, and clients already connected get the newcomer's
				// welcome too, so a receives b's.
				Assert.StartsWith("Welcome ", Receive(a));
				ClientWebSocket b = Connect(port);
				string welcomeB = Receive(b);
				Assert.Equal(welcomeB, Receive(a));
				Send(a, "ping");
				Assert.Equal("pong", Receive(a));
				string job = Job("Pear");
				Send(a, job);
				// The sender is first acknowledged with the job's Length, which counts chars, not
				// UTF-8 bytes.
				Assert.Equal("Received SUCCESS " + job.Length + "B", Receive(a));
				Assert.Equal("{\"taskid\":\"example-1\",\"msg\":\"SEND_SUCCESS\"}", Receive(a));
				// The print result, keyed by the job's taskid, goes to every connected client, not
				// only the sender.
				Assert.Equal("{\"taskid\":\"example-1\",\"msg\":\"SEND_SUCCESS\"}", Receive(b));
				Assert.Equal(job, app.On(() => app.Field<RichTextBox>("rTB_json").Text));
				b.CloseAsync(WebSocketCloseStatus.NormalClosure, "", CancellationToken.None).Wait();
				// b's close is announced to a together with the close reason.
				Assert.Equal("断开连接 ClientClosing", Receive(a));
			}
			// pages that connect and print at the same moment: each is welcomed and each job printed once, under its own taskid
			Func<string, int> count = text => app.Log.Split(new[] { text }, StringSplitOptions.None).Length - 1;
			// count tallies occurrences in the whole log, so a baseline is taken before each
			// burst.
			int welcomes = count("发送消息：Welcome");
			ClientWebSocket[] pages = Enumerable.Range(0, 10).Select(i => new ClientWebSocket()).ToArray();
			Task.WaitAll(pages.Select(p => p.ConnectAsync(new Uri("ws://127.0.0.1:" + port + "/"), CancellationToken.None)).ToArray());
			// The welcome log lines are awaited before sending, so each page has a session.
			FormFixture.Until(() => count("发送消息：Welcome") == welcomes + pages.Length, 10);
			// Each page sends a job with its own taskid.
			Parallel.For(0, pages.Length, i => Send(pages[i], Job("Pear").Replace("example-1", "job-" + i)));
			string[] taskids = new string[pages.Length];
			// Results are broadcast, so page 0 alone sees all ten. They arrive mixed with welcomes
			// and acks, which are skipped by looking for "taskid".
			for (int n = 0; n < taskids.Length;) {
				// Each receive runs as a task, so a missing message fails after 30 s instead of
				// hanging.
				Task<string> message = Task.Run(() => Receive(pages[0]));
				Assert.True(message.Wait(30000), "timed out");
				if (message.Result.Contains("taskid"))
					taskids[n++] = message.Result;
			}
			// Both sides are sorted, since results arrive in any order.
			Assert.Equal(pages.Select((p, i) => "{\"taskid\":\"job-" + i + "\",\"msg\":\"SEND_SUCCESS\"}").OrderBy(t => t), taskids.OrderBy(t => t));
			// and are closed at once, as when the browser quits
			int closes = count("断开连接");
			// Abort drops the connection without a close handshake, so the server sees the stream
			// fail.
			foreach (ClientWebSocket p in pages)
				p.Abort();
			FormFixture.Until(() => count("断开连接") == closes + pages.Length, 10);
		}

		[Fact]
		public void StartStopButtonAndBadPort() {
			string old = port;
			// The server runs from start-up, so the first click stops it.
			app.Click("btn_socket_Click");
			Assert.Contains("WebSocket已停止", app.Log);
			Assert.ThrowsAny<Exception>(() => Connect(old));
			// A port that is not a number is refused with a log message.
			app.On(() => app.Field<TextBox>("tB_port").Text = "12a");
			app.Click("btn_socket_Click");
			Assert.Contains("请填写正确的端口号", app.Log);
			// Port 0 lets the OS pick a free port, which busy then holds. Starting there must
			// fail: the button stays on "启动" and Setting.ini keeps the old port.
			TcpListener busy = new TcpListener(IPAddress.Any, 0);
			busy.Start();
			app.On(() => app.Field<TextBox>("tB_port").Text = ((IPEndPoint)busy.LocalEndpoint).Port.ToString());
			app.Click("btn_socket_Click");
			busy.Stop();
			Assert.Equal("启动", app.On(() => app.Field<Button>("btn_socket").Text));
			Assert.Equal(old, port);
			// A neighbouring port starts, is saved and accepts connections. The test then stops
			// and restarts on the old port, so later tests find it.
			app.On(() => app.Field<TextBox>("tB_port").Text = (int.Parse(old) + 1).ToString());
			app.Click("btn_socket_Click");
			Assert.Equal((int.Parse(old) + 1).ToString(), port);
			Assert.Equal(WebSocketState.Open, Connect(port).State);
			app.Click("btn_socket_Click");
			app.On(() => app.Field<TextBox>("tB_port").Text = old);
			app.Click("btn_socket_Click");
			Assert.Equal(old, port);
		}

		[Fact]
		public void ToolsPrintButtonPrintsBothRowsToPdf() {
			string pear = "Pear" + Guid.NewGuid().ToString("N").Substring(0, 8);
			// Start is set a second early, so a file written in the same second as the click still
			// counts.
			DateTime start = DateTime.Now.AddSeconds(-1);
			app.On(() => app.Field<RichTextBox>("rTB_json").Text = Job(pear).Replace("\"silentprint\"", "\"design\""));
			app.Click("btn_Print_Click");
			string pdfDir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), "PDF");
			// Waits up to a minute for a PDF under the profile's PDF folder that is newer than
			// start and holds the suffix.
			FormFixture.Until(() => Directory.Exists(pdfDir) && Directory.GetFiles(pdfDir, "*.pdf").Any(f => File.GetLastWriteTime(f) > start && PdfText(f).Contains(pear)), 60);
			string text = Directory.GetFiles(pdfDir, "*.pdf").Select(PdfText).First(t => t.Contains(pear));
			Assert.Contains("Order A1001", text);
			Assert.Contains("Apple x3", text);
			// Checks that both rows of the rows table were printed.
			Assert.Contains(pear + " x5", text);
		}

		static string PdfText(string pdf) {
			// The "-" argument sends pdftotext's text to stdout. Runs of whitespace are folded to
			// one space so phrases broken across lines still match.
			Process p = Process.Start(new ProcessStartInfo("pdftotext", "\"" + pdf + "\" -") { RedirectStandardOutput = true, UseShellExecute = false });
			string text = p.StandardOutput.ReadToEnd();
			p.WaitForExit();
			return System.Text.RegularExpressions.Regex.Replace(text, @"\s+", " ");
		}

		[Fact]
		public void CreateDataSetMakesATablePerArray() {
			System.Data.DataSet ds = baseReport.CreateDataSet(File.ReadAllText("example/job.json"));
			// Tables come in the order the arrays appear in the JSON.
			Assert.Equal(new[] { "setting", "order", "rows" }, ds.Tables.Cast<System.Data.DataTable>().Select(t => t.TableName));
			Assert.Equal("example-1", ds.Tables["setting"].Rows[0]["taskid"]);
			Assert.Equal(2, ds.Tables["rows"].Rows.Count);
		}

		[Fact]
		public void ToolsRefuseBadJsonAndFormatGoodJson() {
			app.On(() => app.Field<RichTextBox>("rTB_json").Text = "{\"setting\":[{\"action\":");
			app.Click("btn_Print_Click");
			// The print error is polled for rather than read at once.
			FormFixture.Until(() => app.Log.Contains("系统错误："));
			app.Click("btn_json_Click");
			Assert.Contains("错误：请填写正确的JSON字符串", app.Log);
			app.On(() => app.Field<RichTextBox>("rTB_json").Text = "{\"a\":[1]}");
			app.Click("btn_json_Click");
			// Good JSON is re-indented by four spaces. Carriage returns are dropped, so line
			// endings do not matter.
			Assert.Equal("{\n    \"a\": [\n        1\n    ]\n}", app.On(() => app.Field<RichTextBox>("rTB_json").Text).Replace("\r", ""));
		}

		[Fact]
		public void SaveAndResetStartAtBoot() {
			CheckBox bootUp = app.Field<CheckBox>("cB_BootUp");
			try {
				app.On(() => bootUp.Checked = true);
				// Saving writes BootUp to the INI file and adds or removes the brateRix value
				// under the current user's Run key. The finally block puts both back even if an
				// assert fails.
				app.Click("btn_save_Click");
				Assert.Equal("True", IniFile.IniReadValue("ServerConfig", "BootUp"));
				Assert.NotNull(Registry.CurrentUser.OpenSubKey(appSetting.RunKey).GetValue("brateRix"));
			}
			finally {
				app.On(() => bootUp.Checked = false);
				app.Click("btn_save_Click");
			}
			Assert.Equal("False", IniFile.IniReadValue("ServerConfig", "BootUp"));
			Assert.Null(Registry.CurrentUser.OpenSubKey(appSetting.RunKey).GetValue("brateRix"));
			app.On(() => bootUp.Checked = true);
			// Reset drops the unsaved tick, matching the saved False.
			app.Click("btn_Reset_Click");
			Assert.False(app.On(() => bootUp.Checked));
		}

		[Fact]
		public void ClosingHidesToTrayAndDoubleClickRestores() {
			app.Click("nfi_jalvalin_DoubleClick");
			Assert.True(app.On(() => app.Form.Visible));
			// On needs a result, so these lambdas return 0. Closing only hides the form, which is
			// why it is neither visible nor disposed.
			app.On(() => { app.Form.Close(); return 0; });
			Assert.False(app.On(() => app.Form.Visible));
			Assert.False(app.Form.IsDisposed);
			app.Click("nfi_jalvalin_DoubleClick");
			Assert.True(app.On(() => app.Form.Visible));
			// Leaves the form hidden, as it is at start-up.
			app.On(() => { app.Form.Hide(); return 0; });
		}
	}
}
