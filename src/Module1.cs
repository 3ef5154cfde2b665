internal partial class Module1 {
    /// <summary>
    /// Copies every string of the native array into strArr. A null strArr is replaced by a new
    /// array, and any other array is resized to the native count, so the caller's reference can end
    /// up on a new array object. Each element is built with new string from the pointer WszArrayAt
    /// returns for that index. Example: strArr holding 5 items with a native count of 2 ends as a
    /// 2-element array whose two slots are both overwritten. A count of 0 gives an empty array and
    /// makes no WszArrayAt call.
    /// </summary>
    internal static unsafe void WszArrayToManaged(
        CWszArray* wszArr,
        ref string[] strArr)
    {
        int index;
        // The count is read once, before the loop, so the copy stops at this value.
        int length = WszArrayCount(wszArr);
        if (strArr == null)
        {
            strArr = new string[length];
        }
        else
        {
            // When the size changes, Array.Resize copies the kept elements into a new array, so
            // other references to the old array do not see the strings written below.
            System.Array.Resize<string>(ref strArr, length);
        }
        if (strArr != null)
        {
            index = 0;
            if (0 < length)
            {
                do
                {
                    strArr[index] = new string(WszArrayAt(wszArr, index));
                    index = index + 1;
                } while (index < length);
            }
        }
    }

    /// <summary>
    /// Makes the managed array mirror a native 16-bit array. A null ma is created, and any other ma
    /// goes through Array.Resize, which keeps the first min(old, new) values before the loop
    /// overwrites every slot. Example: ma of length 2 with a native count of 4 becomes length 4 and
    /// is filled from Int16ArrayAt indices 0 to 3.
    /// </summary>
    internal static unsafe void Int16ArrayToManaged(
        CInt16Array* a,
        ref short[] ma)
    {
        int index;
        int length = Int16ArrayCount(a);
        if (ma == null)
        {
            ma = new short[length];
        }
        else
        {
            System.Array.Resize<short>(ref ma, length);
        }
        if (ma != null)
        {
            index = 0;
            if (0 < length)
            {
                do
                {
                    ma[index] = Int16ArrayAt(a, index);
                    index = index + 1;
                } while (index < length);
            }
        }
    }

    /// <summary>
    /// Runs Int16ArrayClear on the native array, then passes each managed value to Int16ArrayAppend
    /// in index order. ma must not be null because its Length is read.
    /// </summary>
    internal static unsafe void Int16ArrayToNative(
        CInt16Array* a,
        short[] ma)
    {
        Int16ArrayClear(a);
        int index = 0;
        // The loop condition re-reads ma.Length on each pass. With an empty ma no Append call is
        // made, so only the clear takes effect.
        if (0 < ma.Length)
        {
            do
            {
                Int16ArrayAppend(a, ma[index]);
                index = index + 1;
            } while (index < ma.Length);
        }
    }

    /// <summary>
    /// Same copy as Int16ArrayToManaged, for 32-bit values.
    /// </summary>
    internal static unsafe void Int32ArrayToManaged(
        CInt32Array* a,
        ref int[] ma)
    {
        int index;
        int length = Int32ArrayCount(a);
        if (ma == null)
        {
            ma = new int[length];
        }
        else
        {
            System.Array.Resize<int>(ref ma, length);
        }
        if (ma != null)
        {
            index = 0;
            if (0 < length)
            {
                do
                {
                    ma[index] = Int32ArrayAt(a, index);
                    index = index + 1;
                } while (index < length);
            }
        }
    }

    /// <summary>
    /// Same order as Int16ArrayToNative: Int32ArrayClear first, then one Int32ArrayAppend call per
    /// element.
    /// </summary>
    internal static unsafe void Int32ArrayToNative(
        CInt32Array* a,
        int[] ma)
    {
        Int32ArrayClear(a);
        int index = 0;
        if (0 < ma.Length)
        {
            do
            {
                Int32ArrayAppend(a, ma[index]);
                index = index + 1;
            } while (index < ma.Length);
        }
    }

    /// <summary>
    /// Same copy as Int16ArrayToManaged, for float values.
    /// </summary>
    internal static unsafe void FloatArrayToManaged(
        CFloatArray* a,
        ref float[] ma)
    {
        int index;
        int length = FloatArrayCount(a);
        if (ma == null)
        {
            ma = new float[length];
        }
        else
        {
            System.Array.Resize<float>(ref ma, length);
        }
        if (ma != null)
        {
            index = 0;
            if (0 < length)
            {
                do
                {
                    ma[index] = FloatArrayAt(a, index);
                    index = index + 1;
                } while (index < length);
            }
        }
    }

    /// <summary>
    /// Same order as Int16ArrayToNative: FloatArrayClear first, then one FloatArrayAppend call per
    /// element.
    /// </summary>
    internal static unsafe void FloatArrayToNative(
        CFloatArray* a,
        float[] ma)
    {
        FloatArrayClear(a);
        int index = 0;
        if (0 < ma.Length)
        {
            do
            {
                FloatArrayAppend(a, ma[index]);
                index = index + 1;
            } while (index < ma.Length);
        }
    }

    /// <summary>
    /// Same copy as Int16ArrayToManaged, for double values.
    /// </summary>
    internal static unsafe void DoubleArrayToManaged(
        CDoubleArray* a,
        ref double[] ma)
    {
        int index;
        int length = DoubleArrayCount(a);
        if (ma == null)
        {
            ma = new double[length];
        }
        else
        {
            System.Array.Resize<double>(ref ma, length);
        }
        if (ma != null)
        {
            index = 0;
            if (0 < length)
            {
                do
                {
                    ma[index] = DoubleArrayAt(a, index);
                    index = index + 1;
                } while (index < length);
            }
        }
    }

    /// <summary>
    /// Same order as Int16ArrayToNative: DoubleArrayClear first, then one DoubleArrayAppend call
    /// per element.
    /// </summary>
    internal static unsafe void DoubleArrayToNative(
        CDoubleArray* a,
        double[] ma)
    {
        DoubleArrayClear(a);
        int index = 0;
        if (0 < ma.Length)
        {
            do
            {
                DoubleArrayAppend(a, ma[index]);
                index = index + 1;
            } while (index < ma.Length);
        }
    }

    /// <summary>
    /// Reads the first 4 bytes of the native object as its element count. The other Count helpers
    /// below read the same leading int from their own array types.
    /// </summary>
    internal static unsafe int WszArrayCount(
        CWszArray* a)
    {
        return *(int*)a;
    }

    /// <summary>
    /// Reads the first pointer-sized field of the native buffer and returns it as the data pointer.
    /// </summary>
    internal static unsafe byte* ByteBufferData(
        CByteBuffer* a)
    {
        return *(byte**)a;
    }

    internal static unsafe int Int16ArrayCount(
        CInt16Array* a)
    {
        return *(int*)a;
    }

    internal static unsafe int Int32ArrayCount(
        CInt32Array* a)
    {
        return *(int*)a;
    }

    internal static unsafe int FloatArrayCount(
        CFloatArray* a)
    {
        return *(int*)a;
    }

    internal static unsafe int DoubleArrayCount(
        CDoubleArray* a)
    {
        return *(int*)a;
    }

    /// <summary>
    /// Grows idArr by one slot and stores id at the new last index. A null idArr is first turned
    /// into an empty array, so the first call yields a one-element array. Example: [4, 7] with id 9
    /// becomes [4, 7, 9]. Array.Resize allocates a new array on each call, so the caller's
    /// reference changes every time.
    /// </summary>
    internal static void AppendId(
        ref int[] idArr,
        int id)
    {
        if (idArr == null)
        {
            idArr = new int[0];
        }
        int length = idArr.Length;
        System.Array.Resize<int>(ref idArr, length + 1);
        if (idArr != null)
        {
            idArr[length] = id;
        }
    }

    /// <summary>
    /// Copies the scalar fields of a native solid into sMg through its setters, then passes the
    /// profile and cutter ids from the two native int arrays to addProfileId and addCutterId in
    /// native index order. Nothing here removes ids that sMg already holds.
    /// </summary>
    internal static unsafe void SolidToManaged(
        CQmrSolid* sNat,
        ref Qmodel.CSolid sMg)
    {
        sMg.setId(SolidId(sNat));
        // The native type id is narrowed to sbyte before it is stored.
        sMg.setTypeId((sbyte)SolidTypeId(sNat));
        sMg.setMaterialId(SolidMaterialId(sNat));
        sMg.setTopMaterialId(SolidTopMaterialId(sNat));
        sMg.setBottomMaterialId(SolidBottomMaterialId(sNat));
        sMg.setPathId(SolidPathId(sNat));
        sMg.setIsVoidCutter(SolidIsVoidCutter(sNat));
        // The parameter value is chosen only after the setters above have run: extrusion depth for
        // an extrusion, otherwise revolve angle for a revolve. When both flags are false, no
        // parameter value is set.
        if (sMg.isExtrusion)
        {
            sMg.setParameterValue(SolidExtrusionDepth(sNat));
        }
        else if (sMg.isRevolve)
        {
            sMg.setParameterValue(SolidRevolveAngle(sNat));
        }
        int index;
        CInt32Array* profArrNat = SolidProfileIds(sNat);
        index = 0;
        // Int32ArrayCount is read again on every pass. An empty array skips the loop entirely, and
        // the cutter loop below works the same way.
        if (0 < Int32ArrayCount(profArrNat))
        {
            do
            {
                sMg.addProfileId(Int32ArrayAt(profArrNat, index));
                index = index + 1;
            } while (index < Int32ArrayCount(profArrNat));
        }
        CInt32Array* cutterArrNat = SolidCutterIds(sNat);
        index = 0;
        if (0 < Int32ArrayCount(cutterArrNat))
        {
            do
            {
                sMg.addCutterId(Int32ArrayAt(cutterArrNat, index));
                index = index + 1;
            } while (index < Int32ArrayCount(cutterArrNat));
        }
    }

    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static bool NativeInitializationAllowed()
    {
        // uint.MaxValue allows initialization outright. Otherwise only the values 0 and 1 refuse
        // it. Example: 2 returns true and 1 returns false.
        if (__native_dllmain_reason == uint.MaxValue)
        {
            return true;
        }
        return __native_dllmain_reason != 1u && __native_dllmain_reason != 0u;
    }

    internal static void ThrowNestedModuleLoadException(
        System.Exception innerException,
        System.Exception nestedException)
    {
        // Always throws and never returns. It keeps both the exception that stopped the load and
        // the one raised while cleaning up after it.
        throw new ModuleSupport.ModuleLoadExceptionHandlerException("A nested exception occurred after the primary exception that caused the C++ module to fail to load.\n", innerException, nestedException);
    }

    internal static void ThrowModuleLoadException(
        string errorMessage)
    {
        // Both overloads always throw ModuleLoadException. Load relies on this, so nothing after
        // its calls to them runs.
        throw new ModuleSupport.ModuleLoadException(errorMessage);
    }

    internal static void ThrowModuleLoadException(
        string errorMessage,
        System.Exception innerException)
    {
        throw new ModuleSupport.ModuleLoadException(errorMessage, innerException);
    }

    internal static void AddUnloadHandler(
        System.EventHandler handler)
    {
        // RegisterUnload uses this to hook DomainUnload into the module uninitializer.
        ModuleSupport.ModuleUninitializer._ModuleUninitializer.AddHandler(handler);
    }

    [System.Security.SecuritySafeCritical]
    internal static unsafe int DoNothing(
        void* cookie)
    {
        // The cookie is ignored and the result is always 0. The KeepAlive call does not affect it.
        System.GC.KeepAlive(int.MaxValue);
        return 0;
    }

    [System.Security.SecuritySafeCritical]
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static bool ProcessInitializationNeeded()
    {
        // True when the per-process part exists and is not yet initialized, or when the native
        // part exists, is not initialized and its startup state is still uninitialized. Example:
        // HasPerProcess false, HasNative true, nativeInitialized false and the state uninitialized
        // give true.
        return HasPerProcess() && !perProcessInitialized || HasNative() && !nativeInitialized && __native_startup_state == __enative_startup_state.__uninitialized;
    }

    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static bool IsDefaultDomainInitialized()
    {
        return defaultDomainInitialized;
    }

    internal static void ResetInitialized()
    {
        // With initialized at 0, DomainUnload skips its teardown, because it needs a nonzero
        // value.
        initialized = 0;
    }

    internal static void ResetUnloadStarted()
    {
        unloadStarted = 0;
    }

    internal static void ResetIsDefaultDomain()
    {
        isDefaultDomain = false;
    }

    internal static void ResetDefaultDomainProgress()
    {
        // Each of these progress Reset methods puts one progress field back to Uninitialized and
        // touches nothing else.
        defaultDomainProgress = ModuleSupport.Progress.State.Uninitialized;
    }

    internal static void ResetNativeProgress()
    {
        nativeProgress = ModuleSupport.Progress.State.Uninitialized;
    }

    internal static void ResetPerProcessProgress()
    {
        perProcessProgress = ModuleSupport.Progress.State.Uninitialized;
    }

    internal static void ResetAppDomainProgress()
    {
        appDomainProgress = ModuleSupport.Progress.State.Uninitialized;
    }

    [System.Security.SecurityCritical]
    internal static unsafe void InitializeDefaultDomain(
        ModuleSupport.LanguageSupport* languageSupport)
    {
        // The message is stored before InitializeProcess runs. If InitializeProcess throws, Load's
        // catch reads this text back through StringHandleGet.
        StringHandleSet((StringHandle*)languageSupport, "The C++ module failed to load while attempting to initialize the default appdomain.\n");
        InitializeProcess();
    }

    [System.Diagnostics.DebuggerStepThrough]
    [System.Security.SecurityCritical]
    internal static unsafe void RegisterUnload(
        ModuleSupport.LanguageSupport* languageSupport)
    {
        // The text is stored before AddUnloadHandler runs, so it is in the handle if registration
        // throws.
        StringHandleSet((StringHandle*)languageSupport, "The C++ module failed to load during registration for the unload events.\n");
        // DomainUnload is registered to run when the module is unloaded.
        AddUnloadHandler(new System.EventHandler(DomainUnload));
    }

    [System.Security.SecurityCritical]
    internal static void UninitializeAppDomain()
    {
        // DomainUnload and CleanupFailedLoad both call this before any default-domain teardown.
        _app_exit_callback();
    }

    [System.Security.SecurityCritical]
    internal static unsafe int UninitializeProcess(
        void* value)
    {
        // If the exit callback throws, perProcessInitialized and nativeInitialized keep their old
        // values, because they are cleared only after it returns.
        _exit_callback();
        perProcessInitialized = false;
        // _cexit and the startup-state reset run only when nativeNeedsExit is set, and
        // nativeNeedsExit is cleared afterwards, so they run at most once per set.
        if (nativeNeedsExit)
        {
            _cexit();
            __native_startup_state = __enative_startup_state.__uninitialized;
            nativeNeedsExit = false;
        }
        nativeInitialized = false;
        // The value argument is not used, and the result is always 0.
        return 0;
    }

    [System.Security.SecurityCritical]
    [System.Runtime.ConstrainedExecution.ReliabilityContract(System.Runtime.ConstrainedExecution.Consistency.WillNotCorruptState, System.Runtime.ConstrainedExecution.Cer.Success)]
    [System.Runtime.ConstrainedExecution.PrePrepareMethod]
    internal static void DomainUnload(
        object source,
        System.EventArgs arguments)
    {
        // The exchange lets only the first caller through while unloadStarted is 0. Repeated unload
        // events therefore do not run UninitializeAppDomain twice; ResetUnloadStarted clears
        // unloadStarted again.
        if (initialized != 0 && System.Threading.Interlocked.Exchange(ref unloadStarted, 1) == 0)
        {
            // UninitializeAppDomain always runs, but UninitializeDefaultDomain runs only for the
            // caller that takes domainCount to zero.
            bool lastDomain = System.Threading.Interlocked.Decrement(ref domainCount) == 0;
            UninitializeAppDomain();
            if (lastDomain)
            {
                UninitializeDefaultDomain();
            }
        }
    }

    [System.Security.SecurityCritical]
    [System.Diagnostics.DebuggerStepThrough]
    [System.Runtime.ConstrainedExecution.ReliabilityContract(System.Runtime.ConstrainedExecution.Consistency.WillNotCorruptState, System.Runtime.ConstrainedExecution.Cer.Success)]
    internal static unsafe void CleanupFailedLoad(
        ModuleSupport.LanguageSupport* languageSupport,
        System.Exception innerException)
    {
        // Any exception thrown during cleanup is passed to ThrowNestedModuleLoadException with the
        // original load exception, and ThrowNestedModuleLoadException always throws.
        try
        {
            // Takes back the domainCount increment that Load made. Example: with one loaded domain
            // the count goes from 1 to 0, lastDomain is true, and the default domain is torn down
            // after the app domain.
            bool lastDomain = System.Threading.Interlocked.Decrement(ref domainCount) == 0;
            UninitializeAppDomain();
            if (lastDomain)
            {
                UninitializeDefaultDomain();
            }
        }
        catch (System.Exception nestedException)
        {
            ThrowNestedModuleLoadException(innerException, nestedException);
        }
        catch
        {
            ThrowNestedModuleLoadException(innerException, null);
        }
    }

    [System.Security.SecurityCritical]
    internal static unsafe ModuleSupport.LanguageSupport* LanguageSupportInit(
        ModuleSupport.LanguageSupport* languageSupport)
    {
        // Puts the string handle into the first 8 bytes of languageSupport and returns the same
        // pointer. This must run before Load stores any message, and LanguageSupportFree releases
        // the handle afterwards.
        StringHandleInit((StringHandle*)languageSupport);
        return languageSupport;
    }

    [System.Security.SecurityCritical]
    internal static unsafe void LanguageSupportFree(
        ModuleSupport.LanguageSupport* languageSupport)
    {
        StringHandleFree((StringHandle*)languageSupport);
    }

    [System.Diagnostics.DebuggerStepThrough]
    [System.Security.SecurityCritical]
    [System.Runtime.ConstrainedExecution.ReliabilityContract(System.Runtime.ConstrainedExecution.Consistency.WillNotCorruptState, System.Runtime.ConstrainedExecution.Cer.Success)]
    internal static unsafe void Load(
        ModuleSupport.LanguageSupport* languageSupport)
    {
        // counted records whether domainCount was raised, so a failure before the increment does
        // not decrement it.
        bool counted = false;
        System.Runtime.CompilerServices.RuntimeHelpers.PrepareConstrainedRegions();
        try
        {
            // This general message stays in place unless a later step stores a more specific one.
            StringHandleSet((StringHandle*)languageSupport, "The C++ module failed to load.\n");
            // The increment sits in a finally block. On .NET Framework a thread abort cannot
            // interrupt it, so domainCount and counted change together. The catch blocks undo the
            // count only when it was actually taken.
            System.Runtime.CompilerServices.RuntimeHelpers.PrepareConstrainedRegions();
            try
            {
            }
            finally
            {
                System.Threading.Interlocked.Increment(ref domainCount);
                counted = true;
            }
            // Any exception from RunLoadSteps lands in the catch blocks below.
            RunLoadSteps(languageSupport);
        }
        catch (System.Exception loadException)
        {
            if (counted)
            {
                CleanupFailedLoad(languageSupport, loadException);
            }
            // ThrowModuleLoadException always throws. The message is whichever one StringHandleSet
            // stored last, naming the step that failed.
            ThrowModuleLoadException(StringHandleGet((StringHandle*)languageSupport), loadException);
        }
        catch
        {
            // This catch takes thrown objects that are not System.Exception, so no inner exception
            // is passed on.
            if (counted)
            {
                CleanupFailedLoad(languageSupport, null);
            }
            ThrowModuleLoadException(StringHandleGet((StringHandle*)languageSupport), null);
        }
    }

    [System.Security.SecuritySafeCritical]
    [System.Diagnostics.DebuggerStepThrough]
    internal static unsafe StringHandle* StringHandleInit(
        StringHandle* slot)
    {
        // The handle starts with a null target. Its value is kept in the first 8 bytes of slot,
        // where StringHandleFree, StringHandleSet and StringHandleGet read it back.
        System.IntPtr handle = (System.IntPtr)System.Runtime.InteropServices.GCHandle.Alloc(null);
        *(long*)slot = (long)handle.ToPointer();
        return slot;
    }

    [System.Security.SecurityCritical]
    [System.Diagnostics.DebuggerStepThrough]
    internal static unsafe void StringHandleFree(
        StringHandle* slot)
    {
        // The slot's 8 bytes are turned back into the GCHandle that StringHandleInit stored.
        System.IntPtr source = new System.IntPtr(*(long*)slot);
        System.Runtime.InteropServices.GCHandle handle = (System.Runtime.InteropServices.GCHandle)source;
        // After Free the slot is set to 0. StringHandleInit must run again before StringHandleSet
        // or StringHandleGet use the slot.
        handle.Free();
        *(long*)slot = 0L;
    }

    [System.Security.SecurityCritical]
    [System.Diagnostics.DebuggerStepThrough]
    internal static unsafe StringHandle* StringHandleSet(
        StringHandle* slot,
        string text)
    {
        System.IntPtr value = new System.IntPtr(*(long*)slot);
        System.Runtime.InteropServices.GCHandle handle = (System.Runtime.InteropServices.GCHandle)value;
        // Only the target changes. The handle value in the slot stays the same, and the previous
        // string is no longer held by the handle.
        handle.Target = text;
        return slot;
    }

    [System.Security.SecuritySafeCritical]
    internal static unsafe string StringHandleGet(
        StringHandle* slot)
    {
        System.IntPtr value = new System.IntPtr(*(long*)slot);
        System.Runtime.InteropServices.GCHandle handle = (System.Runtime.InteropServices.GCHandle)value;
        // Returns null until StringHandleSet has stored a text, because the handle starts with a
        // null target.
        return (string)handle.Target;
    }

    [System.Diagnostics.DebuggerStepThrough]
    [System.Security.SecurityCritical]
    internal static unsafe System.ValueType ExitLockGCHandle()
    {
        // Returns the GCHandle rebuilt from exitLockHandle, boxed, or null when no handle is
        // stored.
        if (exitLockHandle != null)
        {
            System.IntPtr source = new System.IntPtr(exitLockHandle);
            return System.Runtime.InteropServices.GCHandle.FromIntPtr(source);
        }
        return null;
    }

    [System.Diagnostics.DebuggerStepThrough]
    [System.Security.SecurityCritical]
    internal static unsafe void ExitLockSetObject(
        object obj)
    {
        // The stored handle is dropped before ExitLockAllocHandle receives the new object. The old
        // handle is not freed here.
        exitLockHandle = null;
        ExitLockAllocHandle(obj);
    }

    [System.Diagnostics.DebuggerStepThrough]
    [System.Security.SecuritySafeCritical]
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static bool ExitLockIsInitialized()
    {
        // The answer depends on the lock object, not on exitLockCount.
        return ExitLockObject() != null;
    }

    [System.Diagnostics.DebuggerStepThrough]
    [System.Security.SecurityCritical]
    internal static void ExitLockAddRef()
    {
        // The first reference creates the lock object and restarts the count, so the count ends at
        // 1; every later call only adds 1. Example: three calls leave the count at 1, 2 and 3.
        if (!ExitLockIsInitialized())
        {
            ExitLockSetObject(new object());
            exitLockCount = 0;
        }
        exitLockCount = exitLockCount + 1;
    }

    [System.Diagnostics.DebuggerStepThrough]
    [System.Security.SecurityCritical]
    internal static void ExitLockRemoveRef()
    {
        // ExitLockAddRef and ExitLockRemoveRef must be called in pairs. ExitLockFreeHandle runs
        // when the count returns to zero.
        exitLockCount = exitLockCount - 1;
        if (exitLockCount == 0)
        {
            ExitLockFreeHandle();
        }
    }

    [System.Diagnostics.DebuggerStepThrough]
    [System.Security.SecurityCritical]
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static bool ExitLockInitialize()
    {
        // Each call takes one reference, so both _initatexit methods below add to exitLockCount.
        ExitLockAddRef();
        return ExitLockIsInitialized();
    }

    [System.Diagnostics.DebuggerStepThrough]
    [System.Security.SecurityCritical]
    internal static void ExitLockUninitialize()
    {
        ExitLockRemoveRef();
    }

    [System.Diagnostics.DebuggerStepThrough]
    [System.Security.SecurityCritical]
    internal static unsafe int _initatexit_m()
    {
        int result = 0;
        if (ExitLockInitialize())
        {
            // 256 bytes with a list size of 32 gives 8 bytes per entry. The pointer is stored
            // through EncodePointer, and begin and end start equal, so the list holds no entries
            // yet.
            System.IntPtr hGlobal = System.Runtime.InteropServices.Marshal.AllocHGlobal(256);
            __onexitbegin_m = (delegate*<void>*)EncodePointer(hGlobal.ToPointer());
            __onexitend_m = __onexitbegin_m;
            __exit_list_size = 32ul;
            result = 1;
        }
        // Returns 1 only when ExitLockInitialize succeeded. _initatexit_app_domain below returns 1
        // either way.
        return result;
    }

    [System.Security.SecurityCritical]
    [System.Diagnostics.DebuggerStepThrough]
    internal static unsafe int _initatexit_app_domain()
    {
        if (ExitLockInitialize())
        {
            // Same setup as _initatexit_m, for the app-domain list. If ExitLockInitialize returns
            // false, nothing is allocated and the three fields keep their previous values.
            System.IntPtr hGlobal = System.Runtime.InteropServices.Marshal.AllocHGlobal(256);
            __onexitbegin_app_domain = (delegate*<void>*)EncodePointer(hGlobal.ToPointer());
            __onexitend_app_domain = __onexitbegin_app_domain;
            __exit_list_size_app_domain = 32ul;
        }
        return 1;
    }

    [System.Diagnostics.DebuggerStepThrough]
    internal static System.ModuleHandle ThisModuleHandle()
    {
        // The handle belongs to the module that declares ThisModule.
        return typeof(ModuleSupport.ThisModule).Module.ModuleHandle;
    }

    [System.Diagnostics.DebuggerStepThrough]
    [System.Security.SecurityCritical]
    internal static unsafe delegate*<void*> ResolveMethodPointer(
        delegate*<void*> methodToken)
    {
        // The argument is never called. Its value is truncated to an int metadata token, resolved
        // in this module to a method handle, and that method's native entry pointer is returned.
        System.IntPtr functionPointer = ThisModuleHandle().ResolveMethodHandle((int)(nint)methodToken).GetFunctionPointer();
        return (delegate*<void*>)functionPointer.ToPointer();
    }
}
