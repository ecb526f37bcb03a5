/*
 * Copies bytes between managed arrays and native memory for data exchanged with Delphi code.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.InteropServices;

namespace Sollavo.Core.IO.Delphi
{
    /// <summary>
    /// Utility class for performing native interop activity.
    /// </summary>
    public static class DelphiInteropUtils
    {
        public static byte[] GetManagedBytes(IntPtr data, int dataSize)
        {
            var managed = new byte[dataSize];
            Marshal.Copy(data, managed, 0, dataSize);
            return managed;
        }
        
        [SuppressMessage("ReSharper", "RedundantNameQualifier")]    
        public static void SaveToNativeStream( byte[] data, IntPtr streamAllocator, IntPtr streamInstance)
        {
            var proc = new DephiStreamAllocatorCallback(streamAllocator);
            // The callback built from streamAllocator is given streamInstance and the byte count.
            // The pointer it returns must have room for all of data, which is copied there next.
            var unmanaged = proc.Execute(streamInstance, data.Length);
            
            Marshal.Copy(data, 0, unmanaged, data.Length);

        }
    }
}
