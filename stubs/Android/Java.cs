// Stand-in for the Java interop base types of Mono.Android (Java.Lang, Java.IO, Java.Util), only as the app uses them.
using System;

namespace Java.Lang
{
    /// <summary>Base of every stand-in object that Android would hand over from Java.</summary>
    public class Object : IDisposable
    {
        public IntPtr Handle { get { return IntPtr.Zero; } }

        public Object() { }

        public Object(IntPtr handle, Android.Runtime.JniHandleOwnership transfer) { }

        public void Dispose() { Dispose(true); }

        protected virtual void Dispose(bool disposing) { }
    }

    /// <summary>A Java string that gives its text back through ToString.</summary>
    public class String : Object
    {
        readonly string value;

        public String(string value) { this.value = value; }

        public override string ToString() { return value; }
    }

    public class Class : Object
    {
        public Type Type { get; private set; }

        public static Class FromType(Type type) { return new Class { Type = type }; }
    }
}

namespace Java.IO
{
    public class File : Java.Lang.Object
    {
        public File(string path) { AbsolutePath = System.IO.Path.GetFullPath(path); }

        public string AbsolutePath { get; private set; }
    }
}

namespace Java.Util
{
    public class Locale : Java.Lang.Object
    {
        public override string ToString() { return "en_US"; }
    }
}

namespace Android.Runtime
{
    public enum JniHandleOwnership { DoNotTransfer = 0, TransferLocalRef = 1, TransferGlobalRef = 2 }

    [AttributeUsage(AttributeTargets.Parameter | AttributeTargets.ReturnValue | AttributeTargets.Property)]
    public class GeneratedEnumAttribute : Attribute { }
}
