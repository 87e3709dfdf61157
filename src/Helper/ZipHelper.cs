using System;
using System.IO;
using Ionic.Zip;
using Ionic.Zlib;

namespace Helper
{
    public static class ZipHelper
    {
        /// <summary>
        /// The entry named entryName, or null when it or the zip file is missing.
        /// </summary>
        public static ZipEntry FileExist(string entryName, string zipFile)
        {
            if (!File.Exists(zipFile))
                return null;
            using (ZipFile zip = ZipFile.Read(zipFile))
                return zip[entryName];
        }

        /// <summary>
        /// The entry decrypted into a stream at position 0, or null when the password is wrong.
        /// </summary>
        public static Stream GetContentStream(ZipFile zip, string entryName, string password)
        {
            var ms = new MemoryStream();
            try
            {
                zip[entryName].ExtractWithPassword(ms, password);
            }
            catch (Exception e) when (e is ZipException || e is ZlibException)
            {
                // ZipCrypto checks one byte of the password, so one wrong password in 256 gets
                // past it and fails later, while inflating or checking the data (ZlibException,
                // BadReadException or BadCrcException).
                return null;
            }
            ms.Position = 0;
            return ms;
        }

        /// <summary>
        /// Extracts the entry into folder (a new temporary folder when null), overwriting, and
        /// returns the extracted file's path.
        /// </summary>
        public static string ExtractFile(string zipFile, string entryName, string password, string folder)
        {
            if (folder == null)
            {
                folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
                Directory.CreateDirectory(folder);
            }
            using (ZipFile zip = ZipFile.Read(zipFile))
            {
                ZipEntry entry = zip[entryName];
                entry.ExtractWithPassword(folder, ExtractExistingFileAction.OverwriteSilently, password);
                return Path.GetFullPath(Path.Combine(folder, entry.FileName));
            }
        }

        public static void updateZipFileEntry(string zipFile, string entryName, string filePath, string password, bool deleteFile)
        {
            using (ZipFile zip = ZipFile.Read(zipFile))
            {
                // Set before UpdateEntry so that the new entry is encrypted with it.
                zip.Password = password;
                zip.UpdateEntry(entryName, File.ReadAllBytes(filePath));
                zip.Save();
            }
            if (deleteFile)
                File.Delete(filePath);
        }
    }
}
