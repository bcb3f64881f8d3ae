/*
 * Integration tests that launch the built listener through dotnet, read its console output and
 * call it over HTTP and raw TCP. Each test starts a process with Start, waits for its first output
 * line before sending requests, and kills it in a finally block through Stop. ClearLog deletes the
 * Log folder beside the test binaries, so a later check on that folder sees only what the run
 * under test wrote. AssertAnswer holds the reply expected for each URL the tests check: status
 * 200, a wildcard CORS header and one fixed JSON body.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using Xunit;

namespace MyBarPatrolClientListen.Tests
{
    /// <summary>
    /// Runs the built program as a child process on its fixed port 15910; one class, so the tests run one at a time.
    /// </summary>
    public class ProgramTests
    {
        const string Url = "http://localhost:15910/";
        static readonly HttpClient Client = new HttpClient();

        static Process Start()
        {
            // Runs the program's dll found next to the test binaries, so the test output folder
            // must contain the built program.
            ProcessStartInfo info = new ProcessStartInfo("dotnet", Path.Combine(AppContext.BaseDirectory, "MyBarPatrolClientListen.dll"));
            // Redirected output lets tests read lines with ReadLine, which blocks until the
            // program writes a line or exits.
            info.RedirectStandardOutput = true;
            return Process.Start(info);
        }

        static string ClearLog()
        {
            string logDir = Path.Combine(AppContext.BaseDirectory, "Log");
            if (Directory.Exists(logDir))
            {
                Directory.Delete(logDir, true);
            }
            return logDir;
        }

        static void Stop(Process program)
        {
            program.Kill();
            // Waiting after Kill makes sure the process has ended and its port is free before the
            // next test starts.
            program.WaitForExit();
        }

        static void AssertAnswer(string url)
        {
            HttpResponseMessage response = Client.GetAsync(url).Result;
            Assert.Equal(HttpStatusCode.OK, response.StatusCode);
            // GetValues throws when the header is missing, and Single throws when it holds more
            // than one value.
            Assert.Equal("*", response.Headers.GetValues("Access-Control-Allow-Origin").Single());
            // Trim drops surrounding whitespace such as a trailing newline before the exact
            // comparison.
            Assert.Equal("{\"status\": 200,\"message\": null}", response.Content.ReadAsStringAsync().Result.Trim());
        }

        [Fact]
        public void AnswersWithFixedJsonAndEchoesName()
        {
            using (Process program = Start())
            {
                try
                {
                    // Reading this line first keeps requests from being sent before the listener
                    // is up.
                    Assert.Equal("WebServer Start Successed.......", program.StandardOutput.ReadLine());
                    AssertAnswer(Url + "?name=abc");
                    AssertAnswer(Url + "other");
                    // The two requests must produce exactly these three lines in this order: abc
                    // from the query, then hello twice.
                    Assert.Equal(new[] { "abc", "hello", "hello" }, new[] { program.StandardOutput.ReadLine(), program.StandardOutput.ReadLine(), program.StandardOutput.ReadLine() });
                    // Clients that reset the connection before the reply is written must not end the listener.
                    for (int i = 0; i < 30; i++)
                    {
                        using (TcpClient client = new TcpClient("localhost", 15910))
                        {
                            // Lingering enabled with a zero timeout makes closing the client send
                            // a reset instead of a normal shutdown.
                            client.LingerState = new LingerOption(true, 0);
                            client.GetStream().Write(System.Text.Encoding.ASCII.GetBytes("GET / HTTP/1.1\r\nHost: localhost\r\n\r\n"));
                        }
                    }
                    // A normal reply after the thirty resets shows the listener kept running.
                    AssertAnswer(Url);
                }
                finally
                {
                    Stop(program);
                }
            }
        }

        [Fact]
        public void SecondStartExitsWhileFirstRuns()
        {
            using (Process first = Start())
            {
                try
                {
                    Assert.Equal("WebServer Start Successed.......", first.StandardOutput.ReadLine());
                    string logDir = ClearLog();
                    using (Process second = Start())
                    {
                        // A second instance that is still running after ten seconds fails the test
                        // here.
                        Assert.True(second.WaitForExit(10000));
                        // Null means the output ended with nothing written, not even the startup
                        // line.
                        Assert.Null(second.StandardOutput.ReadLine());
                    }
                    // It left at the mutex, before trying the port, so nothing was logged.
                    Assert.False(Directory.Exists(logDir));
                    AssertAnswer(Url);
                }
                finally
                {
                    Stop(first);
                }
            }
        }

        [Fact]
        public void TakenPortEndsStartAndLogsException()
        {
            string logDir = ClearLog();
            // Holding the loopback port first makes the program's listener fail to start.
            TcpListener holder = new TcpListener(IPAddress.Loopback, 15910);
            holder.Start();
            try
            {
                using (Process program = Start())
                {
                    Assert.True(program.WaitForExit(10000));
                }
            }
            finally
            {
                holder.Stop();
            }
            // Log file names are not fixed, so every file in the folder is read and joined before
            // searching.
            string log = string.Concat(Directory.GetFiles(logDir).Select(File.ReadAllText));
            // The log must name the program class, the socket error text and the
            // HttpListener.Start stack frame.
            Assert.Contains("MyBarPatrolClientListen.Program", log);
            Assert.Contains("Address already in use", log);
            Assert.Contains("at System.Net.HttpListener.Start()", log);
        }
    }
}
