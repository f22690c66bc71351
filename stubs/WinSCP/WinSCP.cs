// Stand-in for the WinSCP .NET assembly (NuGet does not serve it here). It holds only the members
// that WelroLia's Methods.cs calls, and hands the FTP work on to FluentFTP.
using System;
using System.Collections.Generic;
using System.IO;
using FluentFTP;

namespace WinSCP
{
    public enum Protocol { Ftp }

    public enum TransferMode { Binary }

    public class SessionOptions
    {
        public Protocol Protocol { get; set; }
        public string HostName { get; set; }
        public string UserName { get; set; }
    }

    public class TransferOptions
    {
        // FluentFTP downloads in binary mode, the only mode here.
        public TransferMode TransferMode { get; set; }
    }

    public class RemoteFileInfo
    {
        public string Name { get; set; }
        // '-' for a file, 'd' for a directory.
        public char FileType { get; set; }
        public long Length { get; set; }
        public DateTime LastWriteTime { get; set; }
    }

    public class RemoteDirectoryInfo
    {
        public List<RemoteFileInfo> Files { get; } = new List<RemoteFileInfo>();
    }

    public class TransferOperationResult
    {
        internal Exception Failure;

        // Throws the error of a transfer that failed.
        public void Check()
        {
            if (Failure != null)
                throw Failure;
        }
    }

    public class Session : IDisposable
    {
        private FtpClient client;

        public void Open(SessionOptions sessionOptions)
        {
            client = new FtpClient(sessionOptions.HostName, sessionOptions.UserName, "");
            client.Connect();
        }

        public RemoteDirectoryInfo ListDirectory(string path)
        {
            RemoteDirectoryInfo directory = new RemoteDirectoryInfo();
            foreach (FtpListItem item in client.GetListing(path))
            {
                directory.Files.Add(new RemoteFileInfo
                {
                    Name = item.Name,
                    FileType = item.Type == FtpObjectType.Directory ? 'd' : '-',
                    Length = item.Size,
                    LastWriteTime = item.Modified
                });
            }
            return directory;
        }

        // A local path ending in \ is a folder: the file is saved there under its remote name.
        public TransferOperationResult GetFiles(string remotePath, string localPath, bool remove, TransferOptions options)
        {
            if (localPath.EndsWith("\\"))
                localPath = localPath + remotePath.Substring(remotePath.LastIndexOf('/') + 1);
            TransferOperationResult result = new TransferOperationResult();
            try
            {
                using (FileStream localFile = File.Create(localPath))
                {
                    if (!client.DownloadStream(localFile, remotePath))
                        throw new IOException("Failed to download " + remotePath);
                }
                if (remove)
                    client.DeleteFile(remotePath);
            }
            catch (Exception e)
            {
                if (File.Exists(localPath))
                    File.Delete(localPath);
                result.Failure = e;
            }
            return result;
        }

        public void Dispose()
        {
            if (client != null)
                client.Dispose();
        }
    }
}
