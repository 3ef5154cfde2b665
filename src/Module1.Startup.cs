internal partial class Module1 {
    /// <summary>
    /// The module's start: the runtime runs it before the module's first use.
    /// </summary>
    [System.Security.SecuritySafeCritical]
    static unsafe Module1()
    {
        ModuleSupport.LanguageSupport languageSupport;
        // The 8-byte slot lives on this stack frame and must be initialized before Load can set or
        // read its message.
        LanguageSupportInit(&languageSupport);
        try
        {
            Load(&languageSupport);
        }
        finally
        {
            // Runs whether Load returns or throws, so the slot's handle is always released; an
            // exception from Load still leaves the static constructor as a type initialization
            // failure.
            LanguageSupportFree(&languageSupport);
        }
    }

    // No loader reason is recorded here: the module is not loaded from a native DllMain.
    internal static uint __native_dllmain_reason = uint.MaxValue;
    /// <summary>
    /// Goes from __uninitialized through __initializing to __initialized in InitializeProcess, and
    /// the native part is started only from __uninitialized.
    /// </summary>
    internal static __enative_startup_state __native_startup_state;
    internal static bool perProcessInitialized;
    internal static bool nativeInitialized;
    internal static bool nativeNeedsExit;
    internal static bool defaultDomainInitialized;
    internal static bool isDefaultDomain;
    /// <summary>
    /// Used as 0 or 1 flags. RunLoadSteps sets initialized to 1 only after both of its steps
    /// complete.
    /// </summary>
    internal static int initialized;
    internal static int unloadStarted;
    internal static int domainCount;
    /// <summary>
    /// The tests read 2 here after a load, one per exit list, and 0 after unload, when each list's
    /// run has paired its ExitLockInitialize.
    /// </summary>
    internal static int exitLockCount;
    /// <summary>
    /// Each step sets its state to Started before it runs and Completed after, so a state left at
    /// Started marks the step that threw.
    /// </summary>
    internal static ModuleSupport.Progress.State defaultDomainProgress;
    internal static ModuleSupport.Progress.State nativeProgress;
    internal static ModuleSupport.Progress.State perProcessProgress;
    internal static ModuleSupport.Progress.State appDomainProgress;
    /// <summary>
    /// The exit lock's GCHandle, kept as a raw pointer; null while no handle is allocated.
    /// </summary>
    internal static unsafe void* exitLockHandle;
    /// <summary>
    /// Ends of the per-process exit list, run by _exit_callback; the _app_domain pair is run by
    /// _app_exit_callback. A null begin means the list is not set up or has already run.
    /// </summary>
    internal static unsafe delegate*<void>* __onexitbegin_m;
    internal static unsafe delegate*<void>* __onexitend_m;
    internal static unsafe delegate*<void>* __onexitbegin_app_domain;
    internal static unsafe delegate*<void>* __onexitend_app_domain;
    internal static ulong __exit_list_size;
    internal static ulong __exit_list_size_app_domain;

    [System.Security.SecurityCritical]
    internal static unsafe void RunLoadSteps(
        ModuleSupport.LanguageSupport* languageSupport)
    {
        // Clears every flag and progress state first, so values left by an earlier load can't be
        // mistaken for this one's.
        ResetInitialized();
        ResetUnloadStarted();
        ResetIsDefaultDomain();
        ResetDefaultDomainProgress();
        ResetNativeProgress();
        ResetPerProcessProgress();
        ResetAppDomainProgress();
        // Only the default domain runs InitializeDefaultDomain, bracketed by its own progress
        // state.
        isDefaultDomain = System.AppDomain.CurrentDomain.IsDefaultAppDomain();
        if (isDefaultDomain)
        {
            defaultDomainProgress = ModuleSupport.Progress.State.Started;
            InitializeDefaultDomain(languageSupport);
            defaultDomainProgress = ModuleSupport.Progress.State.Completed;
        }
        // From here on the slot holds the appdomain message, so a failure in the steps below is
        // reported with it.
        StringHandleSet((StringHandle*)languageSupport, "The C++ module failed to load during appdomain initialization.\n");
        appDomainProgress = ModuleSupport.Progress.State.Started;
        _initatexit_app_domain();
        appDomainProgress = ModuleSupport.Progress.State.Completed;
        // Set only after both steps complete; the unload handler is registered last.
        initialized = 1;
        RegisterUnload(languageSupport);
    }

    /// <summary>
    /// The process-wide part of the load, run once: the native part, then the per-process exit
    /// list.
    /// </summary>
    [System.Security.SecurityCritical]
    internal static void InitializeProcess()
    {
        // When this is false the body is skipped, but defaultDomainInitialized still ends true.
        if (ProcessInitializationNeeded())
        {
            // HasNative is fixed true, so entry depends on nativeInitialized and the startup
            // state, which keep the native part from starting twice.
            if (HasNative() && !nativeInitialized && __native_startup_state == __enative_startup_state.__uninitialized)
            {
                nativeProgress = ModuleSupport.Progress.State.Started;
                // The tests make this refuse by setting __native_dllmain_reason; the exception
                // reaches them as the InnerException of a ModuleLoadException.
                if (!NativeInitializationAllowed())
                {
                    throw new System.InvalidOperationException("The native part of the module cannot be initialized while the loader attaches or detaches the process.");
                }
                // nativeNeedsExit records that the native part has to be shut down at exit.
                __native_startup_state = __enative_startup_state.__initializing;
                __native_startup_state = __enative_startup_state.__initialized;
                nativeInitialized = true;
                nativeNeedsExit = true;
                nativeProgress = ModuleSupport.Progress.State.Completed;
            }
            // perProcessInitialized turns false again after an unload, as the tests check, so a
            // later load can build the list again.
            if (HasPerProcess() && !perProcessInitialized)
            {
                perProcessProgress = ModuleSupport.Progress.State.Started;
                _initatexit_m();
                perProcessInitialized = true;
                perProcessProgress = ModuleSupport.Progress.State.Completed;
            }
        }
        defaultDomainInitialized = true;
    }

    /// <summary>
    /// Fixed true and marshalled as a one-byte bool, so InitializeProcess's checks depend only on
    /// the flags.
    /// </summary>
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static bool HasPerProcess()
    {
        return true;
    }

    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static bool HasNative()
    {
        return true;
    }

    [System.Security.SecurityCritical]
    internal static unsafe void UninitializeDefaultDomain()
    {
        UninitializeProcess(null);
    }

    [System.Security.SecurityCritical]
    internal static unsafe void ExitLockAllocHandle(
        object obj)
    {
        // GCHandle.Alloc makes a normal handle that keeps obj alive until ExitLockFreeHandle frees
        // it; its IntPtr form is stored as a raw pointer.
        System.Runtime.InteropServices.GCHandle handle = System.Runtime.InteropServices.GCHandle.Alloc(obj);
        exitLockHandle = System.Runtime.InteropServices.GCHandle.ToIntPtr(handle).ToPointer();
    }

    [System.Security.SecurityCritical]
    internal static unsafe object ExitLockObject()
    {
        // With no handle allocated the caller gets null instead of a handle built from a null
        // pointer.
        if (exitLockHandle == null)
        {
            return null;
        }
        return ((System.Runtime.InteropServices.GCHandle)ExitLockGCHandle()).Target;
    }

    [System.Security.SecurityCritical]
    internal static unsafe void ExitLockFreeHandle()
    {
        ((System.Runtime.InteropServices.GCHandle)ExitLockGCHandle()).Free();
        // Nulling the pointer after Free makes ExitLockObject return null rather than read the
        // freed handle.
        exitLockHandle = null;
    }

    [System.Security.SecurityCritical]
    internal static unsafe void _exit_callback()
    {
        // Runs the per-process list; _app_exit_callback does the same for the appdomain list.
        _run_exit_list(ref __onexitbegin_m, ref __onexitend_m);
    }

    [System.Security.SecurityCritical]
    internal static unsafe void _app_exit_callback()
    {
        _run_exit_list(ref __onexitbegin_app_domain, ref __onexitend_app_domain);
    }

    /// <summary>
    /// Calls the list's entries from the last to the first, frees it and nulls both ends. Both ends
    /// and the entries are stored encoded. A list that is already null is left alone.
    /// </summary>
    [System.Security.SecurityCritical]
    private static unsafe void _run_exit_list(
        ref delegate*<void>* begin,
        ref delegate*<void>* end)
    {
        // Returning early also skips ExitLockUninitialize, so a second unload leaves exitLockCount
        // at 0, as the tests check.
        if (begin == null)
        {
            return;
        }
        delegate*<void>* first = (delegate*<void>*)DecodePointer(begin);
        delegate*<void>* entry = (delegate*<void>*)DecodePointer(end);
        // Walks back from the end: with three entries, entry becomes end-1, end-2 and end-3, then
        // equals first and stops, so the last entry stored runs first.
        while (entry > first)
        {
            entry = entry - 1;
            delegate*<void> function = (delegate*<void>)DecodePointer(*entry);
            // Entries that decode to null are skipped.
            if (function != null)
            {
                function();
            }
        }
        // The block is freed through its decoded start address.
        System.Runtime.InteropServices.Marshal.FreeHGlobal((System.IntPtr)first);
        begin = null;
        end = null;
        // Pairs with the ExitLockInitialize in _initatexit_m and _initatexit_app_domain.
        ExitLockUninitialize();
    }
}
