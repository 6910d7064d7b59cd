using System;
using System.IO;
using System.Text;

namespace Tests
{
    /// <summary>
    /// Writes a RAR 4 archive holding one stored (uncompressed) file; Debian has no RAR writer.
    /// Each block is HEAD_CRC (the low 16 bits of the CRC-32 of the rest of the header) and
    /// the header from HEAD_TYPE on.
    /// </summary>
    internal static class StoredRar
    {
        public static byte[] Build(string sName, byte[] abData)
        {
            MemoryStream oRar = new MemoryStream();
            oRar.Write(new byte[] { 0x52, 0x61, 0x72, 0x21, 0x1A, 0x07, 0x00 }, 0, 7);
            Block(oRar, new byte[] { 0x73, 0x00, 0x00, 0x0D, 0x00, 0, 0, 0, 0, 0, 0 });

            byte[] abName = Encoding.ASCII.GetBytes(sName);
            MemoryStream oHeader = new MemoryStream();
            BinaryWriter oWriter = new BinaryWriter(oHeader);
            oWriter.Write((byte)0x74);
            oWriter.Write((ushort)0x8000);
            oWriter.Write((ushort)(32 + abName.Length));
            oWriter.Write((uint)abData.Length);
            oWriter.Write((uint)abData.Length);
            oWriter.Write((byte)2);
            oWriter.Write(Crc32(abData));
            oWriter.Write((uint)((44 << 25) | (1 << 21) | (2 << 16)));
            oWriter.Write((byte)20);
            oWriter.Write((byte)0x30);
            oWriter.Write((ushort)abName.Length);
            oWriter.Write((uint)0x20);
            oWriter.Write(abName);
            Block(oRar, oHeader.ToArray());
            oRar.Write(abData, 0, abData.Length);

            Block(oRar, new byte[] { 0x7B, 0x00, 0x40, 0x07, 0x00 });
            return oRar.ToArray();
        }

        private static void Block(Stream oStream, byte[] abHeader)
        {
            oStream.Write(BitConverter.GetBytes((ushort)(Crc32(abHeader) & 0xFFFF)), 0, 2);
            oStream.Write(abHeader, 0, abHeader.Length);
        }

        private static uint Crc32(byte[] abData)
        {
            uint uCrc = 0xFFFFFFFF;
            foreach (byte bValue in abData)
            {
                uCrc ^= bValue;
                for (int i = 0; i < 8; i++)
                {
                    uCrc = (uCrc & 1) != 0 ? (uCrc >> 1) ^ 0xEDB88320 : uCrc >> 1;
                }
            }
            return ~uCrc;
        }
    }
}
