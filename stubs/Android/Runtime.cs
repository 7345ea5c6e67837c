// Stand-in for Android.Runtime of Mono.Android.
using System;

namespace Android.Runtime
{
    public interface IJavaObject
    {
        IntPtr Handle { get; }
    }

    public enum JniHandleOwnership
    {
        DoNotTransfer,
        TransferLocalRef,
        TransferGlobalRef
    }

    [AttributeUsage(AttributeTargets.Parameter | AttributeTargets.ReturnValue)]
    public sealed class GeneratedEnumAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.All)]
    public sealed class PreserveAttribute : Attribute
    {
        public bool AllMembers { get; set; }
    }

    public static class JNIEnv
    {
        /// <summary>
        /// This gives a zero handle for every type, where Mono.Android returns the Java class's
        /// reference.
        /// </summary>
        public static IntPtr FindClass(Type type) => IntPtr.Zero;

        public static IntPtr GetFieldID(IntPtr jclass, string name, string signature) => IntPtr.Zero;

        public static void SetField(IntPtr jobject, IntPtr jfieldID, int value)
        {
        }
    }

    public static class ResourceIdManager
    {
        public static void UpdateIdValues()
        {
        }
    }
}
