/*
 * Exercises CEventLog, which keys its entries by Created time, and the two trace listeners. The
 * log tests count eRefresh calls to show which operations raise it, and check the size cap and how
 * entries with equal times are kept apart. The listener tests capture console output or read the
 * written file to check the layout of what is written.
 */
using System;
using System.IO;
using brivatia.online.sync.common.logs;
using Xunit;

namespace brivatia.online.sync.common.tests
{
	public class CLogTests
	{
		[Fact]
		public void EventLogAddsFindsAndRemoves()
		{
			var log = new CEventLog();
			int intRefreshes = 0;
			// Add and Remove each raise eRefresh once here, so the count is 2 at the end.
			log.eRefresh += () => intRefreshes++;
			var entry = new SEventLogEntry() { YearCode = "2024", Source = "sync", Message = "started", Exception = "none" };

			log.Add(entry);
			Assert.True(log.ContainsId(entry.Id));
			Assert.Same(entry, log.Events[entry.Created]);
			Assert.Contains("msg: started", entry.ToString());
			Assert.Contains("yc: 2024", entry.ToString());

			log.Remove(entry.Created);
			Assert.False(log.ContainsId(entry.Id));
			Assert.Empty(log.Events);
			Assert.Equal(2, intRefreshes);
		}

		[Fact]
		public void EachNewEntryHasItsOwnId()
		{
			var log = new CEventLog();
			log.Add(new SEventLogEntry());
			Assert.False(log.ContainsId(new SEventLogEntry().Id));
		}

		[Fact]
		public void EventLogKeepsTheNewest200()
		{
			var log = new CEventLog();
			DateTime dt = new DateTime(2024, 1, 1);
			// 201 entries one second apart: the oldest, at offset 0, is dropped, leaving 200 with
			// keys in ascending order from offset 1 to offset 200.
			for (int i = 0; i < 201; i++) log.Add(new SEventLogEntry() { Created = dt.AddSeconds(i) });

			Assert.Equal(200, log.Events.Count);
			Assert.Equal(dt.AddSeconds(1), log.Events.Keys[0]);
			Assert.Equal(dt.AddSeconds(200), log.Events.Keys[199]);
		}

		[Fact]
		public void EntriesOfOneTimeAndRemovalsOfNoneStillCount()
		{
			var log = new CEventLog();
			int intRefreshes = 0;
			log.eRefresh += () => intRefreshes++;
			DateTime dt = new DateTime(2024, 1, 1);
			log.Add(new SEventLogEntry() { Created = dt });
			// A second entry with the same Created time is stored one millisecond later instead of
			// replacing the first.
			log.Add(new SEventLogEntry() { Created = dt });

			Assert.Equal(new[] { dt, dt.AddMilliseconds(1) }, log.Events.Keys);
			// Removing a time with no entry changes nothing but still raises eRefresh: two adds
			// and one remove give 3.
			log.Remove(dt.AddDays(1));
			Assert.Equal(2, log.Events.Count);
			Assert.Equal(3, intRefreshes);
		}

		[Fact]
		public void ConsoleListenerPrefixesTimeAndCategory()
		{
			var sw = new StringWriter();
			TextWriter twOld = Console.Out;
			Console.SetOut(sw);
			// Console.Out is restored in finally so that a failing write cannot leave later output
			// going into the StringWriter.
			try { new CTraceListenerConsole().WriteLine("started", "sync"); }
			finally { Console.SetOut(twOld); }

			string strLine = sw.ToString().TrimEnd();
			Assert.EndsWith(": sync, started", strLine);
			Assert.True(DateTime.TryParse(strLine.Substring(0, strLine.Length - ": sync, started".Length), out DateTime dt));
		}

		[Fact]
		public void FileListenerWritesATimeNamedFileAndReleasesIt()
		{
			string strDir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(strDir);
			var listener = new CTraceListenerFile(strDir);
			listener.WriteLine("started", "sync");
			// The listener is disposed before the file is read, because the FileStream below asks
			// for FileShare.None and would fail while the file was still held open.
			listener.Dispose();

			string strFile = Assert.Single(Directory.GetFiles(strDir));
			// The file name is 14 digits followed by .log.
			Assert.Matches(@"^\d{14}\.log$", Path.GetFileName(strFile));
			using (var fs = new FileStream(strFile, FileMode.Open, FileAccess.ReadWrite, FileShare.None))
			{
				string strText = new StreamReader(fs).ReadToEnd();
				Assert.Contains("Log started at ", strText);
				Assert.Contains("category sync" + Environment.NewLine + "started", strText);
				Assert.StartsWith("Event at ", strText);
			}
			Directory.Delete(strDir, true);
		}
	}
}
