/*
 * Prints a listing of the node stream in a binary XAML file named by the first argument. It reads
 * the fixed header, skips the string table and the fixed-size tables after it, then reads node
 * kind bytes one at a time. Each kind is printed with its offset, and that kind's payload is
 * skipped so the reader lands on the next node. The reads must follow the file layout exactly,
 * because every table is skipped by moving the position forward rather than found by an offset.
 */
using System;
using System.IO;


class XbfScan
{
    static void Main(string[] args)
    {
        using (FileStream fs = new FileStream(args[0], FileMode.Open, FileAccess.Read,
               FileShare.Read))
        {
            // With Unicode encoding, every ReadChars call below reads UTF-16 characters, so string
            // lengths here count characters, not bytes.
            using (BinaryReader reader = new BinaryReader(fs,
                System.Text.Encoding.Unicode))
            {
                Byte[] XamlSignature = reader.ReadBytes(4);
                reader.ReadUInt32(); // FileVersion
                reader.ReadUInt32(); // HeaderSize
                reader.ReadUInt32(); // StringSize
                reader.ReadUInt32(); // TypeSize
                reader.ReadUInt64(); // PropertySize
                reader.ReadUInt64(); // XmlnsDefinitionSize
                reader.ReadUInt64(); // XmlnsPrefixSize
                reader.ReadUInt64(); // NodeSize
                reader.ReadUInt64(); // AttributeSize
                reader.ReadUInt64(); // LineInfoSize
                reader.ReadChars(32); // Sha256
                UInt32 StringCount = reader.ReadUInt32();
                // Each string is a 32-bit length followed by that many characters; a count of zero
                // skips the loop entirely.
                for (int StringIndex = 0; StringIndex < StringCount;  StringIndex++)
                {
                    UInt32 StringLength = reader.ReadUInt32();
                    reader.ReadChars((int)StringLength);
                }
                UInt32 TypeCount = reader.ReadUInt32();
                // Each table is skipped by its count times a fixed record size; for example, three
                // types move the stream forward 3 × 8 = 24 bytes.
                reader.BaseStream.Position += TypeCount * 8;

                UInt32 PropertyCount = reader.ReadUInt32();
                reader.BaseStream.Position += PropertyCount * 8;

                UInt32 XmlnsDefinitionCount = reader.ReadUInt32();
                reader.BaseStream.Position += XmlnsDefinitionCount * 12;

                UInt32 XmlnsPrefixCount = reader.ReadUInt32();
                reader.BaseStream.Position += XmlnsPrefixCount * 12;

                UInt32 LineInfoCount = reader.ReadUInt32();
                reader.BaseStream.Position += LineInfoCount * 4;

                // Start of nodes
                Console.WriteLine("node section starts at " + fs.Position + " of " + fs.Length);
                // The loop ends at end of file, after an EndOfStream node, or once index 40 has
                // been handled, so at most 41 nodes are printed.
                for (int Index = 0; fs.Position < fs.Length; Index++)
                {
                    Byte NodeByte = reader.ReadByte();
                    string NodeType;
                    switch (NodeByte)
                    {
                        case 0: NodeType = "None"; break;
                        case 1: NodeType = "StartObject"; break;
                        case 2: NodeType = "EndObject"; break;
                        case 3: NodeType = "StartProperty"; break;
                        case 4: NodeType = "EndProperty"; break;
                        case 5: NodeType = "Text"; break;
                        case 6: NodeType = "Value"; break;
                        case 7: NodeType = "Namespace"; break;
                        case 8: NodeType = "EndOfAttributes"; break;
                        case 9: NodeType = "EndOfStream"; break;
                        case 10: NodeType = "LineInfo"; break;
                        case 11: NodeType = "LineInfoAbsolute"; break;
                        // An unknown kind matches no case in the payload switch, so nothing is
                        // skipped and the very next byte is read as a kind.
                        default: NodeType = "UNKNOWN"; break;
                    }
                    // One is subtracted because the kind byte has already been read, so the
                    // printed value is the node's own offset.
                    Console.WriteLine("pos=" + (fs.Position - 1) + " node="
                                        + NodeByte + " (" + NodeType + ")");
                    // The node's payload is skipped, as XbfScan2 reads it, so the next byte read
                    // is the next node's kind.
                    switch (NodeByte)
                    {
                        case 1: case 3: case 5: case 11: reader.ReadUInt64(); break;
                        case 7: reader.ReadUInt64(); reader.ReadChars((int)reader.ReadUInt32()); break;
                        case 10: reader.ReadUInt32(); break;
                        case 6:
                            // A Value node has one more type byte that sets its payload size, and
                            // types not listed here read nothing more; for example, type 5 reads a
                            // 32-bit count and then that many characters.
                            switch (reader.ReadByte())
                            {
                                case 3: case 4: case 6: case 8: case 10: case 11: reader.ReadUInt32(); break;
                                case 5: reader.ReadChars((int)reader.ReadUInt32()); break;
                                case 7: reader.ReadBytes(16); break;
                                case 9: reader.ReadUInt64(); break;
                            }
                            break;
                    }
                    if (Index >= 40) break;
                    if (NodeByte == 9) break; // EndOfStream
                }
            }
        }
        
    }
}
