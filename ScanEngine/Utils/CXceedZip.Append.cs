using System;
using Xceed.FileSystem;
using Xceed.Zip;

namespace ScanEngine.Utils
{
    public partial class cXceedZip
    {
        /// <summary>
        /// Adds one file to an existing archive (or a new one) under sNameInArchive, a path in the
        /// archive such as "\name.ext"; an entry of that name is replaced. The archive's
        /// compression level and password are this instance's.
        /// </summary>
        public bool Append(string sArchiveFileName, string sFileToAdd, string sNameInArchive)
        {
            bool bRetVal = false;
            try
            {
                ZipArchive zipArchive = new ZipArchive(new DiskFile(sArchiveFileName));
                zipArchive.DefaultCompressionLevel = m_Compressionlevel;
                zipArchive.DefaultEncryptionPassword = m_Password;

                new DiskFile(sFileToAdd).CopyTo(new ZipEvents(), null, zipArchive.GetFile(sNameInArchive), true);
                bRetVal = true;
            }
            catch (Exception ex)
            {
                oUtils.WriteToFile(String.Format("Error appending to archive: {0}, file: {1}, Error: {2}", sArchiveFileName, sFileToAdd, ex.Message));
            }
            return bRetVal;
        }

        /// <summary>
        /// The archives are opened and closed by each call, so only the progress subscribers are
        /// let go.
        /// </summary>
        public void Dispose()
        {
            ZipProgress = null;
        }
    }
}
