using System;
using System.Diagnostics;
using System.IO;
using System.Net.Sockets;
using System.Threading;
using WelroLia;
using Xunit;

// The programs keep their state in static globals, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>
    /// Serves a folder read-only to user anonymous over FTP on 127.0.0.1 (Debian's pyftpdlib) and
    /// points FTPDomain at it. Tests fill the folder under FTPWorkSpaceLoc through Served.
    /// </summary>
    public class FtpServer : IDisposable
    {
        public readonly string Root = Path.Combine(TempDir.Root, "ftp");
        private readonly Process server;

        public FtpServer()
        {
            Directory.CreateDirectory(Root);
            server = Process.Start(new ProcessStartInfo("/usr/bin/python3", "-m pyftpdlib -p 21 -i 127.0.0.1 -d " + Root) { UseShellExecute = false, RedirectStandardError = true });
            server.ErrorDataReceived += (s, e) => { };
            server.BeginErrorReadLine();
            for (int i = 0; ; i++)
            {
                try
                {
                    using (new TcpClient("127.0.0.1", 21))
                        break;
                }
                catch (SocketException) when (i < 100)
                {
                    Thread.Sleep(100);
                }
            }
            Globals.MyOverallGlobals.FTPDomain = "127.0.0.1";
        }

        // The served FTPWorkSpaceLoc folder, emptied for each test that asks for it.
        public string Served()
        {
            string dir = Root + Globals.MyOverallGlobals.FTPWorkSpaceLoc;
            if (Directory.Exists(dir))
                Directory.Delete(dir, true);
            Directory.CreateDirectory(dir);
            return dir;
        }

        public void Dispose()
        {
            server.Kill();
            server.WaitForExit();
        }
    }

    [CollectionDefinition("FTP")]
    public class FtpCollection : ICollectionFixture<FtpServer>
    {
    }

    public static class TempDir
    {
        // The tests' folders; a run first removes what the last run left.
        public static readonly string Root = Path.Combine(Path.GetTempPath(), "SyncToolTests");

        static TempDir()
        {
            if (Directory.Exists(Root))
                Directory.Delete(Root, true);
        }

        // A new empty folder, ending in \ as the programs' folders do (MONO_IOMAP maps it).
        public static string Make()
        {
            string dir = Path.Combine(Root, Guid.NewGuid().ToString("N")) + "\\";
            Directory.CreateDirectory(dir);
            return dir;
        }
    }
}
