// Stand-in for the host's Autodesk.DesignScript.Interfaces, which src/ only imports. It holds the
// helper that the geometry and proxy stand-ins share for their "native pointers".
using System;
using System.Runtime.InteropServices;

namespace Autodesk.DesignScript.Interfaces
{
    /// <summary>
    /// A native pointer is a GCHandle to a stand-in object.
    /// </summary>
    internal static class NativePointer
    {
        internal static IntPtr From(object target) => GCHandle.ToIntPtr(GCHandle.Alloc(target));

        /// <summary>
        /// Returns the object behind the pointer and frees the pointer.
        /// </summary>
        internal static object Take(IntPtr pointer)
        {
            var handle = GCHandle.FromIntPtr(pointer);
            var target = handle.Target;
            handle.Free();
            return target;
        }
    }
}
