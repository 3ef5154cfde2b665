// Stand-in for the C++ runtime and the Windows calls that the real assembly links in:
// operator new and delete, EncodePointer and DecodePointer, and _cexit.
internal partial class Module1 {
    private static readonly ulong pointerCookie = (ulong)System.Random.Shared.NextInt64();

    internal static unsafe void* @new(
        ulong size)
    {
        return System.Runtime.InteropServices.NativeMemory.Alloc((nuint)size);
    }

    internal static unsafe void delete(
        void* p)
    {
        System.Runtime.InteropServices.NativeMemory.Free(p);
    }

    internal static unsafe void* EncodePointer(
        void* p)
    {
        return (void*)((ulong)p ^ pointerCookie);
    }

    internal static unsafe void* DecodePointer(
        void* p)
    {
        return (void*)((ulong)p ^ pointerCookie);
    }

    /// <summary>
    /// There is no C stdio to flush here, so the console's writers are flushed.
    /// </summary>
    internal static void _cexit()
    {
        System.Console.Out.Flush();
        System.Console.Error.Flush();
    }
}
