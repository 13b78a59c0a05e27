// Example for Elnovik.Update: checks a URL for a newer version and prints the event that came.
// Usage: VersionCheck.exe <url> <installed version>
using System;
using System.Threading;
using Elnovik.Update;

namespace VersionCheck
{
	class Program
	{
		static ManualResetEvent done = new ManualResetEvent(false);

		static int Main(string[] args)
		{
			if (args.Length != 2)
			{
				Console.WriteLine("Usage: VersionCheck <url> <installed version>");
				return 2;
			}
			WebVersionCheck check = new WebVersionCheck();
			check.OnUpdateAvailable += new WebVersionCheck.UpdateAvailable(UpdateAvailable);
			check.OnUpdateUnavailable += new WebVersionCheck.UpdateUnavailable(UpdateUnavailable);
			check.OnExceptionOccurred += new WebVersionCheck.ExceptionOccurred(ExceptionOccurred);
			check.Check(args[0], args[1]);
			if (!done.WaitOne(30000))
				Console.WriteLine("No answer");
			return 0;
		}

		// Once Main has returned, Mono aborts a callback still running, and the check reports the
		// abort as an exception: only the first event is printed.
		static void UpdateAvailable(string newVersion, string downloadURL, string abstractText, string customText)
		{
			if (done.WaitOne(0))
				return;
			Console.WriteLine("OnUpdateAvailable");
			Console.WriteLine("version: " + newVersion);
			Console.WriteLine("downloadURL: " + downloadURL);
			Console.WriteLine("abstract: " + abstractText);
			Console.WriteLine("custom: " + customText);
			done.Set();
		}

		static void UpdateUnavailable()
		{
			if (done.WaitOne(0))
				return;
			Console.WriteLine("OnUpdateUnavailable");
			done.Set();
		}

		static void ExceptionOccurred(Exception e)
		{
			if (done.WaitOne(0))
				return;
			Console.WriteLine("OnExceptionOccurred: " + e.Message);
			done.Set();
		}
	}
}
