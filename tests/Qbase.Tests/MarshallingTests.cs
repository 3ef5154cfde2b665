/*
 * Tests that copy arrays of shorts, ints, floats, doubles and wide strings between native structs
 * and managed arrays, and that copy a native solid into a Qmodel.CSolid. AssertRoundTrip drives
 * each array type through its Module1 ToNative and ToManaged pair. The solid test builds a
 * CQmrSolid with the append functions, copies it under three type ids and frees its native arrays
 * at the end.
 */
namespace Qbase.Tests
{
    public class MarshallingTests
    {
        /// <summary>
        /// Writes one value, then values over it, and copies the native array back into a longer
        /// managed array. An empty write frees the items.
        /// </summary>
        private static unsafe void AssertRoundTrip<TArray, T>(
            delegate*<TArray*, T[], void> toNative,
            delegate*<TArray*, ref T[], void> toManaged,
            T[] values)
            where TArray : unmanaged
        {
            // default gives count 0 and null items, the empty state that ToNative starts from.
            TArray native = default;
            // The second write must replace a non-empty array, so values needs at least two items.
            toNative(&native, new T[] { values[1] });
            toNative(&native, values);
            // back starts two items longer, yet the assertion needs exactly values.Length items,
            // so toManaged has to replace or resize back rather than fill it in.
            T[] back = new T[values.Length + 2];
            toManaged(&native, ref back);
            Xunit.Assert.Equal(values, back);
            toNative(&native, new T[0]);
        }

        [Xunit.Fact]
        public unsafe void ArraysCopyToNativeAndBack()
        {
            // Values such as int.MinValue, 3e8f and 1e300 would change if a copy narrowed them or
            // lost their sign.
            AssertRoundTrip<CInt16Array, short>(&Module1.Int16ArrayToNative, &Module1.Int16ArrayToManaged, new short[] { 1, -2, 300 });
            AssertRoundTrip<CInt32Array, int>(&Module1.Int32ArrayToNative, &Module1.Int32ArrayToManaged, new int[] { 7, int.MinValue, 70000 });
            AssertRoundTrip<CFloatArray, float>(&Module1.FloatArrayToNative, &Module1.FloatArrayToManaged, new float[] { 0.5f, -1.25f, 3e8f });
            AssertRoundTrip<CDoubleArray, double>(&Module1.DoubleArrayToNative, &Module1.DoubleArrayToManaged, new double[] { 0.1, -2.5, 1e300 });

            fixed (char* first = "alpha", second = "beta")
            {
                // fixed pins both strings and the pointer array is on the stack, so only the
                // managed copy outlives this block.
                char** items = stackalloc char*[] { first, second };
                CWszArray strings = new CWszArray { count = 2, items = items };
                // back starts null, so WszArrayToManaged has to create the array.
                string[] back = null;
                Module1.WszArrayToManaged(&strings, ref back);
                Xunit.Assert.Equal(new string[] { "alpha", "beta" }, back);
            }

            // AppendId has to allocate when given null: null with 9 appended gives { 9 }.
            int[] ids = null;
            Module1.AppendId(ref ids, 9);
            Xunit.Assert.Equal(new int[] { 9 }, ids);
        }

        [Xunit.Fact]
        public unsafe void SolidCopiesWithTheParameterOfItsType()
        {
            CQmrSolid native = new CQmrSolid
            {
                id = 7,
                materialId = 3,
                topMaterialId = 4,
                bottomMaterialId = 5,
                pathId = 6,
                isVoidCutter = true,
                extrusionDepth = 2.5,
                revolveAngle = 90.0
            };
            Module1.Int32ArrayAppend(&native.profileIds, 11);
            Module1.Int32ArrayAppend(&native.profileIds, 12);
            Module1.Int32ArrayAppend(&native.cutterIds, 21);

            // Each copy starts from a CSolid already holding profile id 1, so the expected { 1,
            // 11, 12 } shows that profile ids are appended, not replaced.
            static Qmodel.CSolid Copy(
                CQmrSolid* native,
                int typeId)
            {
                native->typeId = typeId;
                Qmodel.CSolid solid = new Qmodel.CSolid();
                solid.addProfileId(1);
                Module1.SolidToManaged(native, ref solid);
                return solid;
            }

            // Type 1 takes extrusionDepth as its parameter, and type 2 takes revolveAngle.
            Qmodel.CSolid extrusion = Copy(&native, 1);
            Xunit.Assert.Equal(2.5, extrusion.parameterValue);
            Xunit.Assert.Equal(7, extrusion.id);
            Xunit.Assert.Equal(3, extrusion.materialId);
            Xunit.Assert.Equal(4, extrusion.topMaterialId);
            Xunit.Assert.Equal(5, extrusion.bottomMaterialId);
            Xunit.Assert.Equal(6, extrusion.pathId);
            Xunit.Assert.True(extrusion.isVoidCutter);
            Xunit.Assert.Equal(new int[] { 1, 11, 12 }, extrusion.profileIds);
            Xunit.Assert.Equal(new int[] { 21 }, extrusion.cutterIds);

            Xunit.Assert.Equal(90.0, Copy(&native, 2).parameterValue);

            // 300 doesn't fit an sbyte, so its low byte, 300 - 256 = 44, is kept; 44 is neither 1
            // nor 2, and the parameter is 0.0.
            Qmodel.CSolid wrapped = Copy(&native, 300);
            Xunit.Assert.Equal((sbyte)44, wrapped.typeId);
            Xunit.Assert.Equal(0.0, wrapped.parameterValue);

            // Int32ArrayAppend grew these in native memory, so they are freed here.
            Module1.Int32ArrayClear(&native.profileIds);
            Module1.Int32ArrayClear(&native.cutterIds);
        }
    }
}
