/*
 * Converts the XBF file named by the first argument into a XAML document saved at the second path,
 * printing cumulative timings. Exit codes are 1 for too few arguments, 2 for any exception, and 0
 * on success.
 */
using System;
using System.Diagnostics;
using LibXbf;

class XbfConv {
    static int Main(string[] args) {
        if (args.Length < 2) {
            Console.Error.WriteLine("usage: XbfConv.exe <input.xbf> <output.xaml>");
            return 1;
        }
        try {
            // The stopwatch is never restarted, so each printed time counts from here.
            var sw = Stopwatch.StartNew();
            var xbf = new LibXbf.XbfFile(args[0]);
            Console.WriteLine("XBF version: " + xbf.FileVersion + " (parse " + sw.ElapsedMilliseconds + "ms)");
            var xo = new LibXbf.Output.XamlOutput();
            var doc = xo.GetOutput(xbf);
            Console.WriteLine("GetOutput done " + sw.ElapsedMilliseconds + "ms");
            doc.Save(args[1]);
            Console.WriteLine("Saved: " + args[1] + " (" + sw.ElapsedMilliseconds + "ms)");
            return 0;
        } catch (Exception e) {
            Console.Error.WriteLine("ERROR: " + e.Message + " | " + e.StackTrace);
            return 2;
        }
    }
}
