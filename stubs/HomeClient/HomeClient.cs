// Stand-in for HomeClientExports.HomeClient, the RPC client through which the program reports to
// the suite program (a host) that launches and watches it. That host and its client library are
// not part of this source, and no host runs here. Written from what the program calls: its state
// changes (RpcSetStateInfo_) and its progress (RpcSetProgress_, the scan's and the update's forms)
// with the names of those states and progress kinds. Each call is accepted and logged to standard
// error as one line ("HomeClient: ..."); nothing is sent anywhere and nothing is answered.
using System;
using System.Globalization;

namespace HomeClientExports
{
    /// <summary>What the scan reports with <see cref="HomeClient.RpcSetProgress_(uint, int, string, string, int, int, int)"/>.</summary>
    public static class SCAN_DLL_SCAN_ACTIONS
    {
        public const int SPYWARE_ACTION_UPDATE_STATUS = 1;
    }

    public static class HomeClient
    {
        /// <summary>The program's states told to the host.</summary>
        public enum RPC_STATES
        {
            RPC_STATE_INITIALIZED,
            RPC_STATE_APPLICATION_BUSY,
            RPC_STATE_SCAN_STARTED,
            RPC_STATE_SCANNING,
            RPC_STATE_SCANNED,
            RPC_STATE_STOPPED,
            RPC_STATE_DB_UPDATE_FAILED,
            RPC_STATE_ENABLE_STOP_SCANNING,
            RPC_STATE_DISABLE_STOP_SCANNING,
            RPC_STATE_UPDATE_STRINGS
        }

        /// <summary>The exit code sent with a state.</summary>
        public enum EXIT_CODES
        {
            EXIT_CODE_OK
        }

        /// <summary>The kind of a progress report of the update form.</summary>
        public enum RPC_PROGRESS_TYPE
        {
            RPC_PROGRESS_TYPE_SCAN,
            RPC_PROGRESS_TYPE_UPDATE
        }

        /// <summary>The steps of a scan's progress (the second argument of the scan form).</summary>
        public static class RPC_PSTATES
        {
            public const int RPC_PSTATE_STARTING = 2;
            public const int RPC_PSTATE_SCANNING = 3;
            public const int RPC_PSTATE_STOPPING = 4;
        }

        /// <summary>Tells the host the program's state (logged only).</summary>
        public static void RpcSetStateInfo_(uint hWnd, RPC_STATES eState, EXIT_CODES eExitCode, int nExitCode)
        {
            Log("RpcSetStateInfo_", hWnd, eState, eExitCode, nExitCode);
        }

        /// <summary>Tells the host the scan's progress: step or action, texts and item count (logged only).</summary>
        public static void RpcSetProgress_(uint hWnd, int nState, string sText, string sDetail, int nItems, int nValue1, int nValue2)
        {
            Log("RpcSetProgress_", hWnd, nState, sText, sDetail, nItems, nValue1, nValue2);
        }

        /// <summary>Tells the host an update's progress: kind, title, message and detail (logged only).</summary>
        public static void RpcSetProgress_(uint hWnd, int nType, string sTitle, string sMessage, string sDetail, int nValue1, int nValue2, int nValue3)
        {
            Log("RpcSetProgress_", hWnd, nType, sTitle, sMessage, sDetail, nValue1, nValue2, nValue3);
        }

        private static void Log(string sCall, params object[] args)
        {
            try
            {
                Console.Error.WriteLine("HomeClient: {0}({1})", sCall,
                    string.Join(", ", Array.ConvertAll(args, a => a is string s ? "\"" + s + "\"" : Convert.ToString(a, CultureInfo.InvariantCulture))));
            }
            catch (Exception)
            {
                // A closed standard error must not stop the program's work.
            }
        }
    }
}
