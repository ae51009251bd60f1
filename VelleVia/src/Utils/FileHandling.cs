using System.IO;
using System.IO.Compression;

namespace VelleVia.Utils;

public class FileHandling
{
    /// <summary>
    /// Unpacks a zip archive (a downloaded report theme) into <paramref name="folderPath"/>, creating the
    /// folder and overwriting files of the same name; files already there that the archive lacks stay.
    /// </summary>
    public void UnzipAndWriteToDisk(byte[] content, string folderPath)
    {
        Directory.CreateDirectory(folderPath);
        using var archive = new ZipArchive(new MemoryStream(content), ZipArchiveMode.Read);
        archive.ExtractToDirectory(folderPath, overwriteFiles: true);
    }
}
