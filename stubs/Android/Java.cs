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

        /// <summary>
        /// The transfer argument is ignored here; Mono.Android uses it to decide how the handle's
        /// JNI reference is owned.
        /// </summary>
        protected Object(IntPtr handle, JniHandleOwnership transfer)
        {
            Handle = handle;
        }

        public IntPtr Handle { get; }

        public Class Class => new Class(GetType());

        public static explicit operator float(Object value) => ((Float)value).Value;

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
        }
    }

    public interface ICharSequence
    {
    }

    public sealed class Float : Object
    {
        public Float(float value) => Value = value;

        public float Value { get; }
    }

    public class Class : Object
    {
        readonly Type _type;

        public Class(Type type) => _type = type;

        /// <summary>
        /// This never throws here, unlike Java, which throws NoSuchFieldException when the class
        /// declares no field of that name.
        /// </summary>
        public Reflect.Field GetDeclaredField(string name) => new Reflect.Field(_type, name);
    }

    public static class JavaSystem
    {
        public static long CurrentTimeMillis() => DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
    }

    /// <summary>A Java string, as the results of Java calls hand it back.</summary>
    public sealed class JavaString : Object
    {
        readonly string _value;

        public JavaString(string value) => _value = value;

        public override string ToString() => _value;
    }
}

namespace Java.Lang.Reflect
{
    /// <summary>A field of a Java class: the stand-in's peers have none, so it reads as empty.</summary>
    public class Field : Object
    {
        public Field(Type type, string name)
        {
        }

        public bool Accessible { get; set; }

        public Object Get(Object instance) => null;

        public int GetInt(Object instance) => 0;

        public void Set(Object instance, Object value)
        {
        }
    }
}

namespace Java.IO
{
    public class File : Java.Lang.Object
    {
        public File(string path) => Path = path;

        public string Path { get; }

        public string AbsolutePath => System.IO.Path.GetFullPath(Path);

        /// <summary>
        /// This changes no permission and always reports success.
        /// </summary>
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
