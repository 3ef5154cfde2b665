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
    internal static unsafe CQbAttributeInfo* AttributeInfoInit(
        CQbAttributeInfo* p)
    {
        p->count = 0;
        p->position = 0;
        return p;
    }

    internal static unsafe void AttributeInfoRelease(
        CQbAttributeInfo* p)
    {
        AttributeInfoInit(p);
    }

    internal static unsafe void AttributeInfoReset(
        CQbAttributeInfo* p)
    {
        p->position = 0;
    }

    internal static unsafe int AttributeInfoCount(
        CQbAttributeInfo* p)
    {
        return p->count;
    }

    internal static unsafe CQbRec* RecInit(
        CQbRec* p)
    {
        p->data = 0L;
        return p;
    }

    internal static unsafe void RecRelease(
        CQbRec* p)
    {
        RecInit(p);
    }

    internal static unsafe void RecReset(
        CQbRec* p)
    {
        RecInit(p);
    }

    internal static unsafe bool RecDataOk(
        CQbRec* p)
    {
        return p->data != 0L;
    }

    internal static unsafe bool RecIsEqualTo(
        CQbRec* p,
        CQbRec* other)
    {
        return other != null && other->data == p->data;
    }

    internal static unsafe bool RecCopyFrom(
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

    internal static unsafe short Int16ArrayAt(
        CInt16Array* a,
        int index)
    {
        return a->items[index];
    }

    internal static unsafe void Int16ArrayClear(
        CInt16Array* a)
    {
        ClearItems(&a->count, &a->items);
    }

    internal static unsafe void Int16ArrayAppend(
        CInt16Array* a,
        short value)
    {
        AppendItem(&a->count, &a->items, value);
    }

    internal static unsafe int Int32ArrayAt(
        CInt32Array* a,
        int index)
    {
        return a->items[index];
    }

    internal static unsafe void Int32ArrayClear(
        CInt32Array* a)
    {
        ClearItems(&a->count, &a->items);
    }

    internal static unsafe void Int32ArrayAppend(
        CInt32Array* a,
        int value)
    {
        AppendItem(&a->count, &a->items, value);
    }

    internal static unsafe float FloatArrayAt(
        CFloatArray* a,
        int index)
    {
        return a->items[index];
    }

    internal static unsafe void FloatArrayClear(
        CFloatArray* a)
    {
        ClearItems(&a->count, &a->items);
    }

    internal static unsafe void FloatArrayAppend(
        CFloatArray* a,
        float value)
    {
        AppendItem(&a->count, &a->items, value);
    }

    internal static unsafe double DoubleArrayAt(
        CDoubleArray* a,
        int index)
    {
        return a->items[index];
    }

    internal static unsafe void DoubleArrayClear(
        CDoubleArray* a)
    {
        ClearItems(&a->count, &a->items);
    }

    internal static unsafe void DoubleArrayAppend(
        CDoubleArray* a,
        double value)
    {
        AppendItem(&a->count, &a->items, value);
    }

    internal static unsafe char* WszArrayAt(
        CWszArray* a,
        int index)
    {
        return a->items[index];
    }

    private static unsafe void ClearItems<T>(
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
    private static unsafe void AppendItem<T>(
        int* count,
        T** items,
        T value)
        where T : unmanaged
    {
        *items = (T*)System.Runtime.InteropServices.NativeMemory.Realloc(*items, (nuint)((*count + 1) * sizeof(T)));
        (*items)[*count] = value;
        *count = *count + 1;
    }

    internal static unsafe int SolidId(
        CQmrSolid* s)
    {
        return s->id;
    }

    internal static unsafe int SolidTypeId(
        CQmrSolid* s)
    {
        return s->typeId;
    }

    internal static unsafe int SolidMaterialId(
        CQmrSolid* s)
    {
        return s->materialId;
    }

    internal static unsafe int SolidTopMaterialId(
        CQmrSolid* s)
    {
        return s->topMaterialId;
    }

    internal static unsafe int SolidBottomMaterialId(
        CQmrSolid* s)
    {
        return s->bottomMaterialId;
    }

    internal static unsafe int SolidPathId(
        CQmrSolid* s)
    {
        return s->pathId;
    }

    internal static unsafe bool SolidIsVoidCutter(
        CQmrSolid* s)
    {
        return s->isVoidCutter;
    }

    internal static unsafe double SolidExtrusionDepth(
        CQmrSolid* s)
    {
        return s->extrusionDepth;
    }

    internal static unsafe double SolidRevolveAngle(
        CQmrSolid* s)
    {
        return s->revolveAngle;
    }

    internal static unsafe CInt32Array* SolidProfileIds(
        CQmrSolid* s)
    {
        return &s->profileIds;
    }

    internal static unsafe CInt32Array* SolidCutterIds(
        CQmrSolid* s)
    {
        return &s->cutterIds;
    }
}
