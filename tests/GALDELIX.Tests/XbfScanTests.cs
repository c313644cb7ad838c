/*
 * Runs the XbfScan and XbfScan2 programs in this process on XBF files built by Xbf.Write, and
 * compares their printed lines with positions counted from the start of the node stream. Xbf.Write
 * puts the nodes last, so that start is the file length minus the node bytes.
 */
namespace GALDELIX.Tests;

public class XbfScanTests
{
    [Fact]
    public void ScanPrintsEachNodeKindUpToEndOfStream()
    {
        // Each node carries its payload, which the scan skips: StartObject, StartProperty,
        // a Value string "OK", EndProperty, LineInfo, EndObject, EndOfStream, then a byte after it.
        var nodes = new byte[] { 1, 0, 0, 0, 0, 1, 0, 0, 0, 3, 0, 0, 0, 0, 0, 0, 0, 0, 6, 5, 2, 0, 0, 0, (byte)'O', 0, (byte)'K', 0, 4, 0x0A, 1, 0, 2, 0, 2, 9, 1 };
        // One entry in the first table and two in the last are zero-filled, so the scan must skip
        // counted tables before reaching the nodes.
        var file = Xbf.Write(new[] { "Grid" }, nodes, new[] { 1, 0, 0, 0, 2 });
        long start = new FileInfo(file).Length - nodes.Length;
        var (_, output, _) = Program.Run("XbfScan", file);
        // Offsets add up node sizes: StartObject and StartProperty take 1+8 bytes, the Value
        // 1+1+4+4 for the UTF-16 "OK", LineInfo 1+4. Nothing is printed for the byte after
        // EndOfStream.
        Assert.Equal(new[]
        {
            $"node section starts at {start} of {new FileInfo(file).Length}",
            $"pos={start} node=1 (StartObject)",
            $"pos={start + 9} node=3 (StartProperty)",
            $"pos={start + 18} node=6 (Value)",
            $"pos={start + 28} node=4 (EndProperty)",
            $"pos={start + 29} node=10 (LineInfo)",
            $"pos={start + 34} node=2 (EndObject)",
            $"pos={start + 35} node=9 (EndOfStream)",
        }, output.TrimEnd().Split(Environment.NewLine));
    }

    [Fact]
    public void ScanWithoutArgumentFails()
    {
        // Program.Run rethrows the inner exception, so the program's own exception type reaches
        // Assert.Throws.
        Assert.Throws<IndexOutOfRangeException>(() => Program.Run("XbfScan"));
    }

    [Fact]
    public void Scan2WalksPayloadsAndReportsUnknownNodes()
    {
        var nodes = new List<byte> { 1, 0, 0, 0, 0, 1, 0, 0, 0 };            // StartObject type 0
        nodes.AddRange(new byte[] { 3, 0, 0, 0, 0, 0, 0, 0, 0 });               // StartProperty
        nodes.AddRange(new byte[] { 6, 5, 2, 0, 0, 0, (byte)'O', 0, (byte)'K', 0 }); // Value string "OK"
        nodes.AddRange(new byte[] { 4, 0x0A, 1, 0, 2, 0, 0x0C, 2 });             // EndProperty, LineInfo, unknown 12, EndObject
        nodes.AddRange(new byte[] { 8, 9 });                                    // EndOfAttributes, EndOfStream
        var file = Xbf.Write(new[] { "Grid" }, nodes.ToArray());
        long start = new FileInfo(file).Length - nodes.Count;
        var (_, output, _) = Program.Run("XbfScan2", file);
        // The node list has 38 bytes, and byte 12 is fourth from the end, so it sits at start +
        // 34.
        Assert.Equal(new[]
        {
            $"nodes start {start} of {new FileInfo(file).Length}",
            $"pos={start + nodes.Count - 4} UNCONSUMED node=12",
            "scan complete, unconsumed=1",
        }, output.TrimEnd().Split(Environment.NewLine));
    }

    [Fact]
    public void Scan2StopsOnUnknownValueType()
    {
        var file = Xbf.Write(new string[0], new byte[] { 6, 0x0C, 2 });
        var (_, output, _) = Program.Run("XbfScan2", file);
        // The position reported is that of the Value node byte, three bytes before the end.
        Assert.EndsWith($"pos={new FileInfo(file).Length - 3} Value type=12 UNHANDLED", output.TrimEnd());
    }
}
