/*
 * Path-based file access: an existence check, reading bytes, listing a directory, saving bytes or
 * text, and deleting.
 */
namespace Common.Infrastructure.Interfaces
{
    public interface IFileManager
    {
        bool FileExists(string path);

        byte[] GetFile(string path);

        string[] GetFilesFromDirectory(string path);

        void SaveFile(string path, byte[] data);

        void SaveText(string path, string data);

        void DeleteFile(string path);
    }
}
