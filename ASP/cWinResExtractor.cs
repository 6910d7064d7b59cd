using System;
using System.Drawing;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using ScanEngine;

namespace ASP
{
    /// <summary>
    /// Reads bitmaps out of a resource library (by default the program's own file): the library
    /// is loaded as data, a resource of a named type is read as an image file. Where the library
    /// or the system's resource calls are missing, the image of the same name in the program's
    /// managed resources is taken instead, or none.
    /// </summary>
    public class cWinResExtractor
    {
        private readonly string m_sResourceDll;
        private IntPtr m_hResourceDll = IntPtr.Zero;

        public cWinResExtractor()
            : this(Application.ExecutablePath)
        {
        }

        public cWinResExtractor(string sResourceDll)
        {
            m_sResourceDll = sResourceDll;
        }

        /// <summary>
        /// Loads the resource library; false (logged) when it cannot be loaded.
        /// </summary>
        public bool InitializeResourceDll()
        {
            try
            {
                FreeResourceDll();
                m_hResourceDll = cWin32APIs.LoadLibraryEx(m_sResourceDll, IntPtr.Zero, cWin32APIs.LOAD_LIBRARY_AS_DATAFILE);
                if (m_hResourceDll == IntPtr.Zero)
                {
                    cGlobal.oUtils.WriteToFile(string.Format("{0}.InitializeResourceDll : {1} not loaded ({2})", this, m_sResourceDll, Marshal.GetLastWin32Error()));
                    return false;
                }
                return true;
            }
            catch (Exception ex)
            {
                m_hResourceDll = IntPtr.Zero;
                cGlobal.oUtils.WriteToFile(string.Format("{0}.InitializeResourceDll : {1}", this, ex.Message));
                return false;
            }
        }

        /// <summary>
        /// The image kept as resource sName of type sType (an image file: bitmap, PNG, ...), or
        /// null when there is none.
        /// </summary>
        public Bitmap GetBMPFromResource(string sName, string sType)
        {
            try
            {
                if (m_hResourceDll != IntPtr.Zero)
                {
                    IntPtr hInfo = cWin32APIs.FindResource(m_hResourceDll, sName, sType);
                    if (hInfo != IntPtr.Zero)
                    {
                        IntPtr hData = cWin32APIs.LoadResource(m_hResourceDll, hInfo);
                        IntPtr pData = cWin32APIs.LockResource(hData);
                        int nSize = (int)cWin32APIs.SizeofResource(m_hResourceDll, hInfo);
                        if (pData != IntPtr.Zero && nSize > 0)
                        {
                            byte[] aData = new byte[nSize];
                            Marshal.Copy(pData, aData, 0, nSize);
                            using (MemoryStream oStream = new MemoryStream(aData))
                            using (Image oImage = Image.FromStream(oStream))
                            {
                                return new Bitmap(oImage);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                cGlobal.oUtils.WriteToFile(string.Format("{0}.GetBMPFromResource({1}) : {2}", this, sName, ex.Message));
            }

            try
            {
                Image oImage = ASP.Properties.Resources.ResourceManager.GetObject(sName, ASP.Properties.Resources.Culture) as Image;
                return oImage == null ? null : new Bitmap(oImage);
            }
            catch (Exception ex)
            {
                cGlobal.oUtils.WriteToFile(string.Format("{0}.GetBMPFromResource({1}) : {2}", this, sName, ex.Message));
                return null;
            }
        }

        /// <summary>
        /// Unloads the resource library (the images read stay usable).
        /// </summary>
        public void FreeResourceDll()
        {
            try
            {
                if (m_hResourceDll != IntPtr.Zero)
                {
                    cWin32APIs.FreeLibrary(m_hResourceDll);
                }
            }
            catch (Exception ex)
            {
                cGlobal.oUtils.WriteToFile(string.Format("{0}.FreeResourceDll : {1}", this, ex.Message));
            }
            finally
            {
                m_hResourceDll = IntPtr.Zero;
            }
        }
    }
}
