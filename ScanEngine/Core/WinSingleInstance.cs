/*
 * Lets a process find out whether another copy already holds a named system mutex. If one does, it
 * passes its argument string to that copy through a per-user registry value and wakes it with a
 * broadcast window message. Start creates and holds the mutex for the running copy, and Stop
 * releases it, so Stop belongs after a Start that returned true. isApplicationRunning only probes:
 * it creates or opens the mutex without ownership and closes it at once. Both mutex names come
 * from SettingsKeys.TransformString, and detection works only when the two calls yield the same
 * name.
 */
using System;
using System.Windows.Forms;
using System.Threading;
using ScanEngine.Utils;

namespace ScanEngine.Core
{
    public static class WinSingleInstance
    {
        private static Mutex TheMutex;
        static WinSingleInstance()
        {
            oLockObj = new object();
        }

        static object oLockObj;
        public static bool isApplicationRunning()
        {
            bool nIsMyApp = false;
            try
            {
                String szMutexName = string.Format(SettingsKeys.TransformString("Z_CgPLr7LvcjlDyovLzuGEJhBGlK7LZNPY_qvuLvgUG", 0xA47A));
                // nIsMyApp comes back true only when this call created the mutex, so a false value
                // means another process already has it and the method returns true.
                TheMutex = new Mutex(false, szMutexName, out nIsMyApp);
                TheMutex.Close();
            }
            catch (Exception ex)
            {
                // If the mutex call throws, nIsMyApp keeps its false start value, so after the
                // message box the method still reports that another copy is running.
                MessageBox.Show(ex.ToString());
            }
            return !nIsMyApp;
        }

        public static bool Start()
        {
            bool IsMyApp = false;
            String szMutexName = string.Format(SettingsKeys.TransformString("DeepScanMalwareProtect"
                                                                            , 0x466C));
            // Ownership is requested at creation, but it is granted only when this call creates
            // the mutex, which is exactly when IsMyApp is true.
            TheMutex = new Mutex(true, szMutexName, out IsMyApp);
            return IsMyApp;
        }

        public static void ShowFirstInstance(string args)
        {
            CUtils oUtils = new CUtils();
            try
            {
                if (isApplicationRunning())
                {
                    // The argument string is written before the broadcast so the receiving copy
                    // can read it when it handles the message.
                    cGlobal.SetUserAppDataRegistryValue(
                          SettingsKeys.TransformString("_mCzPrDJvQGwMSnYFmUA_WkukmXdv8"
                                                                        , 0x39A0)
                        , args, Microsoft.Win32.RegistryValueKind.String);

                    // PostMessage queues the message for every top-level window and returns
                    // without waiting for any of them to handle it.
                    cWin32APIs.PostMessage((IntPtr)cWin32APIs.HWND_BROADCAST,
                                            cWin32APIs.WM_SHOWFIRSTINSTANCE,
                                            IntPtr.Zero,
                                            IntPtr.Zero);
                }
            }
            catch (Exception ex)
            {
                // Failures here are only logged, so the caller gets no signal that the hand-off
                // did not happen.
                oUtils.WriteToFile(SettingsKeys.TransformString("ZfCy_zBgWdkIeU4iu_HixfsgCuhm386y2tQJW6EQvkp2tHX8V82Oz"
                                                                                        , 0x59F2) + ex.Message);
            }
        }

        public static void Stop()
        {
             // A Mutex must be released on the thread that acquired it, so this call belongs on
             // the same thread that called Start.
             TheMutex.ReleaseMutex();
        }
    }
}
