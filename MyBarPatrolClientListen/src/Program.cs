/*
 * Runs a single-instance local HTTP listener that answers every request with the same JSON status
 * reply and prints any "name" query value to the console. Main creates a named mutex, and only the
 * process that created it enters the listening loop, which blocks for the life of the process.
 * Exceptions from setup or from writing a reply go to WriteLog, which formats them and records
 * them as errors.
 */
using System;
using System.Net;
using System.Threading;
using System.IO;
using Loger;

namespace MyBarPatrolClientListen
{
    static class Program
    {
        /// <summary>
        /// HttpListener prefixes must end with a slash; requests to port 15910 on localhost reach
        /// the loop.
        /// </summary>
        const string HttpServerListenUrl = "http://localhost:15910/";

        /// <summary>
        /// 应用程序的主入口点。
        /// </summary>
        [STAThread]
        static void Main(string[] args)
        {
            try
            {
                bool createdNew;//创建互斥量
                Mutex mutex = new Mutex(false, "MyBarPatrolClientListen", out createdNew);
                // createdNew is false when another process already holds a mutex of this name, so
                // a second launch skips listening and returns from Main.
                if (createdNew)
                {
                    // This call blocks for the life of the process.
                    HttpServerClientListen(HttpServerListenUrl);
                }
                // Keeps the mutex referenced, so a collection cannot release it while listening.
                GC.KeepAlive(mutex);
            }
            catch (Exception ex)
            {
                WriteLog(ex);
            }
        }

        #region HTTP服务

        public static void HttpServerClientListen(string url)
        {
            using (HttpListener listener = new HttpListener())
            {
                listener.AuthenticationSchemes = System.Net.AuthenticationSchemes.Anonymous;
                listener.Prefixes.Add(url);
                listener.Start();
                Console.WriteLine("WebServer Start Successed.......");
                // Handles one request at a time; GetContext blocks until the next one, so the loop
                // ends only when an exception leaves it.
                while (true)
                {
                    HttpListenerContext context = listener.GetContext();
                    context.Response.StatusCode = 200;
                    context.Response.AppendHeader("Access-Control-Allow-Origin", "*");
                    // QueryString yields null when the parameter is absent; with "?name=abc" the
                    // console shows abc.
                    string name = context.Request.QueryString["name"];
                    if (name != null)
                    {
                        Console.WriteLine(name);
                    }
                    try
                    {
                        using (StreamWriter writer = new StreamWriter(context.Response.OutputStream))
                        {
                            Console.WriteLine("hello");
                            writer.WriteLine("{\"status\": 200,\"message\": null} ");
                            writer.Close();
                            context.Response.Close();
                        }
                    }
                    catch (HttpListenerException ex)
                    {
                        // The client went away before the reply was written: log it and keep listening.
                        context.Response.Abort();
                        WriteLog(ex);
                    }
                }
            }
        }
        #endregion HTTP服务

        private static void WriteLog(Exception ex)
        {
            Loger.Log log = Loger.LogFactory.GetLogger("MyBarPatrolClientListen.Program");
            LogMessage logMsg = new LogMessage();
            logMsg.OperationTime = DateTime.Now;
            logMsg.Url = "";
            logMsg.Class = "MyBarPatrolClientListen.Program";
            logMsg.UserName = "";
            // Uses the inner exception's message when there is one, while source and stack trace
            // still come from the outer exception.
            if (ex.InnerException == null)
            {
                logMsg.ExceptionInfo = ex.Message;
            }
            else
            {
                logMsg.ExceptionInfo = ex.InnerException.Message;
            }
            logMsg.ExceptionSource = ex.Source;
            logMsg.ExceptionRemark = ex.StackTrace;
            LogFormat logFormat = new LogFormat();
            string logTxt = logFormat.ExceptionFormat(logMsg);
            log.Error(logTxt);
        }
    }
}
