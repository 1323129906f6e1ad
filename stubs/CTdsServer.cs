// Stand-in for SQL Server, for the tests and the example only: a TDS server on 127.0.0.1 that
// answers PRELOGIN, LOGIN7 and SQL batches through CSqlEngine, as ../shared/tds-notes.md
// describes. No encryption, one statement a batch. It is no part of the library.
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace brivatia.online.sync.stubs
{
	/// <summary>
	/// Serves each connection on its own thread and answers each message with one reply, unlike SQL
	/// Server. There is no TLS, RPC requests get an error, and any login name and password are let
	/// in, since only the database is read from LOGIN7.
	/// </summary>
	public sealed class CTdsServer : IDisposable
	{
		private readonly CSqlEngine objEngine;
		private readonly TcpListener objListener;

		// port 0 takes a free one, read back from Port; version is the major version of @@version
		public CTdsServer(int port, int version)
		{
			objEngine = new CSqlEngine(version);
			objListener = new TcpListener(IPAddress.Loopback, port);
			objListener.Start();
			new Thread(mAccept) { IsBackground = true }.Start();
		}

		public int Port { get { return ((IPEndPoint)objListener.LocalEndpoint).Port; } }

		public void Dispose()
		{
			objListener.Stop();
		}

		private void mAccept()
		{
			while (true)
			{
				TcpClient client;
				try { client = objListener.AcceptTcpClient(); }
				catch { return; }
				new Thread(() => mServe(client)) { IsBackground = true }.Start();
			}
		}

		private void mServe(TcpClient client)
		{
			var session = new CSqlSession();
			try
			{
				using (client)
				{
					NetworkStream ns = client.GetStream();
					byte bytType, bytStatus;
					byte[] abytBody;
					// Both reset bits lead to Reset, which rolls back an open transaction. SQL
					// Server keeps the transaction when only the skip-transaction reset, 0x10, is
					// set.
					while ((abytBody = mRead(ns, out bytType, out bytStatus)) != null)
					{
						// reset connection (0x08) or reset skipping the transaction (0x10)
						if ((bytStatus & 0x18) != 0) { objEngine.Reset(session); }
						var answer = new BinaryWriter(new MemoryStream());
						try
						{
							if (bytType == 0x12) { mPrelogin(answer); }
							else if (bytType == 0x10) { mLogin(answer, session, abytBody); }
							else if (bytType == 0x01) { mBatch(answer, session, abytBody); }
							else if (bytType == 0x06) { mDone(answer, 0x0020, 0); }
							else { throw new CSqlError(50000, "Message type " + bytType + " is not served by the stand-in."); }
						}
						catch (CSqlError e)
						{
							mError(answer, e);
						}
						mWrite(ns, ((MemoryStream)answer.BaseStream).ToArray());
					}
				}
			}
			catch (Exception e)
			{
				if (!(e is IOException || e is ObjectDisposedException)) { Console.Error.WriteLine(e); }
			}
			finally
			{
				objEngine.Reset(session);
			}
		}

		private void mPrelogin(BinaryWriter answer)
		{
			// VERSION at 26 (6 bytes), ENCRYPTION at 32 (not supported), INSTOPT, THREADID, MARS
			answer.Write(new byte[] { 0x00, 0, 26, 0, 6, 0x01, 0, 32, 0, 1, 0x02, 0, 33, 0, 1, 0x03, 0, 34, 0, 4, 0x04, 0, 38, 0, 1, 0xFF });
			answer.Write(new byte[] { (byte)objEngine.intVersion, 0, 0x06, 0x40, 0, 0, 0x02, 0, 0, 0, 0, 0, 0 });
		}

		private void mLogin(BinaryWriter answer, CSqlSession session, byte[] body)
		{
			// the database is the 9th (offset, length) pair of the variable part
			string strDatabase = Encoding.Unicode.GetString(body, body[68] | body[69] << 8, (body[70] | body[71] << 8) * 2);
			objEngine.Login(session, strDatabase);

			mEnvChange(answer, 1, session.strDatabase, "master");
			string strProgram = "Microsoft SQL Server";
			answer.Write((byte)0xAD);
			answer.Write((short)(1 + 4 + 1 + strProgram.Length * 2 + 4));
			answer.Write((byte)1);
			answer.Write(new byte[] { 0x74, 0, 0, 0x04 });
			mBVarChar(answer, strProgram);
			answer.Write(new byte[] { (byte)objEngine.intVersion, 0, 0x06, 0x40 });
			mEnvChange(answer, 4, "4096", "4096");
			mDone(answer, 0, 0);
		}

		private void mBatch(BinaryWriter answer, CSqlSession session, byte[] body)
		{
			int intHeaders = BitConverter.ToInt32(body, 0);
			string strOldDatabase = session.strDatabase;
			CSqlResult result = objEngine.Execute(session, Encoding.Unicode.GetString(body, intHeaders, body.Length - intHeaders));

			if (result.strNewDatabase != null) { mEnvChange(answer, 1, result.strNewDatabase, strOldDatabase); }
			if (result.lstColumns == null)
			{
				mDone(answer, 0, 0);
				return;
			}

			// a column holding a number is INTN, any other NVARCHAR(4000)
			bool[] ablnInt = result.lstColumns.Select((c, i) => result.lstRows.Any(r => r[i] is int)).ToArray();
			answer.Write((byte)0x81);
			answer.Write((short)result.lstColumns.Count);
			for (int i = 0; i < ablnInt.Length; i++)
			{
				answer.Write(0);
				answer.Write((short)0x0001);
				if (ablnInt[i]) { answer.Write(new byte[] { 0x26, 4 }); }
				else { answer.Write(new byte[] { 0xE7, 0x40, 0x1F, 0x09, 0x04, 0xD0, 0x00, 0x34 }); }
				mBVarChar(answer, result.lstColumns[i]);
			}
			foreach (object[] row in result.lstRows)
			{
				answer.Write((byte)0xD1);
				for (int i = 0; i < ablnInt.Length; i++)
				{
					if (ablnInt[i] && row[i] == null) { answer.Write((byte)0); }
					else if (ablnInt[i]) { answer.Write((byte)4); answer.Write((int)row[i]); }
					else if (row[i] == null) { answer.Write((short)-1); }
					else
					{
						byte[] abytText = Encoding.Unicode.GetBytes(Convert.ToString(row[i]));
						answer.Write((short)abytText.Length);
						answer.Write(abytText);
					}
				}
			}
			mDone(answer, 0x0010, result.lstRows.Count);
		}

		private static void mError(BinaryWriter answer, CSqlError error)
		{
			string strServer = "standin";
			answer.Write((byte)0xAA);
			answer.Write((short)(4 + 1 + 1 + 2 + error.Message.Length * 2 + 1 + strServer.Length * 2 + 1 + 4));
			answer.Write(error.intNumber);
			answer.Write((byte)1);
			answer.Write((byte)16);
			answer.Write((short)error.Message.Length);
			answer.Write(Encoding.Unicode.GetBytes(error.Message));
			mBVarChar(answer, strServer);
			mBVarChar(answer, string.Empty);
			answer.Write(1);
			mDone(answer, 0x0002, 0);
		}

		private static void mEnvChange(BinaryWriter answer, byte type, string newValue, string oldValue)
		{
			answer.Write((byte)0xE3);
			answer.Write((short)(1 + 1 + newValue.Length * 2 + 1 + oldValue.Length * 2));
			answer.Write(type);
			mBVarChar(answer, newValue);
			mBVarChar(answer, oldValue);
		}

		private static void mDone(BinaryWriter answer, int status, long rowCount)
		{
			answer.Write((byte)0xFD);
			answer.Write((short)status);
			answer.Write((short)0);
			answer.Write(rowCount);
		}

		private static void mBVarChar(BinaryWriter answer, string text)
		{
			answer.Write((byte)text.Length);
			answer.Write(Encoding.Unicode.GetBytes(text));
		}

		// One message: packets joined until the one whose status has 0x01.
		private static byte[] mRead(Stream stream, out byte type, out byte status)
		{
			var ms = new MemoryStream();
			var abytHeader = new byte[8];
			type = status = 0;
			for (bool blnFirst = true; ; blnFirst = false)
			{
				if (!mFill(stream, abytHeader)) { return null; }
				if (blnFirst) { type = abytHeader[0]; status = abytHeader[1]; }
				var abytBody = new byte[(abytHeader[2] << 8 | abytHeader[3]) - 8];
				if (!mFill(stream, abytBody)) { return null; }
				ms.Write(abytBody, 0, abytBody.Length);
				if ((abytHeader[1] & 0x01) != 0) { return ms.ToArray(); }
			}
		}

		private static bool mFill(Stream stream, byte[] data)
		{
			for (int intRead, intAt = 0; intAt < data.Length; intAt += intRead)
			{
				if ((intRead = stream.Read(data, intAt, data.Length - intAt)) <= 0) { return false; }
			}
			return true;
		}

		// Tabular result packets of at most 4096 bytes, the packet size given at login.
		private static void mWrite(Stream stream, byte[] data)
		{
			byte bytId = 1;
			int intAt = 0;
			do
			{
				int intLength = Math.Min(4088, data.Length - intAt);
				bool blnLast = intAt + intLength == data.Length;
				stream.Write(new byte[] { 0x04, (byte)(blnLast ? 1 : 0), (byte)((intLength + 8) >> 8), (byte)(intLength + 8), 0, 0, bytId++, 0 }, 0, 8);
				stream.Write(data, intAt, intLength);
				intAt += intLength;
			}
			while (intAt < data.Length);
		}
	}
}
