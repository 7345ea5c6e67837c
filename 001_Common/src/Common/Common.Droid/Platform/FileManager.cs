/*
 * Implements the file abstraction by passing each call straight to System.IO, so paths are used as
 * given and IO exceptions reach the caller.
 */
using System.IO;

using Common.Infrastructure.Interfaces;

namespace Common.Infrastructure
{
    /// <inheritdoc />
    public class FileManager : IFileManager
    {
        /// <inheritdoc />
        public bool FileExists(string path)
        {
            return File.Exists(path);
        }

        /// <inheritdoc />
        public byte[] GetFile(string path)
        {
            return File.ReadAllBytes(path);
        }

        /// <inheritdoc />
        public string[] GetFilesFromDirectory(string path)
        {
            // Returns full paths of top-level files only; subdirectories are not searched.
            return Directory.GetFiles(path);
        }

        /// <inheritdoc />
        public void SaveFile(string path, byte[] data)
        {
            // WriteAllBytes creates the file or replaces any existing content at the path.
            File.WriteAllBytes(path, data);
        }

        /// <inheritdoc />
        public void SaveText(string path, string data)
        {
            File.WriteAllText(path, data);
        }

        /// <inheritdoc />
        public void DeleteFile(string path)
        {
            File.Delete(path);
        }
    }
}
