// Stands in for LibXbf (no registry serves it): reads an XBF file in the layout XbfScan and XbfScan2 read.
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace LibXbf {
    // Table entries are u32s: a type is (xmlns definition index, name string index), a property
    // (declaring type index, name string index), an xmlns definition (URI string index, then two
    // u32s XAML doesn't need). The xmlns prefix and line-info tables are skipped: XAML needs neither.
    // StartObject, StartProperty and Text carry (type, property or string index, flags); Namespace
    // carries (xmlns definition index, flags, prefix string). The flags are not needed for XAML.
    public class XbfFile {
        public uint FileVersion { get; }
        internal readonly string[] Strings;
        internal readonly uint[][] Types, Properties, XmlnsDefinitions;
        internal readonly List<Node> Nodes = new List<Node>();

        public XbfFile(string path) {
            using (var br = new BinaryReader(File.OpenRead(path), Encoding.Unicode)) {
                br.ReadBytes(4); // signature
                FileVersion = br.ReadUInt32();
                br.BaseStream.Position += 3 * 4 + 6 * 8 + 64; // size fields and the hash
                Strings = new string[br.ReadUInt32()];
                for (int i = 0; i < Strings.Length; i++) Strings[i] = ReadString(br);
                Types = ReadTable(br, 2);
                Properties = ReadTable(br, 2);
                XmlnsDefinitions = ReadTable(br, 3);
                uint prefixes = br.ReadUInt32();
                br.BaseStream.Position += prefixes * 12;
                uint lineInfos = br.ReadUInt32();
                br.BaseStream.Position += lineInfos * 4;
                while (br.BaseStream.Position < br.BaseStream.Length) {
                    var type = (NodeType)br.ReadByte();
                    switch (type) {
                        case NodeType.StartObject: case NodeType.StartProperty:
                            Nodes.Add(new Node(type, br.ReadUInt32(), null)); br.ReadUInt32(); break;
                        case NodeType.Text:
                            Nodes.Add(new Node(type, 0, Strings[br.ReadUInt32()])); br.ReadUInt32(); break;
                        case NodeType.EndObject: case NodeType.EndProperty:
                            Nodes.Add(new Node(type, 0, null)); break;
                        case NodeType.Value:
                            Nodes.Add(new Node(type, 0, ReadValue(br))); break;
                        case NodeType.Namespace: {
                            uint definition = br.ReadUInt32(); br.ReadUInt32();
                            Nodes.Add(new Node(type, definition, ReadString(br)));
                            break;
                        }
                        case NodeType.LineInfo: br.ReadInt16(); br.ReadInt16(); break;
                        case NodeType.LineInfoAbsolute: br.ReadUInt32(); br.ReadUInt32(); break;
                        case NodeType.EndOfStream: return;
                        default:
                            throw new InvalidDataException("unknown node " + (byte)type + " at " + (br.BaseStream.Position - 1));
                    }
                }
            }
        }

        static string ReadString(BinaryReader br) {
            return new string(br.ReadChars((int)br.ReadUInt32()));
        }

        static uint[][] ReadTable(BinaryReader br, int width) {
            var table = new uint[br.ReadUInt32()][];
            for (int i = 0; i < table.Length; i++) {
                table[i] = new uint[width];
                for (int k = 0; k < width; k++) table[i][k] = br.ReadUInt32();
            }
            return table;
        }

        // A value becomes its XAML text: 1 and 2 are False and True, numbers are written in the
        // invariant culture, a value of several numbers (0x07, 0x09) joins them with commas.
        static string ReadValue(BinaryReader br) {
            var c = CultureInfo.InvariantCulture;
            int t = br.ReadByte();
            switch (t) {
                case 0x01: return "False";
                case 0x02: return "True";
                case 0x03: case 0x06: case 0x08: case 0x0B: return br.ReadSingle().ToString(c);
                case 0x04: return br.ReadInt32().ToString(c);
                case 0x05: return ReadString(br);
                case 0x07:
                    return string.Join(",", br.ReadSingle().ToString(c), br.ReadSingle().ToString(c),
                                       br.ReadSingle().ToString(c), br.ReadSingle().ToString(c));
                case 0x09: return br.ReadUInt32().ToString(c) + "," + br.ReadSingle().ToString(c);
                case 0x0A: return br.ReadUInt32().ToString(c);
                default:
                    throw new InvalidDataException("unknown value type " + t + " at " + (br.BaseStream.Position - 2));
            }
        }
    }

    internal enum NodeType : byte {
        StartObject = 1, EndObject, StartProperty, EndProperty, Text, Value, Namespace,
        EndOfStream = 9, LineInfo, LineInfoAbsolute
    }

    // Id is the type, property or xmlns definition index; Text the string, value or prefix.
    internal record Node(NodeType Type, uint Id, string Text);
}
