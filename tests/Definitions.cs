using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using System.Text;
using ScanEngine;
using ScanEngine.Utils;

namespace Tests
{
    /// <summary>
    /// Makes a fresh definitions database from the shipped schema and fills it with the test's
    /// own spyware and signatures.
    /// </summary>
    internal class Definitions : IDisposable
    {
        private readonly SQLiteConnection m_Connection;

        public Definitions()
        {
            Directory.CreateDirectory(cGlobal.DATABASE_PATH);
            foreach (string sFile in Directory.GetFiles(cGlobal.DATABASE_PATH, "*.bin").Concat(Directory.GetFiles(cGlobal.DATABASE_PATH, "spyware.db")))
            {
                File.Delete(sFile);
            }

            m_Connection = new SQLiteConnection("Data Source=" + Path.Combine(cGlobal.DATABASE_PATH, "spyware.db"));
            m_Connection.Open();
            Execute(File.ReadAllText(Path.Combine(Path.GetDirectoryName(typeof(cGlobal).Assembly.Location), "spyware.sql")));
        }

        public Definitions Spyware(int nId, string sName, int nLevel)
        {
            Execute("INSERT INTO Spyware(id, Name, Alias, Type, Remark) VALUES (@p0, @p1, @p1, @p2, '')", nId, sName, nLevel);
            return this;
        }

        public Definitions Crc(string sTable, int nId, params ulong[] auValues)
        {
            Execute("INSERT INTO " + sTable + "(DataType, Value) VALUES (@p0, @p1)", nId, auValues.SelectMany(BitConverter.GetBytes).ToArray());
            return this;
        }

        public Definitions Text(string sTable, int nId, params string[] asValues)
        {
            CUtils oUtils = new CUtils();
            Execute("INSERT INTO " + sTable + "(DataType, Value) VALUES (@p0, @p1)", nId, string.Join(",", asValues.Select(oUtils.EncryptString)));
            return this;
        }

        /// <summary>
        /// The key a path is listed under: the CRC-64 of the path as the scan normalises it.
        /// </summary>
        public static ulong PathKey(string sPath)
        {
            string sKey = sPath.ToLower();
            new cFileCacheManager().ValidateFilePath(ref sKey);
            return Checksum.Crc64.Compute(0, Encoding.Default.GetBytes(sKey));
        }

        public void Dispose()
        {
            m_Connection.Dispose();
        }

        private void Execute(string sSql, params object[] aoValues)
        {
            using (SQLiteCommand oCommand = new SQLiteCommand(sSql, m_Connection))
            {
                for (int i = 0; i < aoValues.Length; i++)
                {
                    oCommand.Parameters.AddWithValue("@p" + i, aoValues[i]);
                }
                oCommand.ExecuteNonQuery();
            }
        }
    }
}
