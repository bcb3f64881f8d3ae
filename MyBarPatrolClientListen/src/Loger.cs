/*
 * Writes error entries to daily text files in a Log folder under the application base directory,
 * and turns a LogMessage record into a labelled multi-line block. LogFactory only constructs Log
 * objects, and Log keeps nothing but its name, so files are the only shared state. A formatted
 * block can be passed to Error as its message.
 */
using System;
using System.IO;

namespace Loger
{
    /// <summary>
    /// 日志工厂
    /// </summary>
    public static class LogFactory
    {
        /// <summary>
        /// A new Log is created on every call, and no instances are cached.
        /// </summary>
        public static Log GetLogger(string name)
        {
            return new Log(name);
        }
    }

    /// <summary>
    /// 按日期写入程序目录下 Log 文件夹的文本日志
    /// </summary>
    public class Log
    {
        private string _Name;

        public Log(string name)
        {
            _Name = name;
        }

        public void Error(object message)
        {
            string dir = Path.Combine(AppContext.BaseDirectory, "Log");
            // Creating the folder does nothing when it already exists, so it is safe to repeat on
            // every write.
            Directory.CreateDirectory(dir);
            // The file name comes from the current local date, so entries move to a new file once
            // the date changes.
            string file = Path.Combine(dir, DateTime.Now.ToString("yyyy-MM-dd") + ".log");
            // Each call opens, appends to and closes the file, and a null message concatenates as
            // empty text.
            File.AppendAllText(file, DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss,fff") + " [ERROR] " + _Name + " - " + message + Environment.NewLine);
        }
    }

    /// <summary>
    /// 日志内容
    /// </summary>
    public class LogMessage
    {
        public DateTime OperationTime { get; set; }
        public string Url { get; set; }
        public string Class { get; set; }
        public string UserName { get; set; }
        public string ExceptionInfo { get; set; }
        public string ExceptionSource { get; set; }
        public string ExceptionRemark { get; set; }
    }

    /// <summary>
    /// 日志格式
    /// </summary>
    public class LogFormat
    {
        public string ExceptionFormat(LogMessage logMessage)
        {
            // The leading newline puts the block on its own lines after the log prefix, and null
            // properties print as empty values.
            return Environment.NewLine
                + "操作时间：" + logMessage.OperationTime.ToString("yyyy-MM-dd HH:mm:ss") + Environment.NewLine
                + "Url：" + logMessage.Url + Environment.NewLine
                + "类名：" + logMessage.Class + Environment.NewLine
                + "用户名：" + logMessage.UserName + Environment.NewLine
                + "异常信息：" + logMessage.ExceptionInfo + Environment.NewLine
                + "异常来源：" + logMessage.ExceptionSource + Environment.NewLine
                + "异常描述：" + logMessage.ExceptionRemark + Environment.NewLine;
        }
    }
}
