namespace Qbase
{
    /// <summary>
    /// Owns one native attribute info block, freed through Dispose. If the native allocation
    /// returned null, the methods act as on an empty iterator.
    /// </summary>
    public class CQbAttributeIterator :
        System.IDisposable
    {
        protected unsafe CQbAttributeInfo* m_ai;

        public unsafe CQbAttributeIterator()
        {
            CQbAttributeInfo* localCQbAttributeInfo;
            CQbAttributeInfo* num;
            bool localBool;
            // The block is 16 bytes. If AttributeInfoInit throws, the finally deletes the raw block
            // because localBool is still false.
            localCQbAttributeInfo = (CQbAttributeInfo*)Module1.@new(16ul);
            num = localCQbAttributeInfo;
            localBool = false;
            try
            {
                if (num != null)
                {
                    localCQbAttributeInfo = Module1.AttributeInfoInit(num);
                    localBool = true;
                }
                else
                {
                    localCQbAttributeInfo = null;
                    localBool = true;
                }
            }
            finally
            {
                if (!localBool)
                {
                    Module1.delete((void*)num);
                }
            }
            m_ai = localCQbAttributeInfo;
        }

        public unsafe void reset()
        {
            CQbAttributeInfo* localCQbAttributeInfo = m_ai;
            if (localCQbAttributeInfo != null)
            {
                Module1.AttributeInfoReset(localCQbAttributeInfo);
            }
        }

        public unsafe int nmbOfAttributes()
        {
            CQbAttributeInfo* localCQbAttributeInfo = m_ai;
            int localInt;
            if (localCQbAttributeInfo != null)
            {
                localInt = Module1.AttributeInfoCount(localCQbAttributeInfo);
            }
            else
            {
                // Without a native block the count is 0.
                localInt = 0;
            }
            return localInt;
        }

        /// <summary>
        /// The pointer stays owned by this object and is invalid after Dispose.
        /// </summary>
        protected internal unsafe CQbAttributeInfo* nativeInfo()
        {
            return m_ai;
        }

        private unsafe void FreeNative()
        {
            CQbAttributeInfo* localCQbAttributeInfo1;
            CQbAttributeInfo* localCQbAttributeInfo2;
            localCQbAttributeInfo1 = m_ai;
            if (localCQbAttributeInfo1 != null)
            {
                localCQbAttributeInfo2 = localCQbAttributeInfo1;
                // AttributeInfoRelease runs before the memory is released. m_ai is nulled so a
                // second Dispose does nothing.
                Module1.AttributeInfoRelease(localCQbAttributeInfo2);
                Module1.delete((void*)localCQbAttributeInfo2);
                m_ai = null;
            }
        }

        [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
        protected virtual void Dispose(
            [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
            bool disposing)
        {
            FreeNative();
        }

        public void Dispose()
        {
            Dispose(true);
            System.GC.SuppressFinalize(this);
        }
    }

    /// <summary>
    /// Owns one 8-byte native record, with the same construction cleanup and null handling as
    /// CQbAttributeIterator.
    /// </summary>
    public class CQbRecord :
        System.IDisposable
    {
        protected unsafe CQbRec* m_r;

        public unsafe CQbRecord()
        {
            CQbRec* localCQbRec;
            CQbRec* num;
            bool localBool;
            localCQbRec = (CQbRec*)Module1.@new(8ul);
            num = localCQbRec;
            localBool = false;
            try
            {
                if (num != null)
                {
                    localCQbRec = Module1.RecInit(num);
                    localBool = true;
                }
                else
                {
                    localCQbRec = null;
                    localBool = true;
                }
            }
            finally
            {
                if (!localBool)
                {
                    Module1.delete((void*)num);
                }
            }
            m_r = localCQbRec;
        }

        public unsafe void reset()
        {
            CQbRec* localCQbRec = m_r;
            if (localCQbRec != null)
            {
                Module1.RecReset(localCQbRec);
            }
        }

        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
        public unsafe bool dataOk()
        {
            bool localBool;
            CQbRec* localCQbRec = m_r;
            if (localCQbRec != null)
            {
                localBool = Module1.RecDataOk(localCQbRec);
            }
            else
            {
                localBool = false;
            }
            return localBool;
        }

        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
        public unsafe bool isEqualTo(
            CQbRecord rec)
        {
            bool localBool;
            CQbRec* localCQbRec = m_r;
            // Returns false when this record has no native data or rec is null.
            if (localCQbRec != null && rec != null)
            {
                CQbRec* localCQbRec2 = rec.m_r;
                localBool = Module1.RecIsEqualTo(localCQbRec, localCQbRec2);
            }
            else
            {
                localBool = false;
            }
            return localBool;
        }

        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
        public unsafe bool copyFrom(
            CQbRecord rec)
        {
            bool localBool;
            CQbRec* localCQbRec = m_r;
            // Returns false without copying when either side is missing; otherwise it returns
            // RecCopyFrom's result.
            if (localCQbRec != null && rec != null)
            {
                CQbRec* localCQbRec2 = rec.m_r;
                localBool = Module1.RecCopyFrom(localCQbRec, localCQbRec2);
            }
            else
            {
                localBool = false;
            }
            return localBool;
        }

        /// <summary>
        /// The pointer stays owned by this record and is invalid after Dispose.
        /// </summary>
        protected internal unsafe CQbRec* nativeRec()
        {
            return m_r;
        }

        private unsafe void FreeNative()
        {
            CQbRec* localCQbRec1;
            CQbRec* localCQbRec2;
            localCQbRec1 = m_r;
            if (localCQbRec1 != null)
            {
                localCQbRec2 = localCQbRec1;
                // RecRelease runs before the memory is released. m_r is nulled so a second Dispose
                // does nothing.
                Module1.RecRelease(localCQbRec2);
                Module1.delete((void*)localCQbRec2);
                m_r = null;
            }
        }

        [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
        protected virtual void Dispose(
            [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
            bool disposing)
        {
            FreeNative();
        }

        public void Dispose()
        {
            Dispose(true);
            System.GC.SuppressFinalize(this);
        }
    }
}
