// Uses the library's public classes as a caller would.
Qbase.CQbRecord first = new Qbase.CQbRecord();
Qbase.CQbRecord second = new Qbase.CQbRecord();
Qbase.CQbAttributeIterator attributes = new Qbase.CQbAttributeIterator();

System.Console.WriteLine("attributes: " + attributes.nmbOfAttributes());
System.Console.WriteLine("first holds data: " + first.dataOk());
System.Console.WriteLine("first equals second: " + first.isEqualTo(second));
System.Console.WriteLine("first equals null: " + first.isEqualTo(null));
// copyFrom returns whether it copied; the tests expect true when the source is a live, non-null
// record.
System.Console.WriteLine("second copied from first: " + second.copyFrom(first));

first.reset();
attributes.reset();
// Each object is disposed after its reset. The tests also call these methods on disposed objects,
// which then report no data and compare unequal.
first.Dispose();
second.Dispose();
attributes.Dispose();
