// Stand-in for Java.Lang, Java.IO and Java.Interop of Mono.Android: peer objects that only hold what they are given.
using System;
using System.IO;
using Android.Runtime;

namespace Java.Lang
{
    public class Object : IJavaObject, Java.Interop.IJavaPeerable, IDisposable
    {
        public Object()
        {
        }

        protected Object(IntPtr handle, JniHandleOwnership transfer)
        {
            Handle = handle;
        }

        public IntPtr Handle { get; }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
        }
    }

    /// <summary>A Java string, as the results of Java calls hand it back.</summary>
    public sealed class JavaString : Object
    {
        readonly string _value;

        public JavaString(string value) => _value = value;

        public override string ToString() => _value;
    }
}

namespace Java.IO
{
    public class File : Java.Lang.Object
    {
        public File(string path) => Path = path;

        public string Path { get; }

        public bool SetReadable(bool readable, bool ownerOnly) => true;
    }

    public class FileOutputStream : Java.Lang.Object
    {
        readonly FileStream _stream;

        public FileOutputStream(File file) => _stream = new FileStream(file.Path, FileMode.Create);

        public void Write(byte[] buffer) => _stream.Write(buffer, 0, buffer.Length);

        public void Close() => _stream.Dispose();
    }
}

namespace Java.Interop
{
    public interface IJavaPeerable
    {
    }

    public static class TypeManager
    {
        public static void RegisterPackages(string[] packages, Converter<string, Type>[] lookups)
        {
        }

        public static string LookupTypeMapping(string[] mappings, string javaType) => null;
    }
}
