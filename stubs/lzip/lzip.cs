// Stand-in for the lzip zip plugin (a native library, not available here): zip extraction with System.IO.Compression.
using System.IO;
using System.IO.Compression;

public static class lzip
{
    /// <summary>
    /// Extracts every entry of the zip file at zipArchive under outPath, replacing existing files; progress[0] counts
    /// the entries done. Returns 1 on success, -1 when the archive cannot be opened, -2 when an entry cannot be
    /// written. FileBuffer, proc and password are the plugin's in-memory, per-file and encrypted variants; the
    /// project passes null for them and they are not used here.
    /// </summary>
    public static int decompress_File(string zipArchive, string outPath, int[] progress, byte[] FileBuffer, int[] proc, string password)
    {
        ZipArchive archive;
        try { archive = new ZipArchive(File.OpenRead(zipArchive), ZipArchiveMode.Read); }
        catch (IOException) { return -1; }
        catch (InvalidDataException) { return -1; }
        using (archive)
        {
            try
            {
                foreach (ZipArchiveEntry entry in archive.Entries)
                {
                    string target = Path.Combine(outPath, entry.FullName);
                    if (entry.FullName.EndsWith("/")) Directory.CreateDirectory(target);
                    else
                    {
                        Directory.CreateDirectory(Path.GetDirectoryName(target));
                        using (Stream from = entry.Open())
                        using (FileStream to = File.Create(target)) from.CopyTo(to);
                    }
                    if (progress != null) progress[0]++;
                }
            }
            catch (IOException) { return -2; }
            catch (InvalidDataException) { return -2; }
        }
        return 1;
    }
}
