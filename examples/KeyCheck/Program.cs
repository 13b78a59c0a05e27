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
			long seed;
			if (args.Length != 2 || !long.TryParse(args[0], out seed))
			{
				Console.WriteLine("Usage: KeyCheck <seed> <key>");
				return 2;
			}
			bool valid = new KeyGen(seed).ValidateKey(args[1]);
			Console.WriteLine(valid ? "Key is valid" : "Key is not valid");
			return valid ? 0 : 1;
		}
	}
}
