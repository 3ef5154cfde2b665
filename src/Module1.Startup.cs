internal partial class Module1 {
    /// <summary>
    /// The module's start: the runtime runs it before the module's first use.
    /// </summary>
    [System.Security.SecuritySafeCritical]
    static unsafe Module1()
    {
        d.LanguageSupport languageSupport;
        ev(&languageSupport);
        try
        {
            ex(&languageSupport);
        }
        finally
        {
            ew(&languageSupport);
        }
    }

    // No loader reason is recorded here: the module is not loaded from a native DllMain.
    internal static uint __native_dllmain_reason = uint.MaxValue;
    internal static __enative_startup_state __native_startup_state;
    internal static bool be;
    internal static bool bh;
    internal static bool bl;
    internal static bool bg;
    internal static bool aq;
    internal static int bc;
    internal static int ba;
    internal static int bi;
    internal static int bw;
    internal static d.Progress.State ao;
    internal static d.Progress.State ax;
    internal static d.Progress.State bf;
    internal static d.Progress.State au;
    internal static unsafe void* bx;
    internal static unsafe delegate*<void>* bu;
    internal static unsafe delegate*<void>* bv;
    internal static unsafe delegate*<void>* __onexitbegin_app_domain;
    internal static unsafe delegate*<void>* __onexitend_app_domain;
    internal static ulong bt;
    internal static ulong __exit_list_size_app_domain;

    [System.Security.SecurityCritical]
    internal static unsafe void ep(
        d.LanguageSupport* a)
    {
        ec();
        ed();
        ee();
        ef();
        eg();
        eh();
        ei();
        aq = System.AppDomain.CurrentDomain.IsDefaultAppDomain();
        if (aq)
        {
            ao = d.Progress.State.Started;
            ek(a);
            ao = d.Progress.State.Completed;
        }
        fa((u*)a, "The C++ module failed to load during appdomain initialization.\n");
        au = d.Progress.State.Started;
        _initatexit_app_domain();
        au = d.Progress.State.Completed;
        bc = 1;
        eo(a);
    }

    /// <summary>
    /// The process-wide part of the load, run once: the native part, then the per-process exit list.
    /// </summary>
    [System.Security.SecurityCritical]
    internal static void eb()
    {
        if (dw())
        {
            if (dv() && !bh && __native_startup_state == __enative_startup_state.__uninitialized)
            {
                ax = d.Progress.State.Started;
                if (!dk())
                {
                    throw new System.InvalidOperationException("The native part of the module cannot be initialized while the loader attaches or detaches the process.");
                }
                __native_startup_state = __enative_startup_state.__initializing;
                __native_startup_state = __enative_startup_state.__initialized;
                bh = true;
                bl = true;
                ax = d.Progress.State.Completed;
            }
            if (du() && !be)
            {
                bf = d.Progress.State.Started;
                _initatexit_m();
                be = true;
                bf = d.Progress.State.Completed;
            }
        }
        bg = true;
    }

    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static bool du()
    {
        return true;
    }

    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static bool dv()
    {
        return true;
    }

    [System.Security.SecurityCritical]
    internal static unsafe void es()
    {
        er(null);
    }

    [System.Security.SecurityCritical]
    internal static unsafe void fe(
        object obj)
    {
        System.Runtime.InteropServices.GCHandle handle = System.Runtime.InteropServices.GCHandle.Alloc(obj);
        bx = System.Runtime.InteropServices.GCHandle.ToIntPtr(handle).ToPointer();
    }

    [System.Security.SecurityCritical]
    internal static unsafe object ff()
    {
        if (bx == null)
        {
            return null;
        }
        return ((System.Runtime.InteropServices.GCHandle)fc()).Target;
    }

    [System.Security.SecurityCritical]
    internal static unsafe void fg()
    {
        ((System.Runtime.InteropServices.GCHandle)fc()).Free();
        bx = null;
    }

    [System.Security.SecurityCritical]
    internal static unsafe void _exit_callback()
    {
        _run_exit_list(ref bu, ref bv);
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
        if (begin == null)
        {
            return;
        }
        delegate*<void>* first = (delegate*<void>*)DecodePointer(begin);
        delegate*<void>* entry = (delegate*<void>*)DecodePointer(end);
        while (entry > first)
        {
            entry = entry - 1;
            delegate*<void> function = (delegate*<void>)DecodePointer(*entry);
            if (function != null)
            {
                function();
            }
        }
        System.Runtime.InteropServices.Marshal.FreeHGlobal((System.IntPtr)first);
        begin = null;
        end = null;
        // Pairs with the fk in _initatexit_m and _initatexit_app_domain.
        fl();
    }
}
