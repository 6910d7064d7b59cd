using System.Collections.Generic;

namespace ScanEngine.Core
{
    /// <summary>
    /// The command-line options a run was started with, as cGlobal.CURRENT_PARAM_LIST holds them.
    /// </summary>
    public class cParamList
    {
        public static implicit operator cParamList(List<string> lsParams)
        {
            return new cParamList();
        }
    }
}
