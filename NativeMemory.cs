using System;
using System.Runtime.InteropServices;

/// <summary>
/// The unmanaged block that MainForm holds for its lifetime.
/// </summary>
public unsafe struct NativeBuffer
{
    public fixed byte Data[224];
}

/// <summary>
/// Allocation, set-up and release of unmanaged blocks.
/// </summary>
public static unsafe class NativeMemory
{
    public static void* Allocate(uint size)
    {
        return (void*)Marshal.AllocHGlobal((int)size);
    }

    /// <summary>
    /// Clears the block and hands it back.
    /// </summary>
    public static NativeBuffer* Initialize(NativeBuffer* buffer)
    {
        byte* bytes = (byte*)buffer;
        for (int i = 0; i < sizeof(NativeBuffer); i++)
        {
            bytes[i] = 0;
        }
        return buffer;
    }

    public static void Release(void* block)
    {
        Marshal.FreeHGlobal((IntPtr)block);
    }
}
