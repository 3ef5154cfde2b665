// Stand-in for the native Qbase core that the real assembly links in: its attribute info, record,
// number and string arrays, byte buffer and solid, and the Module1 functions that read and write
// them. The arrays keep their count as an int at offset 0 and their items in native memory.

/// <summary>
/// The number of attributes and the current position.
/// </summary>
public struct CQbAttributeInfo
{
    internal int count;
    internal int position;
}

/// <summary>
/// The record's 64-bit data word, 0 when it holds no data.
/// </summary>
public struct CQbRec
{
    internal long data;
}

internal unsafe struct CInt16Array
{
    internal int count;
    internal short* items;
}

internal unsafe struct CInt32Array
{
    internal int count;
    internal int* items;
}

internal unsafe struct CFloatArray
{
    internal int count;
    internal float* items;
}

internal unsafe struct CDoubleArray
{
    internal int count;
    internal double* items;
}

/// <summary>
/// count zero-terminated UTF-16 strings.
/// </summary>
internal unsafe struct CWszArray
{
    internal int count;
    internal char** items;
}

internal unsafe struct CByteBuffer
{
    internal byte* data;
}

internal struct CQmrSolid
{
    internal int id;
    internal int typeId;
    internal int materialId;
    internal int topMaterialId;
    internal int bottomMaterialId;
    internal int pathId;
    internal bool isVoidCutter;
    internal double extrusionDepth;
    internal double revolveAngle;
    internal CInt32Array profileIds;
    internal CInt32Array cutterIds;
}

internal partial class Module1 {
    internal static unsafe CQbAttributeInfo* li(
        CQbAttributeInfo* p)
    {
        p->count = 0;
        p->position = 0;
        return p;
    }

    internal static unsafe void lj(
        CQbAttributeInfo* p)
    {
        li(p);
    }

    internal static unsafe void lk(
        CQbAttributeInfo* p)
    {
        p->position = 0;
    }

    internal static unsafe int ll(
        CQbAttributeInfo* p)
    {
        return p->count;
    }

    internal static unsafe CQbRec* hl(
        CQbRec* p)
    {
        p->data = 0L;
        return p;
    }

    internal static unsafe void hm(
        CQbRec* p)
    {
        hl(p);
    }

    internal static unsafe void hn(
        CQbRec* p)
    {
        hl(p);
    }

    internal static unsafe bool ho(
        CQbRec* p)
    {
        return p->data != 0L;
    }

    internal static unsafe bool hp(
        CQbRec* p,
        CQbRec* other)
    {
        return other != null && other->data == p->data;
    }

    internal static unsafe bool hq(
        CQbRec* p,
        CQbRec* other)
    {
        if (other == null)
        {
            return false;
        }
        p->data = other->data;
        return true;
    }

    internal static unsafe short gh(
        CInt16Array* a,
        int index)
    {
        return a->items[index];
    }

    internal static unsafe void gg(
        CInt16Array* a)
    {
        _clear_items(&a->count, &a->items);
    }

    internal static unsafe void gi(
        CInt16Array* a,
        short value)
    {
        _append_item(&a->count, &a->items, value);
    }

    internal static unsafe int ge(
        CInt32Array* a,
        int index)
    {
        return a->items[index];
    }

    internal static unsafe void gd(
        CInt32Array* a)
    {
        _clear_items(&a->count, &a->items);
    }

    internal static unsafe void gf(
        CInt32Array* a,
        int value)
    {
        _append_item(&a->count, &a->items, value);
    }

    internal static unsafe float gb(
        CFloatArray* a,
        int index)
    {
        return a->items[index];
    }

    internal static unsafe void ga(
        CFloatArray* a)
    {
        _clear_items(&a->count, &a->items);
    }

    internal static unsafe void gc(
        CFloatArray* a,
        float value)
    {
        _append_item(&a->count, &a->items, value);
    }

    internal static unsafe double fy(
        CDoubleArray* a,
        int index)
    {
        return a->items[index];
    }

    internal static unsafe void fx(
        CDoubleArray* a)
    {
        _clear_items(&a->count, &a->items);
    }

    internal static unsafe void fz(
        CDoubleArray* a,
        double value)
    {
        _append_item(&a->count, &a->items, value);
    }

    internal static unsafe char* go(
        CWszArray* a,
        int index)
    {
        return a->items[index];
    }

    private static unsafe void _clear_items<T>(
        int* count,
        T** items)
        where T : unmanaged
    {
        System.Runtime.InteropServices.NativeMemory.Free(*items);
        *items = null;
        *count = 0;
    }

    /// <summary>
    /// Grows the block by one item and stores value in it.
    /// </summary>
    private static unsafe void _append_item<T>(
        int* count,
        T** items,
        T value)
        where T : unmanaged
    {
        *items = (T*)System.Runtime.InteropServices.NativeMemory.Realloc(*items, (nuint)((*count + 1) * sizeof(T)));
        (*items)[*count] = value;
        *count = *count + 1;
    }

    internal static unsafe int sv(
        CQmrSolid* s)
    {
        return s->id;
    }

    internal static unsafe int sw(
        CQmrSolid* s)
    {
        return s->typeId;
    }

    internal static unsafe int te(
        CQmrSolid* s)
    {
        return s->materialId;
    }

    internal static unsafe int tf(
        CQmrSolid* s)
    {
        return s->topMaterialId;
    }

    internal static unsafe int tg(
        CQmrSolid* s)
    {
        return s->bottomMaterialId;
    }

    internal static unsafe int tb(
        CQmrSolid* s)
    {
        return s->pathId;
    }

    internal static unsafe bool sx(
        CQmrSolid* s)
    {
        return s->isVoidCutter;
    }

    internal static unsafe double tc(
        CQmrSolid* s)
    {
        return s->extrusionDepth;
    }

    internal static unsafe double td(
        CQmrSolid* s)
    {
        return s->revolveAngle;
    }

    internal static unsafe CInt32Array* sy(
        CQmrSolid* s)
    {
        return &s->profileIds;
    }

    internal static unsafe CInt32Array* ta(
        CQmrSolid* s)
    {
        return &s->cutterIds;
    }
}
