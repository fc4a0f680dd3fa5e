// Stand-in for SuperSocket's WebSocket server, which no registry here serves. Only the members the
// program calls: it listens on the port, answers the WebSocket handshake itself, hands the framing to
// System.Net.WebSockets.WebSocketProtocol, passes on each text message and tells of closed sessions.
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Net.WebSockets;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using SuperSocket.SocketBase;
using SuperSocket.SocketBase.Config;

namespace SuperSocket.SocketBase {
	public enum SocketMode { Tcp }
	public enum CloseReason { ServerShutdown, ClientClosing, ProtocolError }
}

namespace SuperSocket.SocketBase.Config {
	public class ServerConfig {
		public string Name { get; set; }
		public int MaxConnectionNumber { get; set; }
		public SocketMode Mode { get; set; }
		public int Port { get; set; }
		public bool ClearIdleSession { get; set; }
		public int ClearIdleSessionInterval { get; set; }
		public int ListenBacklog { get; set; }
		public int ReceiveBufferSize { get; set; }
		public int SendBufferSize { get; set; }
		public int KeepAliveInterval { get; set; }
		public int KeepAliveTime { get; set; }
		public bool SyncSend { get; set; }
		public int MaxRequestLength { get; set; }
	}
}

namespace SuperSocket.WebSocket {
	public class WebSocketSession {
		internal System.Net.WebSockets.WebSocket Socket;
		public string SessionID { get; } = Guid.NewGuid().ToString("N");

		public void Send(string message) {
			try {
				lock (this)
					Socket.SendAsync(new ArraySegment<byte>(Encoding.UTF8.GetBytes(message)), WebSocketMessageType.Text, true, CancellationToken.None).Wait();
			}
			catch (Exception) {
			}
		}
	}

	public class WebSocketServer {
		private ServerConfig config;
		private TcpListener listener;
		private readonly ConcurrentDictionary<string, WebSocketSession> sessions = new ConcurrentDictionary<string, WebSocketSession>();
		public event Action<WebSocketSession> NewSessionConnected;
		public event Action<WebSocketSession, string> NewMessageReceived;
		public event Action<WebSocketSession, CloseReason> SessionClosed;

		/// <summary>
		/// The config is kept, and Setup always returns true. Only Port, ListenBacklog,
		/// KeepAliveTime and MaxRequestLength are used, so MaxConnectionNumber and idle-session
		/// clearing, which SuperSocket applies, have no effect in this stub.
		/// </summary>
		public bool Setup(ServerConfig config) {
			this.config = config;
			listener = new TcpListener(IPAddress.Any, config.Port);
			return true;
		}

		public bool Start() {
			try {
				listener.Start(config.ListenBacklog);
			}
			catch (SocketException) {
				return false;
			}
			new Thread(() => {
				try {
					while (true) {
						TcpClient client = listener.AcceptTcpClient();
						new Thread(() => Serve(client)) { IsBackground = true }.Start();
					}
				}
				catch (Exception) {
				}
			}) { IsBackground = true }.Start();
			return true;
		}

		public void Stop() {
			listener.Stop();
			foreach (WebSocketSession session in sessions.Values)
				Close(session, CloseReason.ServerShutdown);
		}

		public WebSocketSession GetSessionByID(string sessionID) {
			WebSocketSession session;
			sessions.TryGetValue(sessionID, out session);
			return session;
		}

		private void Serve(TcpClient client) {
			WebSocketSession session = new WebSocketSession();
			try {
				NetworkStream stream = client.GetStream();
				if (!Handshake(stream)) {
					client.Close();
					return;
				}
				session.Socket = WebSocketProtocol.CreateFromStream(stream, true, null, TimeSpan.FromSeconds(config.KeepAliveTime));
				sessions[session.SessionID] = session;
				Handle(() => NewSessionConnected?.Invoke(session));
				byte[] buffer = new byte[config.MaxRequestLength];
				while (true) {
					int length = 0;
					WebSocketReceiveResult result;
					do {
						if (length == buffer.Length) {
							Close(session, CloseReason.ProtocolError);
							return;
						}
						result = session.Socket.ReceiveAsync(new ArraySegment<byte>(buffer, length, buffer.Length - length), CancellationToken.None).Result;
						length += result.Count;
					} while (!result.EndOfMessage);
					if (result.MessageType == WebSocketMessageType.Close)
						break;
					string message = Encoding.UTF8.GetString(buffer, 0, length);
					Handle(() => NewMessageReceived?.Invoke(session, message));
				}
			}
			catch (Exception) {
			}
			Close(session, CloseReason.ClientClosing);
		}

		// a handler's fault ends neither the session nor the server
		private static void Handle(Action handler) {
			try {
				handler();
			}
			catch (Exception) {
			}
		}

		private bool Handshake(Stream stream) {
			StringBuilder request = new StringBuilder();
			while (!request.ToString().EndsWith("\r\n\r\n")) {
				int b = stream.ReadByte();
				if (b < 0)
					return false;
				request.Append((char)b);
			}
			Match key = Regex.Match(request.ToString(), @"Sec-WebSocket-Key:\s*(\S+)", RegexOptions.IgnoreCase);
			if (!key.Success)
				return false;
			string accept;
			using (SHA1 sha1 = SHA1.Create())
				accept = Convert.ToBase64String(sha1.ComputeHash(Encoding.ASCII.GetBytes(key.Groups[1].Value + "258EAFA5-E914-47DA-95CA-C5AB0DC85B11")));
			byte[] response = Encoding.ASCII.GetBytes("HTTP/1.1 101 Switching Protocols\r\nUpgrade: websocket\r\nConnection: Upgrade\r\nSec-WebSocket-Accept: " + accept + "\r\n\r\n");
			stream.Write(response, 0, response.Length);
			return true;
		}

		private void Close(WebSocketSession session, CloseReason reason) {
			WebSocketSession removed;
			if (!sessions.TryRemove(session.SessionID, out removed))
				return;
			try {
				session.Socket.CloseOutputAsync(WebSocketCloseStatus.NormalClosure, "", CancellationToken.None).Wait(1000);
				session.Socket.Abort();
			}
			catch (Exception) {
			}
			SessionClosed?.Invoke(session, reason);
		}
	}
}
