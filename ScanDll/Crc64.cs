using System;

namespace Checksum
{
    /// <summary>
    /// CRC-64 with the ECMA-182 polynomial 0x42F0E1EBA9EA3693, most significant bit first, with no
    /// final XOR. The seed is the starting register, so a seed of 0 over no data gives 0, which
    /// the callers read as "nothing usable".
    /// </summary>
    public static class Crc64
    {
        private const UInt64 POLYNOMIAL = 0x42F0E1EBA9EA3693;

        private static readonly UInt64[] m_Table = CreateTable();

        private static UInt64[] CreateTable()
        {
            UInt64[] auTable = new UInt64[256];

            for (int i = 0; i < 256; i++)
            {
                UInt64 uValue = (UInt64)i << 56;

                for (int j = 0; j < 8; j++)
                {
                    uValue = (uValue & 0x8000000000000000) != 0 ? (uValue << 1) ^ POLYNOMIAL : uValue << 1;
                }

                auTable[i] = uValue;
            }

            return auTable;
        }

        public static UInt64 Compute(UInt64 uSeed, Byte[] abData)
        {
            UInt64 uCrc = uSeed;

            if (abData != null)
            {
                foreach (Byte bValue in abData)
                {
                    uCrc = m_Table[(byte)(uCrc >> 56) ^ bValue] ^ (uCrc << 8);
                }
            }

            return uCrc;
        }
    }
}
