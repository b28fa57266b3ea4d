/*
 * Holds a TCP connection to a console and exchanges newline-terminated JSON messages with it, with
 * each message carried as a Hashtable. The owner must call Poll repeatedly. Each call detects a
 * closed peer, reads what is waiting into a shared buffer, splits it at newlines, decodes each
 * line and raises Receive. Send, SendCommand and SendScript go the other way and do nothing while
 * disconnected. If asked, a timer retries the connection every 3 seconds on a background worker
 * whenever the client is null.
 */
using System;
using System.Net.Sockets;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;

namespace Skinny.ToolsCommon
{
	public class ConsoleConnection
	{
		/// <summary>
		/// Null whenever there is no live connection; IsConnected, Poll, Send and the reconnect
		/// tick all decide on this reference alone.
		/// </summary>
		private TcpClient _client;
		private Timer _reconnect_timer;
		private BackgroundWorker _reconnect_worker;
		private string _reconnect_ip;
		private int _reconnect_port;

		public delegate void ReceiveEventHandler(object sender, Hashtable message);
		/// <summary>
		/// Keeps the bytes after the last newline between Poll calls, so a message split across
		/// reads is completed later.
		/// </summary>
		private byte[] _receive_buffer = new byte[0];

		public ConsoleConnection(string ip, int port, bool handle_reconnects)
		{
			_reconnect_ip   = ip;
			_reconnect_port = port;
			_client = null;
			// A refused connection leaves _client null without throwing, so the object is still
			// usable and can reconnect later.
			Connect(ip, port);
			if (handle_reconnects)
			{
				_reconnect_timer = new Timer();
				_reconnect_timer.Tick += new EventHandler(Reconnect);
				_reconnect_timer.Interval = 3000;
				_reconnect_timer.Start();
				_reconnect_worker = new BackgroundWorker();
				_reconnect_worker.DoWork += new DoWorkEventHandler(ReconnectWork);
			}
		}

		private void Connect(string ip, int port)
		{
			TcpClient client = new TcpClient();
			try
			{
				client.Connect(ip, port);
				// Assigned only after Connect succeeds, so a failed attempt never exposes an
				// unconnected client.
				_client = client;
			}
			catch (SocketException)
			{
				client.Close();
				_client = null;
			}
		}

		private void Reconnect(object sender, EventArgs e)
		{
			if (_client != null)
				return;
			if (_reconnect_ip == null)
				return;
			// The IsBusy check keeps ticks from starting a second attempt while one is still
			// running.
			if (!_reconnect_worker.IsBusy)
				_reconnect_worker.RunWorkerAsync();
		}

		private void ReconnectWork(object sender, DoWorkEventArgs e)
		{
			Connect(_reconnect_ip, _reconnect_port);
			if (IsConnected)
			{
				e.Result = true;
				return;
			}
			e.Result = false;
		}

		public void Disconnect()
		{
			if (IsConnected)
				_client.Close();
			_client = null;
		}

		public bool IsConnected
		{
			// This only tests for a client reference and never probes the socket; Poll is what
			// notices a remote close and clears the reference.
			get { return !System.Object.ReferenceEquals(_client, null); }
		}

		public void Poll()
		{
			if (_client == null)
				return;

			// A socket that reports readable but has zero bytes available means the peer closed,
			// so the connection is dropped and a reconnect can follow.
			if (_client.Client.Poll(10, SelectMode.SelectRead) && (_client.Client.Available == 0))
			{
				Disconnect();
				return;
			}

			NetworkStream ns = _client.GetStream();

			if (!ns.DataAvailable)
				return ;

			int cap = 1024;
			byte[] @in = new byte[cap];
			while (ns.DataAvailable)
			{
				int read = ns.Read(@in, 0, cap);

				int offset = _receive_buffer.Length;

				Array.Resize(ref _receive_buffer, offset + read);
				Array.Copy(@in, 0, _receive_buffer, offset, read);

				// Each newline ends one message; with buffer bytes {a}\n{b the loop emits {a} and
				// keeps {b for later.
				while (true)
				{
					int idx = Array.IndexOf(_receive_buffer, (byte)'\n');
					if (idx == -1)
						break ;

					byte[] b = new byte[idx];
					Array.Copy(_receive_buffer, b, idx);

					// Shifts the remainder to the front, then shrinks the buffer by the message
					// length plus its newline.
					Array.Copy(_receive_buffer, idx + 1, _receive_buffer, 0, _receive_buffer.Length - idx - 1);
					Array.Resize(ref _receive_buffer, _receive_buffer.Length - idx - 1);

					this.ReceiveBytes(b);
				}
			}
		}

		private void ReceiveBytes(byte[] message)
		{
			Hashtable msg = (Hashtable)JSON.Decode(message);
			OnMessage(msg);
		}

		public event ReceiveEventHandler Receive;

		private void OnMessage(Hashtable message)
		{
			if (Receive != null)
				Receive(this, message);
		}

		public void Send(Hashtable msg)
		{
			// The trailing newline is the frame delimiter that Poll splits on.
			string m = JSON.Encode(msg) + '\n';

			byte[] b = System.Text.Encoding.ASCII.GetBytes(m);
			if (_client != null)
			{
				_client.GetStream().Write(b, 0, b.Length);
			}
		}

		public void SendCommand(string text)
		{
			// Splits on single spaces, so goto 1 2 sends command goto with args 1 and 2; doubled
			// spaces yield empty arguments.
			string[] split = text.Split(' ');

			string command = split[0];
			ArrayList args = new ArrayList();

			for (int i = 1; i < split.Length; i++)
			{
				args.Add(split[i]);
			}

			Hashtable msg = new Hashtable();
			msg["type"]    = "command";
			msg["command"] = command;
			msg["arg"] = args;

			Send(msg);
		}

		public void SendScript(string text)
		{
			Hashtable msg = new Hashtable();
			msg["type"]    = "script";
			msg["script"] = text;

			Send(msg);
		}
	}
}
