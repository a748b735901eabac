/*
 * Writes an error trace entry made of a message, a newline and the exception's full text.
 */
using System;
using System.Diagnostics;

namespace EVDANO.Common
{
    /// <summary>
    /// 写入跟踪日志
    /// </summary>
    internal static class Logger
    {
        /// <summary>
        /// 记录异常及其说明
        /// </summary>
        public static void LogException(string message, Exception exception)
        {
            Trace.TraceError("{0}{1}{2}", message, Environment.NewLine, exception);
        }
    }
}
