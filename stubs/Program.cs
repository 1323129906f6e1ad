// Stand-in for SQL Server, for the tests and the example only: starts CTdsServer on 127.0.0.1.
// mono sqlserver-standin.exe PORT [MAJOR_VERSION]   (the version of @@version, 10 when not given)
using System;
using System.Threading;

namespace brivatia.online.sync.stubs
{
	internal static class Program
	{
		private static void Main(string[] args)
		{
			int intVersion = args.Length > 1 ? int.Parse(args[1]) : 10;
			using (var server = new CTdsServer(int.Parse(args[0]), intVersion))
			{
				Console.WriteLine("SQL Server stand-in, version " + intVersion + ", listening on 127.0.0.1," + server.Port);
				Thread.Sleep(Timeout.Infinite);
			}
		}
	}
}
