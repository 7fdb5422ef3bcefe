// Stands in for the lzip zip plug-in: extract_entry writes one named entry of the zip bytes to a file (System.IO.Compression).
using System.IO;
using System.IO.Compression;
#pragma warning disable CS8981

public class lzip
{
	// Returns (and puts in proc[0]) 1 when the entry was extracted, -1 when the zip has no such entry.
	public static int extract_entry(string zipArchive, string entry, string fullPathToEntry, byte[] FileBuffer, int[] proc)
	{
		using (ZipArchive zip = new ZipArchive(new MemoryStream(FileBuffer)))
		{
			ZipArchiveEntry zipEntry = zip.GetEntry(entry);
			if (zipEntry != null)
				zipEntry.ExtractToFile(fullPathToEntry, true);
			proc[0] = zipEntry != null ? 1 : -1;
			return proc[0];
		}
	}
}
