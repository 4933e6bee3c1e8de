// Stand-in of the shared library's helpers (stubs/): only the members that the plug-in calls.
using System;
using System.Diagnostics;

namespace KiiikCommon
{
    public static class Util
    {
        /// <summary>
        /// 写一行带时间的日志
        /// </summary>
        public static void Log(string message)
        {
            Trace.WriteLine(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + " " + message);
        }
    }

    /// <summary>
    /// 通过宿主交给聊天插件的动作
    /// </summary>
    public enum PLUG_ACTION
    {
        PLUG_ACTION_KANZD_ADDFRIEND,
        PLUG_ACTION_KANZD_CHAT
    }
}
