using System.Reflection;
using System.Text;

namespace GALDELIX.Tests;

// Writes XBF files in the layout the scanners read: signature, version and size fields,
// a 32-char hash, the string table, five counted tables (zeroed, or given as u32s), then the node stream.
static class Xbf
{
    public static string Write(string[] strings, byte[] nodes, int[] tableCounts = null, uint[][] tables = null)
    {
        var ms = new MemoryStream();
        using (var w = new BinaryWriter(ms, Encoding.Unicode, true))
        {
            w.Write(Encoding.ASCII.GetBytes("XBF\0"));
            w.Write(2u); w.Write(0u); w.Write(0u); w.Write(0u);
            for (int i = 0; i < 6; i++) w.Write(0UL);
            w.Write(new char[32]);
            w.Write((uint)strings.Length);
            foreach (var s in strings) { w.Write((uint)s.Length); w.Write(s.ToCharArray()); }
            int[] sizes = { 8, 8, 12, 12, 4 };
            for (int t = 0; t < 5; t++)
            {
                var entries = tables?[t] ?? new uint[(tableCounts?[t] ?? 0) * sizes[t] / 4];
                w.Write((uint)(entries.Length * 4 / sizes[t]));
                foreach (var v in entries) w.Write(v);
            }
            w.Write(nodes);
        }
        var path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".xbf");
        File.WriteAllBytes(path, ms.ToArray());
        return path;
    }
}

// Runs a program's Main in this process and returns what it printed.
static class Program
{
    static readonly object Gate = new();

    public static (int code, string output, string error) Run(string assembly, params string[] args)
    {
        lock (Gate)
        {
            var entry = Assembly.Load(assembly).EntryPoint;
            var (oldOut, oldErr) = (Console.Out, Console.Error);
            var (output, error) = (new StringWriter(), new StringWriter());
            Console.SetOut(output); Console.SetError(error);
            try
            {
                object[] arguments = entry.GetParameters().Length == 0 ? null : new object[] { args };
                int code;
                try { code = entry.Invoke(null, arguments) is int c ? c : 0; }
                catch (TargetInvocationException e) { throw e.InnerException; }
                return (code, output.ToString(), error.ToString());
            }
            finally { Console.SetOut(oldOut); Console.SetError(oldErr); }
        }
    }
}
