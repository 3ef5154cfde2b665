/*
 * Wraps native attribute-info and record objects in disposable managed classes. Each constructor
 * allocates a fixed-size block with Module1.@new, initializes it in place and keeps the resulting
 * pointer. Dispose calls the matching Release function, deletes the block and nulls the pointer.
 * Every public method checks that pointer first and returns 0 or false, or does nothing, when it
 * is null, so a wrapper whose allocation returned null, or one already disposed, acts as empty
 * without calling native code. The nativeInfo and nativeRec accessors hand the pointer to other
 * code while the wrapper keeps ownership.
 */
namespace Qbase
{
    /// <summary>
    /// Owns one 16-byte native attribute-info block, which is created in the constructor and freed
    /// through Dispose.
    /// </summary>
    public class CQbAttributeIterator :
        System.IDisposable
    {
        protected unsafe CQbAttributeInfo* m_ai;

        public unsafe CQbAttributeIterator()
        {
            CQbAttributeInfo* info;
            CQbAttributeInfo* block;
            bool constructed;
            // The block is 16 bytes. If AttributeInfoInit throws, the finally deletes block
            // because constructed is still false.
            block = (CQbAttributeInfo*)Module1.@new(16ul);
            constructed = false;
            try
            {
                if (block != null)
                {
                    // m_ai takes the pointer that AttributeInfoInit returns, which FreeNative
                    // later releases and deletes.
                    info = Module1.AttributeInfoInit(block);
                    constructed = true;
                }
                else
                {
                    info = null;
                    constructed = true;
                }
            }
            finally
            {
                if (!constructed)
                {
                    Module1.delete(block);
                }
            }
            m_ai = info;
        }

        public unsafe void reset()
        {
            if (m_ai != null)
            {
                Module1.AttributeInfoReset(m_ai);
            }
        }

        public unsafe int nmbOfAttributes()
        {
            int count;
            if (m_ai != null)
            {
                // Counting is left to the native object. A wrapper with no native object reports
                // 0.
                count = Module1.AttributeInfoCount(m_ai);
            }
            else
            {
                count = 0;
            }
            return count;
        }

        /// <summary>
        /// The pointer stays owned by this wrapper. After Dispose this returns null, and any
        /// pointer obtained earlier refers to deleted memory.
        /// </summary>
        protected internal unsafe CQbAttributeInfo* nativeInfo()
        {
            return m_ai;
        }

        private unsafe void FreeNative()
        {
            if (m_ai != null)
            {
                // AttributeInfoRelease runs before the memory is released. m_ai is nulled so a
                // second Dispose does nothing.
                Module1.AttributeInfoRelease(m_ai);
                Module1.delete(m_ai);
                m_ai = null;
            }
        }

        [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
        protected virtual void Dispose(
            [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
            bool disposing)
        {
            // disposing is ignored, so the native object is freed the same way whichever path
            // calls this.
            FreeNative();
        }

        public void Dispose()
        {
            Dispose(true);
            System.GC.SuppressFinalize(this);
        }
    }

    /// <summary>
    /// Owns one 8-byte native record block, with the same lifetime and null rules as
    /// CQbAttributeIterator.
    /// </summary>
    public class CQbRecord :
        System.IDisposable
    {
        protected unsafe CQbRec* m_r;

        public unsafe CQbRecord()
        {
            CQbRec* rec;
            CQbRec* block;
            bool constructed;
            // Construction follows the same guarded pattern as the attribute-info block: the block
            // is deleted only when RecInit throws.
            block = (CQbRec*)Module1.@new(8ul);
            constructed = false;
            try
            {
                if (block != null)
                {
                    rec = Module1.RecInit(block);
                    constructed = true;
                }
                else
                {
                    rec = null;
                    constructed = true;
                }
            }
            finally
            {
                if (!constructed)
                {
                    Module1.delete(block);
                }
            }
            m_r = rec;
        }

        public unsafe void reset()
        {
            if (m_r != null)
            {
                Module1.RecReset(m_r);
            }
        }

        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
        public unsafe bool dataOk()
        {
            bool result;
            if (m_r != null)
            {
                // The result comes from RecDataOk. A wrapper without a native record reports
                // false.
                result = Module1.RecDataOk(m_r);
            }
            else
            {
                result = false;
            }
            return result;
        }

        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
        public unsafe bool isEqualTo(
            CQbRecord rec)
        {
            bool result;
            if (m_r != null && rec != null)
            {
                // When rec exists, its native pointer is passed as it stands, and the native
                // comparison decides the result.
                result = Module1.RecIsEqualTo(m_r, rec.m_r);
            }
            else
            {
                result = false;
            }
            return result;
        }

        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
        public unsafe bool copyFrom(
            CQbRecord rec)
        {
            bool result;
            // Returns false without copying when either side is missing; otherwise it returns
            // RecCopyFrom's result.
            if (m_r != null && rec != null)
            {
                result = Module1.RecCopyFrom(m_r, rec.m_r);
            }
            else
            {
                result = false;
            }
            return result;
        }

        protected internal unsafe CQbRec* nativeRec()
        {
            // Same ownership rule as nativeInfo: the pointer is null after Dispose.
            return m_r;
        }

        private unsafe void FreeNative()
        {
            if (m_r != null)
            {
                // RecRelease runs before the memory is released. m_r is nulled so a second Dispose
                // does nothing.
                Module1.RecRelease(m_r);
                Module1.delete(m_r);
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
            // SuppressFinalize runs after the native record has been released, so the runtime
            // skips finalization for this object.
            System.GC.SuppressFinalize(this);
        }
    }
}
