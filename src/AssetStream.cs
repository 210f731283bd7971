using UnityEngine;
using System;
using System.IO;
using System.Text;
using Ionic.Zlib;

public class AssetStream : MonoBehaviour
{
    public static void GetZipFileOffsetLength(string zipFilePath, string fileName, out Int64 offset, out Int64 length)
    {
        length = 0L;
        offset = 0L;
        using (FileStream stream = File.OpenRead(zipFilePath))
        using (BinaryReader reader = new BinaryReader(stream))
        {
            // The end-of-central-directory record lies in the last 22 bytes plus up to 64 KB of
            // comment; it gives the entry count and where the central directory starts.
            int tailLength = (int)Math.Min(stream.Length, 22 + 65535);
            stream.Seek(-tailLength, SeekOrigin.End);
            byte[] tail = reader.ReadBytes(tailLength);
            int end = tailLength - 22;
            while (end >= 0 && BitConverter.ToUInt32(tail, end) != 0x06054b50)
            {
                end--;
            }
            if (end < 0)
            {
                return;
            }
            int entries = BitConverter.ToUInt16(tail, end + 10);
            stream.Seek(BitConverter.ToUInt32(tail, end + 16), SeekOrigin.Begin);
            for (int i = 0; i < entries && reader.ReadUInt32() == 0x02014b50; i++)
            {
                stream.Seek(16, SeekOrigin.Current);
                uint compressedSize = reader.ReadUInt32();
                stream.Seek(4, SeekOrigin.Current);
                int nameLength = reader.ReadUInt16();
                int extraLength = reader.ReadUInt16();
                int commentLength = reader.ReadUInt16();
                stream.Seek(8, SeekOrigin.Current);
                uint localHeader = reader.ReadUInt32();
                string name = Encoding.UTF8.GetString(reader.ReadBytes(nameLength));
                stream.Seek(extraLength + commentLength, SeekOrigin.Current);
                if (name == fileName)
                {
                    // The data follows the entry's local header, whose name and extra field
                    // lengths may differ from the central directory's.
                    stream.Seek(localHeader + 26, SeekOrigin.Begin);
                    offset = localHeader + 30 + reader.ReadUInt16() + reader.ReadUInt16();
                    length = compressedSize;
                    return;
                }
            }
        }
    }
}
