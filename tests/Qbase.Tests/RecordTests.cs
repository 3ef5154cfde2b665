/*
 * Tests CQbRecord and CQbAttributeIterator through subclasses that reach the native struct behind
 * each one to set its data or count directly. A record whose data word is 0 reads as empty.
 * Comparing and copying give false for null or disposed records, and disposing the iterator makes
 * its count read 0.
 */
namespace Qbase.Tests
{
    public class RecordTests
    {
        private class DataRecord :
            CQbRecord
        {
            public unsafe void setData(
                long data)
            {
                // Any nonzero data word makes dataOk true.
                nativeRec()->data = data;
            }
        }

        private class CountedIterator :
            CQbAttributeIterator
        {
            public unsafe void setCount(
                int count)
            {
                nativeInfo()->count = count;
            }
        }

        [Xunit.Fact]
        public void RecordHoldsComparesCopiesAndResetsData()
        {
            DataRecord a = new DataRecord();
            CQbRecord b = new CQbRecord();
            Xunit.Assert.False(a.dataOk());
            // Two new records both hold 0, so they compare equal.
            Xunit.Assert.True(a.isEqualTo(b));

            a.setData(42L);
            Xunit.Assert.True(a.dataOk());
            Xunit.Assert.False(b.isEqualTo(a));
            Xunit.Assert.True(b.copyFrom(a));
            Xunit.Assert.True(b.dataOk());
            Xunit.Assert.True(b.isEqualTo(a));

            b.reset();
            Xunit.Assert.False(b.dataOk());

            Xunit.Assert.False(a.isEqualTo(null));
            Xunit.Assert.False(a.copyFrom(null));
            b.Dispose();
            // Once b is disposed, every compare or copy involving it gives false, in either
            // direction.
            Xunit.Assert.False(a.isEqualTo(b));
            Xunit.Assert.False(a.copyFrom(b));
            Xunit.Assert.False(b.isEqualTo(a));
            Xunit.Assert.False(b.dataOk());
            // A second Dispose must not throw.
            b.Dispose();
            a.Dispose();
        }

        [Xunit.Fact]
        public void AttributeIteratorCountsUntilDisposed()
        {
            CountedIterator iterator = new CountedIterator();
            Xunit.Assert.Equal(0, iterator.nmbOfAttributes());
            iterator.setCount(3);
            Xunit.Assert.Equal(3, iterator.nmbOfAttributes());
            iterator.reset();
            // reset clears only the position, so the count stays 3.
            Xunit.Assert.Equal(3, iterator.nmbOfAttributes());

            iterator.Dispose();
            Xunit.Assert.Equal(0, iterator.nmbOfAttributes());
            // reset and Dispose on a disposed iterator must not throw.
            iterator.reset();
            iterator.Dispose();
        }
    }
}
