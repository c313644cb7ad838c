/*
 * Reads the binary file named by the first argument, skips its fixed header and its count-prefixed
 * tables to find where the node stream begins, then walks that stream one tag byte at a time.
 * Payloads of known tags are read and discarded, so the output is only the start offset, any
 * unrecognized tags with their positions, and their final count.
 */
using System;
using System.IO;
using System.Text;

// Targeted scanner: skip the header tables to reach the nodes start, then
// walk the node stream.
class XbfScan2 {
    static void Main(string[] args) {
        using (var fs = new FileStream(args[0], FileMode.Open, FileAccess.Read, FileShare.Read))
        using (var br = new BinaryReader(fs, Encoding.Unicode)) {
            // The fixed header is 4 + 4×4 + 6×8 = 68 bytes, then 32 UTF-16 characters (64 bytes
            // under Encoding.Unicode), so the string count sits at offset 132.
            br.ReadBytes(4);
            br.ReadUInt32(); br.ReadUInt32(); br.ReadUInt32(); br.ReadUInt32();
            br.ReadUInt64(); br.ReadUInt64(); br.ReadUInt64(); br.ReadUInt64();
            br.ReadUInt64(); br.ReadUInt64();
            br.ReadChars(32);
            uint stringCount = br.ReadUInt32();
            // Each string is a character count followed by two-byte characters; a count of 5
            // consumes 4 + 10 bytes.
            for (int i = 0; i < stringCount; i++) {
                uint len = br.ReadUInt32();
                br.ReadChars((int)len);
            }
            uint szAssembly = br.ReadUInt32();
            // These tables have fixed-size entries, so each is skipped by count times entry size;
            // three 12-byte entries advance 36 bytes.
            br.BaseStream.Position += szAssembly * 8;
            uint nsBase = br.ReadUInt32();
            br.BaseStream.Position += nsBase * 8;
            uint qualTypeRef = br.ReadUInt32();
            br.BaseStream.Position += qualTypeRef * 12;
            uint mcallRef = br.ReadUInt32();
            br.BaseStream.Position += mcallRef * 12;
            uint directName = br.ReadUInt32();
            br.BaseStream.Position += directName * 4;

            Console.WriteLine($"nodes start {fs.Position} of {fs.Length}");
            int nodesScanned = 0;
            long end = fs.Length;
            // Each tag must consume exactly its payload, or later reads start mid-payload.
            while (fs.Position < end) {
                long p = fs.Position;
                int node = br.ReadByte();
                switch (node) {
                    case 0x01: br.ReadUInt32(); br.ReadUInt32(); break;
                    case 0x02: break;
                    case 0x03: br.ReadUInt32(); br.ReadUInt32(); break;
                    case 0x04: break;
                    case 0x05: br.ReadUInt32(); br.ReadUInt32(); break;
                    case 0x06: {
                        // An unknown value subtype ends the scan, since its payload length is
                        // unknown.
                        int t = br.ReadByte();
                        switch (t) {
                            case 0x01: case 0x02: break;
                            case 0x03: case 0x06: case 0x08: case 0x0B: br.ReadSingle(); break;
                            case 0x04: br.ReadInt32(); break;
                            case 0x05: { uint l = br.ReadUInt32(); br.ReadChars((int)l); break; }
                            case 0x07: for (int k = 0; k < 4; k++) br.ReadSingle(); break;
                            case 0x09: br.ReadUInt32(); br.ReadSingle(); break;
                            case 0x0a: br.ReadUInt32(); break;
                            default:
                                Console.WriteLine($"pos={p} Value type={t} UNHANDLED");
                                return;
                        }
                        break;
                    }
                    case 0x07: br.ReadUInt32(); br.ReadUInt32(); { uint l = br.ReadUInt32(); br.ReadChars((int)l); } break;
                    case 0x08: case 0x09: break;
                    case 0x0A: br.ReadInt16(); br.ReadInt16(); break;
                    case 0x0B: br.ReadUInt32(); br.ReadUInt32(); break;
                    default:
                        // Only the tag byte is consumed here, so scanning resumes at the next
                        // byte; the 21st such tag stops the scan.
                        nodesScanned++;
                        Console.WriteLine($"pos={p} UNCONSUMED node={node}");
                        if (nodesScanned > 20) return;
                        break;
                }
            }
            Console.WriteLine("scan complete, unconsumed=" + nodesScanned);
        }
    }
}
