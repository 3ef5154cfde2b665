namespace ModuleSupport
{
    /// <summary>
    /// The load steps' error message slot: its 8 bytes are the StringHandle that StringHandleInit,
    /// StringHandleFree, StringHandleSet and StringHandleGet use.
    /// </summary>
    [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Size = 8)]
    internal struct LanguageSupport
    {
    }

    /// <summary>
    /// A type whose Module is this module.
    /// </summary>
    internal class ThisModule
    {
    }

    internal static class Progress
    {
        internal enum State
        {
            Uninitialized,
            Started,
            Completed
        }
    }

    public class ModuleLoadException :
        System.Exception
    {
        public ModuleLoadException(
            string message)
            : base(message)
        {
        }

        public ModuleLoadException(
            string message,
            System.Exception innerException)
            : base(message, innerException)
        {
        }
    }

    /// <summary>
    /// A load failure followed by a second failure while the load was being undone.
    /// </summary>
    public class ModuleLoadExceptionHandlerException :
        ModuleLoadException
    {
        public ModuleLoadExceptionHandlerException(
            string message,
            System.Exception innerException,
            System.Exception nestedException)
            : base(message, innerException)
        {
            NestedException = nestedException;
        }

        public System.Exception NestedException { get; }
    }

    internal class ModuleUninitializer
    {
        internal static readonly ModuleUninitializer _ModuleUninitializer = new ModuleUninitializer();

        internal void AddHandler(
            System.EventHandler handler)
        {
            // This runtime raises no DomainUnload for the default domain, so the handler runs on
            // process exit.
            System.AppDomain.CurrentDomain.ProcessExit += handler;
        }
    }
}

/// <summary>
/// One GCHandle value.
/// </summary>
[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Size = 8)]
internal struct StringHandle
{
}

internal enum __enative_startup_state
{
    __uninitialized,
    __initializing,
    __initialized
}
