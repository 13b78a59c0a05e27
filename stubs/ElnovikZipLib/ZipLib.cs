// Stand-in for Elnovik.ZipLib, the zip library that the Backup Utility (003) uses and that no
// registry serves: only the members MF calls, handing the work on to SharpZipLib.
using System;
using System.IO;

namespace Elnovik.ZipLib.Checksums
{
	public class Crc32
	{
		ICSharpCode.SharpZipLib.Checksum.Crc32 crc = new ICSharpCode.SharpZipLib.Checksum.Crc32();

		public long Value
		{
			get { return crc.Value; }
		}

		public void Reset()
		{
			crc.Reset();
		}

		public void Update(byte[] buffer)
		{
			crc.Update(buffer);
		}
	}
}

namespace Elnovik.ZipLib.Zip
{
	/// <summary>
	/// An entry whose name stays exactly as given.
	/// </summary>
	public class ZipEntry : ICSharpCode.SharpZipLib.Zip.ZipEntry
	{
		public ZipEntry(string name) : base(name)
		{
		}

		internal ZipEntry(ICSharpCode.SharpZipLib.Zip.ZipEntry entry) : base(entry)
		{
		}
	}

	public class ZipOutputStream : ICSharpCode.SharpZipLib.Zip.ZipOutputStream
	{
		public ZipOutputStream(Stream baseOutputStream) : base(baseOutputStream)
		{
			// Entry names are written as given, so a restore writes each file back to its path.
			NameTransform = null;
		}
	}

	public class ZipInputStream : ICSharpCode.SharpZipLib.Zip.ZipInputStream
	{
		public ZipInputStream(Stream baseInputStream) : base(baseInputStream)
		{
		}

		public new ZipEntry GetNextEntry()
		{
			ICSharpCode.SharpZipLib.Zip.ZipEntry entry = base.GetNextEntry();
			return entry == null ? null : new ZipEntry(entry);
		}
	}
}
