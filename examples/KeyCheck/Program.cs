// Example for Elnovik.Key: prints whether a key is valid for a seed.
// Usage: KeyCheck.exe <seed> <key>
using System;
using Elnovik.Key;

namespace KeyCheck
{
	class Program
	{
		static int Main(string[] args)
		{
			if (args.Length != 2)
			{
				Console.WriteLine("Usage: KeyCheck <seed> <key>");
				return 2;
			}
			bool valid = new KeyGen(long.Parse(args[0])).ValidateKey(args[1]);
			Console.WriteLine(valid ? "Key is valid" : "Key is not valid");
			return valid ? 0 : 1;
		}
	}
}
