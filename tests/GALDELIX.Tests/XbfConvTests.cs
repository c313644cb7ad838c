/*
 * Tests for the XbfConv command. One test builds a small binary input from a string table, lookup
 * tables and hand-written node bytes, then runs the tool and checks both its timing lines and the
 * XAML file it saves. The other test checks the exit codes for a missing argument and for an input
 * file that does not exist.
 */
using System.Text;
using System.Text.RegularExpressions;

namespace GALDELIX.Tests;

public class XbfConvTests
{
    const string Ns = "http://schemas.microsoft.com/winfx/2006/xaml/presentation";

    // Node bytes: each part is written as its own type (byte kind, u32 id or flags, float, short).
    static byte[] Bytes(params object[] parts)
    {
        var ms = new MemoryStream();
        using (var w = new BinaryWriter(ms, Encoding.Unicode))
            foreach (var p in parts)
                switch (p)
                {
                    // Any other part type, such as an int literal without the u suffix, matches no
                    // case and is silently dropped, so every part must carry a cast or suffix.
                    case byte b: w.Write(b); break;
                    case uint u: w.Write(u); break;
                    case float f: w.Write(f); break;
                    case short s: w.Write(s); break;
                }
        // MemoryStream.ToArray still returns the written bytes after disposing the writer has
        // closed the stream.
        return ms.ToArray();
    }

    [Fact]
    public void ConvertWritesObjectsPropertiesAndNamespaces()
    {
        var strings = new[] { Ns, "Grid", "Button", "Margin", "Children", "Content", "OK" };
        var tables = new[]
        {
            new uint[] { 0, 1, 0, 2 },          // types: Grid, Button
            new uint[] { 0, 3, 0, 4, 1, 5 },    // properties: Grid.Margin, Grid.Children, Button.Content
            new uint[] { 0, 0, 0 },             // xmlns definition: Ns
            new uint[0], new uint[0],
        };
        var nodes = Bytes(
            (byte)7, 0u, 0u, 0u,                            // Namespace: default prefix for Ns
            (byte)1, 0u, 0u,                                // Grid
            (byte)3, 0u, 0u, (byte)6, (byte)7, 1f, 2f, 3f, 4.5f, (byte)4, // Margin = Value 0x07
            (byte)3, 1u, 0u, (byte)0x0A, (short)1, (short)2, // Children, LineInfo
            (byte)1, 1u, 0u, (byte)3, 2u, 0u, (byte)5, 6u, 0u, (byte)4, (byte)2, // Button Content = Text "OK"
            (byte)4, (byte)2, (byte)9);
        // The xaml output path shares the generated file's location and name, so it is also known
        // for the Saved line check.
        var file = Xbf.Write(strings, nodes, tables: tables);
        var xaml = Path.ChangeExtension(file, ".xaml");

        var (code, output, _) = Program.Run("XbfConv", file, xaml);

        Assert.Equal(0, code);
        // TrimEnd removes the final newline first, so the split yields no empty trailing entry.
        var lines = output.TrimEnd().Split(Environment.NewLine);
        // The \d+ patterns accept any elapsed time, which keeps the check independent of machine
        // speed.
        Assert.Matches(@"^XBF version: 2 \(parse \d+ms\)$", lines[0]);
        Assert.Matches(@"^GetOutput done \d+ms$", lines[1]);
        Assert.Matches($@"^Saved: {Regex.Escape(xaml)} \(\d+ms\)$", lines[2]);
        Assert.Equal(new[]
        {
            "<?xml version=\"1.0\" encoding=\"utf-8\"?>",
            $"<Grid xmlns=\"{Ns}\" Margin=\"1,2,3,4.5\">",
            "  <Grid.Children>",
            "    <Button Content=\"OK\" />",
            "  </Grid.Children>",
            "</Grid>",
        }, File.ReadAllLines(xaml));
    }

    [Fact]
    public void ConvertFailsOnMissingArgumentAndUnreadableInput()
    {
        var (code, _, error) = Program.Run("XbfConv", "only-one.xbf");
        Assert.Equal(1, code);
        Assert.StartsWith("usage: XbfConv.exe <input.xbf> <output.xaml>", error);

        (code, _, error) = Program.Run("XbfConv", Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".xbf"), "out.xaml");
        Assert.Equal(2, code);
        Assert.StartsWith("ERROR: ", error);
    }
}
