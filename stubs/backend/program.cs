// Stand-in for the app's web services (not the real server): console entry point.
using System;
using System.Threading;

public class program
{
	public static void Main(string[] args)
	{
		int port = 8101;
		string env = Environment.GetEnvironmentVariable("FITNESS101_PORT");
		if (!string.IsNullOrWhiteSpace(env)) port = int.Parse(env.Trim());
		server srv = new server(port);
		srv.start();
		Console.WriteLine("backend listening on http://127.0.0.1:" + port);
		ManualResetEvent quit = new ManualResetEvent(false);
		Console.CancelKeyPress += (s, e) => { e.Cancel = true; quit.Set(); };
		quit.WaitOne();
		srv.stop();
	}
}
