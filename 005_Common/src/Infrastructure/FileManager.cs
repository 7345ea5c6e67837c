/*
 * Passes file checks, reads, writes, deletes and directory listings straight to System.IO.File and
 * Directory, and lets their exceptions reach the caller.
 */
using System.IO;
using Common.Infrastructure.Interfaces;

namespace Common.Infrastructure
{
    public class FileManager : IFileManager
    {
        public bool FileExists(string path)
        {
            return File.Exists(path);
        }

        public byte[] GetFile(string path)
        {
            return File.ReadAllBytes(path);
        }

        public string[] GetFilesFromDirectory(string path)
        {
            // Returns the full paths of files directly in the folder, without its subfolders.
            return Directory.GetFiles(path);
        }

        public void SaveFile(string path, byte[] data)
        {
            File.WriteAllBytes(path, data);
        }

        public void SaveText(string path, string data)
        {
            File.WriteAllText(path, data);
        }

        public void DeleteFile(string path)
        {
            File.Delete(path);
        }
    }
}
