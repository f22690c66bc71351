/*
 * Keeps a local copy of a standards folder tree in step with an FTP server, using the WinSCP
 * library for listings and downloads and WebClient for small text files. A first download fetches
 * a zip of the tree, moves the FTP metadata file shipped inside it into the sync directory, and
 * writes a snapshot of the local files. Later syncs reload both saved snapshots, take fresh
 * listings of the local disk and the server, and compare each pair to build lists of local and
 * server changes. runSync then undoes local changes from server copies, applies server changes
 * under a version limit, and rewrites both snapshot files. The methods share state through
 * Globals.MyOverallGlobals (paths, version list, the four prev/cur item lists, two change
 * collections, an in-memory log) and through text files in the sync directory, so
 * getAvailableVersions must run before any version lookup.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using GA;
using System.IO;
using System.ComponentModel;
using System.Windows;
using System.Collections.ObjectModel;
using System.Net;
using System.Security.Cryptography;
using WinSCP;
using System.IO.Compression;

namespace WelroLia
{
    /// <summary>
    /// All members are static and the class has no fields, so every result lands either in
    /// Globals.MyOverallGlobals or in files under defaultSyncDir, WorkSpaceDir and WorkSetDir. Most
    /// methods report failure by returning false and swallowing the exception, so callers must
    /// check return values rather than catch.
    /// </summary>
    public class Methods
    {




        /// <summary>
        /// Reads SetUpInfo.txt from syncDir and copies its three settings into the globals,
        /// returning true only when all three were present with a value. syncDir is joined to the
        /// file name with no separator, so it must already end in a backslash. The globals are
        /// written as each line is read, so they change even when the method finally returns false.
        /// </summary>
        public static bool verifySyncFiles(String syncDir)
        {
            // These start empty, and the final check treats an empty value as a key that was
            // missing or had nothing after the equals sign.
            string strWorkSpace = "";
            string strWorkSet = "";
            string tempORDVersion = "";
            // A missing file returns false without touching any global.
            if(File.Exists(syncDir+ "SetUpInfo.txt"))
            {
                string[] curFile = File.ReadAllLines(syncDir + "SetUpInfo.txt");
                // Lines are scanned in order and a later line with the same key overwrites the
                // value from an earlier one, both here and in the globals.
                for (int i = 0; i <= curFile.Length - 1; i++)
                {

                    // ToUpper makes the key test case-insensitive, so "WorkSpaceDir=" as written
                    // by runintialDownload and runSync matches. The value is cut at the key's
                    // length from the start of the line, so the key is expected to open the line.
                    if (curFile[i].ToUpper().Contains("WORKSPACEDIR="))
                    {

                        // Requiring at least one character after the key keeps the
                        // trailing-character test below from running on an empty string; a key
                        // with an empty value is skipped and leaves any earlier value in place.
                        if (curFile[i].Length > "WORKSPACEDIR=".Length)
                        {
                            strWorkSpace = curFile[i].Substring("WORKSPACEDIR=".Length);
                            // Ensures a trailing backslash, because other methods append
                            // "Standards\\" straight onto WorkSpaceDir. Example:
                            // "WorkSpaceDir=C:\Work" gives "C:\Work\", while "C:\Work\" stays as
                            // it is.
                            if (strWorkSpace.Substring(strWorkSpace.Length - 1, 1) == "\\")
                            {
                                //its ok keep it the way it is..do nothing
                            }
                            else
                            {
                                strWorkSpace = strWorkSpace + "\\";
                            }
                            Globals.MyOverallGlobals.WorkSpaceDir = strWorkSpace;
                        }

                    }

                    // Same parsing and trailing-backslash rule as the workspace key, applied to
                    // the work set directory that setupTemplateWorkSet copies into.
                    if (curFile[i].ToUpper().Contains("WORKSETDIR="))
                    {

                        if (curFile[i].Length > "WORKSETDIR=".Length)
                        {
                            strWorkSet = curFile[i].Substring("WORKSETDIR=".Length);
                            if (strWorkSet.Substring(strWorkSet.Length - 1, 1) == "\\")
                            {
                                //its ok keep it the way it is..do nothing
                            }
                            else
                            {
                                strWorkSet = strWorkSet + "\\";
                            }
                            Globals.MyOverallGlobals.WorkSetDir = strWorkSet;
                        }

                    }

                    // The stored version must name an entry in AvailableVersions, compared without
                    // regard to case, so getAvailableVersions has to have filled that list first;
                    // with an empty list every value falls back to Most_Current.
                    if (curFile[i].ToUpper().Contains("ORDVERSION="))
                    {
                        if(curFile[i].Length>"ORDVERSION=".Length)
                        {
                            tempORDVersion = curFile[i].Substring("ORDVERSION=".Length);
                            if(Globals.MyOverallGlobals.AvailableVersions.Exists(y=>y.DisplayVersion.ToUpper()==tempORDVersion.ToUpper()))
                            {
                                Globals.MyOverallGlobals.ORDVersion = tempORDVersion;
                            }
                            else
                            {
                                // An unknown version name selects the Most_Current sentinel that
                                // getAvailableVersions appends, which runSync treats as having no
                                // version limit.
                                Globals.MyOverallGlobals.ORDVersion = "Most_Current";
                            }
                            // savedORDVersion keeps the text exactly as read, even when ORDVersion
                            // fell back to Most_Current.
                            Globals.MyOverallGlobals.savedORDVersion = tempORDVersion;
                        }
                    }

                }

                // True only if all three keys were found with non-empty values; for ORDVersion the
                // test uses the raw text, so an unknown version still counts as present.
                if (strWorkSet != "" && strWorkSpace != "" && tempORDVersion != "")
                {
                    return true;
                }
                else
                {
                    return false;
                }

            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Downloads a text list of versions from url and rebuilds AvailableVersions from it, then
        /// appends a Most_Current sentinel. Each useful line has the form name~number. Returns
        /// false on any download or parse error.
        /// </summary>
        public static bool getAvailableVersions(string url)
        {
            try
            {
                string content;
                // The download happens before Clear, so a network failure returns false with the
                // previous version list still intact.
                using (WebClient myWebClient = new WebClient())
                    content = myWebClient.DownloadString(url);
                Globals.MyOverallGlobals.AvailableVersions.Clear();
                // Splitting on all three line-ending styles handles files saved with any of them;
                // the empty strings this can produce contain no '~' and are skipped below.
                string[] splitlines = content.Split(new string[] { "\r\n", "\r", "\n" }, StringSplitOptions.None);
                foreach (string s in splitlines)
                {
                    // Only lines containing '~' are treated as version entries; headers or blank
                    // lines are ignored.
                    if (s.Contains('~'))
                    {
                        string[] versioninfo = s.Split('~');
                        Version curVersion = new Version();
                        curVersion.DisplayVersion = versioninfo[0];
                        curVersion.VersionNum = Convert.ToDouble(versioninfo[1]);
                        Globals.MyOverallGlobals.AvailableVersions.Add(curVersion);
                    }
                }

                // The sentinel always goes last and carries VersionNum 0. The SelectableVersions
                // filters in runintialDownload and runSync keep entries with number 0, and runSync
                // matches the name "MOST_CURRENT" to turn off its version check.
                Globals.MyOverallGlobals.AvailableVersions.Add(new Version { DisplayVersion = "Most_Current", VersionNum = 0.000 });
                return true;
            }
            catch(Exception)
            {
                return false;
            }

        }

        /// <summary>
        /// Reports whether an initial download has already been done, judged by both metadata files
        /// in defaultSyncDir existing and being non-empty.
        /// </summary>
        public static bool checkforInitialDownload()
        {
            try
            {
                FileInfo fileInfo1 = new FileInfo(Globals.MyOverallGlobals.defaultSyncDir +"FTPSyncMetaData.txt");
                FileInfo fileInfo2 = new FileInfo(Globals.MyOverallGlobals.defaultSyncDir + "FileSyncMetaData.txt");

                // FileInfo.Length throws FileNotFoundException for a missing file, which the catch
                // turns into false. resetstandards truncates both files to zero length, so after a
                // reset this returns false again.
                if(fileInfo1.Length>0 && fileInfo2.Length>0)
                {
                    return true;
                }
                else
                {
                    return false;
                }

            }
            catch
            {
                return false;
            }
        }


        /// <summary>
        /// Fetches the zipped standards tree for one version from the FTP server into
        /// WorkSpaceDir\Standards\, unpacks it there and deletes the zip. Progress lines go only to
        /// the in-memory log; the caller writes the log to disk.
        /// </summary>
        public static bool downloadZIP(string strVersion)
        {


            Globals.MyOverallGlobals.logFile.Add("Downloading zip file of standards");
            // Most_Current maps to an empty suffix, so the archive name is "Standards.zip"; any
            // other version is appended, so "R2" gives "StandardsR2.zip". The same suffix builds
            // the local zip name below, which keeps the two names in step.
            if (strVersion == "Most_Current")
            {
                strVersion = "";
            }

            try
            {

            

            // Anonymous FTP login with no password; GetCurFTPData and downloadFTPFile build the
            // same session options.
            SessionOptions sessionOptions = new SessionOptions
            {
                Protocol = Protocol.Ftp,
                HostName = Globals.MyOverallGlobals.FTPDomain,
                UserName = "anonymous"
            };

            using (Session session = new Session())
            {
                // Connect
                session.Open(sessionOptions);

                // Download files
                String remotePath = Globals.MyOverallGlobals.FTPWorkSpaceLoc+"Standards"+strVersion+".zip";

                // Any forward slashes in WorkSpaceDir are turned into backslashes so the local
                // path is in Windows form.
                String localPath = Globals.MyOverallGlobals.WorkSpaceDir+ "Standards\\";
                localPath = localPath.Replace('/', '\\');

                // Errors creating the folder are swallowed; if it still does not exist, the
                // transfer below fails and the outer catch returns false.
                if (Directory.Exists(localPath))
                {

                }
                else
                {
                    try
                    {
                        Directory.CreateDirectory(localPath);
                    }
                    catch
                    {

                    }
                }

                // Binary mode keeps the zip's bytes unchanged; text mode could convert line
                // endings and corrupt the archive.
                TransferOptions transferOptions = new TransferOptions();
                transferOptions.TransferMode = TransferMode.Binary;

                TransferOperationResult transferResult;
                // The false argument leaves the archive on the server. Transfer errors are
                // collected in the result and only raised by Check.
                transferResult =
                    session.GetFiles(remotePath, localPath, false, transferOptions);

                // Throw on any error
                transferResult.Check();

                Globals.MyOverallGlobals.logFile.Add("Succussfully downloaded zip file, unzipping to standards directory");
                // ExtractToDirectory throws if any file in the archive already exists at its
                // target path, so the Standards folder has to be free of those files first.
                // resetstandards empties it, and a failure here leaves the zip behind and returns
                // false.
                ZipFile.ExtractToDirectory(localPath+ "Standards" + strVersion + ".zip", localPath);

                Globals.MyOverallGlobals.logFile.Add("Succussfully unziped file, deleting zip");
                // Deleting the archive keeps it out of the Standards tree scans that
                // setupInitialLocalMetadata and GetCurLocalData make right after.
                File.Delete(localPath + "Standards" + strVersion + ".zip");

                Globals.MyOverallGlobals.logFile.Add("Succussfully deleted zip file");
            }



            // Reached only after download, extraction and deletion all succeeded.
            return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Replaces template entries in WorkSetDir with fresh copies from
        /// WorkSpaceDir\Standards\WorkSetTemplates\. First it deletes old top-level template
        /// entries, then it mirrors the template folder tree and files into WorkSetDir. Returns
        /// false only if the copy phase fails.
        /// </summary>
        public static bool setupTemplateWorkSet()
        {

            try
            {
                // Only the top level of WorkSetDir is looked at; deeper entries are removed only
                // as part of a recursive folder delete.
                string[] workSetFiles = Directory.GetFileSystemEntries(Globals.MyOverallGlobals.WorkSetDir, "*", SearchOption.TopDirectoryOnly);
                foreach(var f in workSetFiles)
                {
                    // The marker test is case-insensitive and runs on the full path, not just the
                    // entry name.
                    if(f.ToUpper().Contains("_SOLRIMEX_TEMPLATE"))
                    {
                        // The extension test uses Contains, so any name holding ".CFG" or ".DGNWS"
                        // anywhere is deleted as a file and every other match is deleted
                        // recursively as a folder. Any exception ends this loop early and
                        // silently; the remaining entries stay and the copy phase still runs.
                        if (f.ToUpper().Contains(".CFG") || f.ToUpper().Contains(".DGNWS"))
                        {
                            File.Delete(f);
                        }
                        else
                        {
                            Directory.Delete(f,true);
                        }
                        
                    }

                }
            }
            catch
            {

            }

            try
            {

                // Folders are created before files are copied so that every copy has an existing
                // destination folder. Each path is moved by swapping the template root for
                // WorkSetDir, so "C:\WS\Standards\WorkSetTemplates\A\B" becomes WorkSetDir +
                // "A\B".
                string[] dirs = Directory.GetDirectories(Globals.MyOverallGlobals.WorkSpaceDir +"Standards\\WorkSetTemplates\\", "*", SearchOption.AllDirectories);

                foreach (string dir in dirs)
                    Directory.CreateDirectory(dir.Replace(Globals.MyOverallGlobals.WorkSpaceDir + "Standards\\WorkSetTemplates\\", Globals.MyOverallGlobals.WorkSetDir));

                // Copies every file at every depth and overwrites existing ones, so template files
                // in the work set always end up matching the downloaded templates.
                foreach (string file in Directory.GetFiles(Globals.MyOverallGlobals.WorkSpaceDir+"Standards\\WorkSetTemplates\\", "*.*", SearchOption.AllDirectories))
                    File.Copy(file, file.Replace(Globals.MyOverallGlobals.WorkSpaceDir + "Standards\\WorkSetTemplates\\", Globals.MyOverallGlobals.WorkSetDir), true);


                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        


        /// <summary>
        /// Builds the first local snapshot after an initial download and writes it to the local
        /// metadata file in defaultSyncDir. Every file and folder under WorkSpaceDir\Standards\ is
        /// listed with size and UTC write time. Each entry then gets its version tag from the FTP
        /// metadata file that setupInitialFTPMetadata put in the sync directory.
        /// </summary>
        public static bool setupInitialLocalMetadata()
        {
            try
            {

                List<StandardsItem> temp = new List<StandardsItem>();
                // Lists files and folders at every depth in one array, in the order
                // Directory.GetFileSystemEntries returns them.
                string[] localEntries = Directory.GetFileSystemEntries(Globals.MyOverallGlobals.WorkSpaceDir+"Standards\\", "*", SearchOption.AllDirectories);
                foreach (var lfile in localEntries)
                {
                    StandardsItem tempItem = new StandardsItem();
                    // The Directory attribute decides the item type; folders get an empty size so
                    // that size compares in getLocalChanges only apply to files.
                    var attr = File.GetAttributes(lfile);

                    if (attr.HasFlag(FileAttributes.Directory))
                    {
                        tempItem.ItemType = ItemTypes.Folder;
                        tempItem.PrevSize = "";
                    }
                    else
                    {
                        tempItem.ItemType = ItemTypes.File;
                        FileInfo myFileInfo = new FileInfo(lfile);
                        tempItem.PrevSize = myFileInfo.Length.ToString();
                    }

                    tempItem.FullPath = lfile;
                    // RelativePath drops the WorkSpaceDir prefix, so "C:\WS\Standards\a\b.cel"
                    // gives "Standards\a\b.cel".
                    tempItem.RelativePath = lfile.Replace(Globals.MyOverallGlobals.WorkSpaceDir, "");
                    // UTC write times are stored so that a later GetCurLocalData, which also reads
                    // UTC, compares like with like.
                    tempItem.PrevDate = File.GetLastWriteTimeUtc(lfile);
                    tempItem.PrevVersion = new Version();
                    tempItem.RevertIssues = "";
                    temp.Add(tempItem);
                }

                try
                {
                    // A missing FTP metadata file throws here and the method returns false without
                    // writing the local file.
                    string[] ftpcurData = File.ReadAllLines(Globals.MyOverallGlobals.defaultSyncDir + @"FTPSyncMetaData.txt");
                    foreach (var fileInfo in ftpcurData)
                    {
                        string[] tempsplit = fileInfo.Split('~');
                        // Each line must split into at least five '~' fields; a shorter line,
                        // blank lines included, throws IndexOutOfRangeException and makes the
                        // method return false. Lines whose fifth field (the version name) is empty
                        // are skipped, so those local entries keep a blank Version.
                        if (tempsplit[4] == "")
                        {
                            continue;
                        }
                        // Turns a server path into the matching local path by swapping prefixes
                        // and slashes. With FTPWorkSpaceLoc "/ws/" and WorkSpaceDir "C:\WS\",
                        // "/ws/Standards/a/b.cel" becomes "C:\WS\Standards\a/b.cel" and then
                        // "C:\WS\Standards\a\b.cel". The lookup below needs an exact,
                        // case-sensitive match.
                        string LocalPath = tempsplit[0].Replace(Globals.MyOverallGlobals.FTPWorkSpaceLoc+"Standards/", Globals.MyOverallGlobals.WorkSpaceDir + "Standards\\");
                        LocalPath = LocalPath.Replace("/", "\\");
                        StandardsItem tempstand = temp.Find(z => z.FullPath == LocalPath);
                        if (tempstand == null)
                        {
                            continue;
                        }
                        try
                        {
                            // Find returns null when no version has that exact name, and the null
                            // check below then restores a blank Version.
                            tempstand.PrevVersion = Globals.MyOverallGlobals.AvailableVersions.Find(z => z.DisplayVersion == tempsplit[4]);
                        }
                        catch(Exception)
                        {

                        }
                        if(tempstand.PrevVersion==null)
                        {
                            tempstand.PrevVersion = new Version();
                        }
                    }
                    // Writes one line per item as FullPath~PrevDate~ItemType~PrevSize~version
                    // name, the layout GetLastLocalData splits. Windows file names ignore case, so
                    // this is the same file that other methods open as FileSyncMetaData.txt. The
                    // date is written with the culture's default DateTime format, and
                    // Convert.ToDateTime reads it back in the same culture.
                    using (TextWriter writer = new StreamWriter(Globals.MyOverallGlobals.defaultSyncDir + @"FileSyncMetadata.txt"))
                    {
                        foreach (StandardsItem curItem in temp)
                            writer.WriteLine(curItem.FullPath + '~' + curItem.PrevDate + '~' + curItem.ItemType + '~' + curItem.PrevSize + '~' + curItem.PrevVersion.DisplayVersion);
                    }
                    return true;
                }
                catch(Exception)
                {
                    return false;
                }
            }
            catch
            {
                return false;
            }
        }



        /// <summary>
        /// Moves the FTP metadata file shipped inside the zip from the Standards folder into
        /// defaultSyncDir, overwriting any older copy. It must run after downloadZIP and before
        /// setupInitialLocalMetadata: the next step reads the file from the sync directory, and
        /// removing it from Standards keeps it out of the local snapshot. Returns false if either
        /// the copy or the delete fails.
        /// </summary>
        public static bool setupInitialFTPMetadata()
        {
            

            try
            {
                File.Copy(Globals.MyOverallGlobals.WorkSpaceDir + @"Standards\FTPSyncMetaData.txt", Globals.MyOverallGlobals.defaultSyncDir + "FTPSyncMetaData.txt", true);
                File.Delete(Globals.MyOverallGlobals.WorkSpaceDir + @"Standards\FTPSyncMetaData.txt");
            }
            catch(Exception)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Fills curFTPData with a fresh listing of every file and folder under FTPWorkSpaceLoc +
        /// "Standards/" on the server. It then tags each listed item with the version name from the
        /// server's FTPSyncMetaData.txt. Returns false if the listing, the metadata download or a
        /// malformed metadata line fails.
        /// </summary>
        public static bool GetCurFTPData()
        {
            

            try
            {
                SessionOptions sessionOptions = new SessionOptions
                {
                    Protocol = Protocol.Ftp,
                    HostName = Globals.MyOverallGlobals.FTPDomain,
                    UserName = "anonymous"
                };

                using (Session session = new Session())
                {
                    // The list is cleared before connecting, so a failed connection leaves it
                    // empty rather than stale.
                    Globals.MyOverallGlobals.curFTPData.Clear();

                    // Connect
                    session.Open(sessionOptions);

                    // curList is a breadth-first queue of folder paths, each ending in "/". The
                    // head is listed, its subfolders are appended, and then the head is removed.
                    // Starting from "/ws/Standards/", a subfolder "a" queues "/ws/Standards/a/",
                    // which is listed on a later pass.
                    var curList = new List<string>();

                    curList.Add(Globals.MyOverallGlobals.FTPWorkSpaceLoc + "Standards/");
                    do
                    {
                        RemoteDirectoryInfo directory = session.ListDirectory(curList[0]);

                        foreach (RemoteFileInfo fileInfo in directory.Files)
                        {
                            // The listing includes a ".." parent entry, which is skipped so the
                            // walk does not climb back up. FileType '-' marks a regular file;
                            // every other type is treated as a folder and queued for listing.
                            if (fileInfo.Name == "..")
                                continue;
                            else if (fileInfo.FileType == '-')
                            {
                                StandardsItem tempFile = new StandardsItem();
                                tempFile.ItemType = ItemTypes.File;
                                // FullPath has no trailing slash for files or folders, which is
                                // the form the metadata lines and getFTPChanges compare against;
                                // only the queued listing path gets the slash.
                                tempFile.FullPath = curList[0] + fileInfo.Name;
                                // Removing FTPWorkSpaceLoc gives paths such as
                                // "Standards/a/b.cel".
                                tempFile.RelativePath = curList[0].Replace(Globals.MyOverallGlobals.FTPWorkSpaceLoc, "") + fileInfo.Name;
                                tempFile.CurSize = fileInfo.Length.ToString();
                                tempFile.CurDate = fileInfo.LastWriteTime;
                                tempFile.CurVersion = new Version();
                                tempFile.RevertIssues = "";
                                Globals.MyOverallGlobals.curFTPData.Add(tempFile);
                            }
                            else
                            {
                                curList.Add(curList[0] + fileInfo.Name + "/");
                                StandardsItem tempFolder = new StandardsItem();
                                tempFolder.ItemType = ItemTypes.Folder;
                                tempFolder.FullPath = curList[0] + fileInfo.Name;
                                tempFolder.RelativePath = curList[0].Replace(Globals.MyOverallGlobals.FTPWorkSpaceLoc,"") + fileInfo.Name;
                                tempFolder.CurSize = "";
                                tempFolder.CurDate = fileInfo.LastWriteTime;
                                tempFolder.CurVersion = new Version();
                                tempFolder.RevertIssues = "";
                                Globals.MyOverallGlobals.curFTPData.Add(tempFolder);
                            }


                        }

                        // The head is dropped only after its children are queued, and the loop
                        // ends when no folders are left to list.
                        curList.RemoveAt(0);


                    } while (curList.Count > 0);
                }

                string content;
                using (WebClient myWebClient = new WebClient())
                    content = myWebClient.DownloadString("ftp://"+Globals.MyOverallGlobals.FTPDomain + Globals.MyOverallGlobals.FTPWorkSpaceLoc + "FTPSyncMetaData.txt");
                string[] splitlines = content.Split(new string[] { "\r\n", "\r", "\n" }, StringSplitOptions.None);
                foreach (string s in splitlines)
                {
                    // Blank lines are skipped; a non-blank line with fewer than five fields throws
                    // outside the inner try and makes the whole method return false.
                    if (s == "")
                        continue;
                    string[] tempsplit = s.Split('~');
                    // Lines with no version name leave the item with its blank Version.
                    if (tempsplit[4] == "")
                        continue;
                    try
                    {
                        // A line whose path is not in the current listing gives a null item; the
                        // NullReferenceException on the next assignment is swallowed and that line
                        // is ignored.
                        StandardsItem tempData = Globals.MyOverallGlobals.curFTPData.Find(z => z.FullPath == tempsplit[0]);
                        Version tempVersion = Globals.MyOverallGlobals.AvailableVersions.Find(z => z.DisplayVersion == tempsplit[4]);
                        // A version the server does not list keeps the empty Version.
                        tempData.CurVersion = tempVersion ?? new Version();
                    }
                    catch
                    {

                    }
                }

                return true;
            }
            catch(Exception)
            {
                return false;
            }
        }


        /// <summary>
        /// Rebuilds prevFTPData from the FTPSyncMetaData.txt kept in defaultSyncDir, which records
        /// the server state as of the last successful sync. Each line gives one item's path, date,
        /// type, size and version name. Returns false on a missing file or a malformed line; an
        /// empty file gives an empty list and true.
        /// </summary>
        public static bool GetLastFTPData()
        {
            try
            {
                Globals.MyOverallGlobals.prevFTPData.Clear();
                string[] FTPEntries = File.ReadAllLines(Globals.MyOverallGlobals.defaultSyncDir + "FTPSyncMetaData.txt");
                foreach (var fileInfo in FTPEntries)
                {
                    string[] curLineSplit = fileInfo.Split('~');
                    StandardsItem tempItem = new StandardsItem();
                    // The type column holds the item type as the writers in this file print it; it
                    // is compared case-insensitively, and any value other than "FOLDER" counts as
                    // a file.
                    if (curLineSplit[2].ToUpper() == "FOLDER")
                        tempItem.ItemType = ItemTypes.Folder;
                    else
                        tempItem.ItemType = ItemTypes.File;
                    tempItem.PrevSize = curLineSplit[3];
                    tempItem.FullPath = curLineSplit[0];
                    // RelativePath strips FTPWorkSpaceLoc, giving the same form GetCurFTPData
                    // builds.
                    tempItem.RelativePath = curLineSplit[0].Replace(Globals.MyOverallGlobals.FTPWorkSpaceLoc, "");
                    // Convert.ToDateTime parses with the current culture; a date it cannot read
                    // throws, and the method returns false with prevFTPData partly filled.
                    tempItem.PrevDate = Convert.ToDateTime(curLineSplit[1]);
                    tempItem.PrevVersion = new Version();
                    try
                    {
                        // Looks the version up by exact name; an unknown or empty name gives null,
                        // which is replaced with a blank Version below.
                        tempItem.PrevVersion = Globals.MyOverallGlobals.AvailableVersions.Find(z => z.DisplayVersion == curLineSplit[4]);
                    }
                    catch
                    {

                    }
                    if(tempItem.PrevVersion == null)
                    {
                        tempItem.PrevVersion = new Version();
                    }
                    tempItem.RevertIssues = "";
                    Globals.MyOverallGlobals.prevFTPData.Add(tempItem);
                }


            }
            catch (Exception)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Fills curLocalData with a fresh scan of every file and folder under
        /// WorkSpaceDir\Standards\, recording the current size and UTC write time that
        /// getLocalChanges compares with the saved snapshot. Returns false if the folder is missing
        /// or any entry cannot be read.
        /// </summary>
        public static bool GetCurLocalData()
        {
            try
            {
                Globals.MyOverallGlobals.curLocalData.Clear();
                string[] localEntries = Directory.GetFileSystemEntries(Globals.MyOverallGlobals.WorkSpaceDir + "Standards\\", "*", SearchOption.AllDirectories);
                foreach (var lfile in localEntries)
                {
                    StandardsItem tempItem = new StandardsItem();
                    var attr = File.GetAttributes(lfile);

                    if (attr.HasFlag(FileAttributes.Directory))
                    {
                        tempItem.ItemType = ItemTypes.Folder;
                        tempItem.CurSize = "";
                    }
                    else
                    {
                        tempItem.ItemType = ItemTypes.File;
                        FileInfo myFileInfo = new FileInfo(lfile);
                        tempItem.CurSize = myFileInfo.Length.ToString();
                    }

                    tempItem.FullPath = lfile;
                    tempItem.RelativePath = lfile.Replace(Globals.MyOverallGlobals.WorkSpaceDir, "");
                    // UTC time matches what setupInitialLocalMetadata and runSync store in the
                    // local snapshot, so the comparison in getLocalChanges is not shifted by the
                    // time zone.
                    tempItem.CurDate = File.GetLastWriteTimeUtc(lfile);
                    tempItem.PrevVersion = new Version();
                    tempItem.RevertIssues = "";
                    Globals.MyOverallGlobals.curLocalData.Add(tempItem);
                }
                return true;
            }
            catch
            {
                return false;
            }
        }


        /// <summary>
        /// Rebuilds prevLocalData from the local metadata file in defaultSyncDir, parsing the same
        /// five-field layout as GetLastFTPData. The version name field gives each entry the
        /// PrevVersion that getRevertWarnings and runSync compare with server versions. Returns
        /// false on a missing file or a malformed line.
        /// </summary>
        public static bool GetLastLocalData()
        {
            try
            {
                Globals.MyOverallGlobals.prevLocalData.Clear();
                string[] LocalEntries = File.ReadAllLines(Globals.MyOverallGlobals.defaultSyncDir + "FileSyncMetaData.txt");
                foreach (var fileInfo in LocalEntries)
                {
                    string[] curLineSplit = fileInfo.Split('~');
                    StandardsItem tempItem = new StandardsItem();
                    if (curLineSplit[2].ToUpper() == "FOLDER")
                        tempItem.ItemType = ItemTypes.Folder;
                    else
                        tempItem.ItemType = ItemTypes.File;
                    tempItem.PrevSize = curLineSplit[3];
                    tempItem.FullPath = curLineSplit[0];
                    // RelativePath is relative to WorkSpaceDir, matching what GetCurLocalData
                    // builds.
                    tempItem.RelativePath = curLineSplit[0].Replace(Globals.MyOverallGlobals.WorkSpaceDir, "");
                    tempItem.PrevDate = Convert.ToDateTime(curLineSplit[1]);
                    tempItem.PrevVersion = new Version();
                    try
                    {
                        tempItem.PrevVersion = Globals.MyOverallGlobals.AvailableVersions.Find(z => z.DisplayVersion == curLineSplit[4]);
                    }
                    catch
                    {

                    }
                    if (tempItem.PrevVersion == null)
                    {
                        tempItem.PrevVersion = new Version();
                    }
                    tempItem.RevertIssues = "";
                    Globals.MyOverallGlobals.prevLocalData.Add(tempItem);
                }


            }
            catch (Exception)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Loads SyncLog.txt into logFile, replacing the in-memory list. The run methods call this
        /// first, so their new lines are appended after the saved history and the whole list is
        /// rewritten at the end. On failure the in-memory log is left as it was.
        /// </summary>
        public static bool GetLog()
        {
            try
            {
                string[] entries = File.ReadAllLines(Globals.MyOverallGlobals.defaultSyncDir+ "SyncLog.txt");
                Globals.MyOverallGlobals.logFile = new List<string>(entries);
                return true;
            }
            catch(Exception)
            {
                return false;
            }
        }


        /// <summary>
        /// Compares prevLocalData (last saved snapshot) with curLocalData (fresh scan) and fills
        /// colLocalChanges with Added, Changed and Removed items, matching paths without regard to
        /// case. GetLastLocalData and GetCurLocalData must have run first. Returns false if any
        /// step throws.
        /// </summary>
        public static bool getLocalChanges()
        {
            try
            {
                // colLocalChanges is only modified inside Dispatcher.Invoke, which runs the action
                // on the UI thread and waits for it to finish, so the collection is up to date
                // before the next step runs.
                System.Windows.Application.Current.Dispatcher.Invoke(new Action(() =>
                    {
                        Globals.MyOverallGlobals.colLocalChanges.Clear();
                    }));

                foreach ( StandardsItem curItem in Globals.MyOverallGlobals.curLocalData)
                {
                    if(Globals.MyOverallGlobals.prevLocalData.Any(y=>y.FullPath.ToUpper()==curItem.FullPath.ToUpper()))
                    {
                        StandardsItem prevItem = Globals.MyOverallGlobals.prevLocalData.Find(y => y.FullPath.ToUpper() == curItem.FullPath.ToUpper());
                        // A folder present in both snapshots is not reported, because folder dates
                        // and sizes are not compared.
                        if(curItem.ItemType==ItemTypes.Folder)
                        {
                            continue;
                        }
                        else
                        {
                            // A file counts as unchanged when its size text matches and its date
                            // matches to the second; milliseconds are ignored. Example: a saved
                            // 10:15:30.200 and a current 10:15:30.900 with equal sizes give no
                            // change, while 10:15:31 would be reported as Changed.
                            if(prevItem.PrevSize==curItem.CurSize && prevItem.PrevDate.Date==curItem.CurDate.Date && prevItem.PrevDate.TimeOfDay.Hours == curItem.CurDate.TimeOfDay.Hours && prevItem.PrevDate.TimeOfDay.Minutes == curItem.CurDate.TimeOfDay.Minutes && prevItem.PrevDate.TimeOfDay.Seconds == curItem.CurDate.TimeOfDay.Seconds)
                            {
                                continue;
                            }
                            else
                            {

                                System.Windows.Application.Current.Dispatcher.Invoke(new Action(() =>
                                {
                                    // The prevLocalData object itself goes into the collection and
                                    // its ChangeType and current values are set on it, so both
                                    // lists hold the same instance. It keeps the PrevVersion read
                                    // from metadata, which getRevertWarnings and runSync use for
                                    // their version checks.
                                    Globals.MyOverallGlobals.colLocalChanges.Add(prevItem);
                                    Globals.MyOverallGlobals.colLocalChanges[Globals.MyOverallGlobals.colLocalChanges.Count() - 1].ChangeType = ChangeTypes.Changed;
                                    Globals.MyOverallGlobals.colLocalChanges[Globals.MyOverallGlobals.colLocalChanges.Count() - 1].CurDate = curItem.CurDate;
                                    Globals.MyOverallGlobals.colLocalChanges[Globals.MyOverallGlobals.colLocalChanges.Count() - 1].CurSize = curItem.CurSize;
                                }));
                            }
                        }



                    }
                    else
                    {

                        //this is a file that didnt exist before
                        System.Windows.Application.Current.Dispatcher.Invoke(new Action(() =>
                        {
                            // Added entries are the curLocalData objects; they carry no saved
                            // version of their own.
                            Globals.MyOverallGlobals.colLocalChanges.Add(curItem);
                            Globals.MyOverallGlobals.colLocalChanges[Globals.MyOverallGlobals.colLocalChanges.Count() - 1].ChangeType = ChangeTypes.Added;
                        }));
                        
                    }
                }


                // The second pass looks from the old snapshot to the new one to find paths that no
                // longer exist locally.
                foreach (StandardsItem prevItem in Globals.MyOverallGlobals.prevLocalData)
                {
                    if (Globals.MyOverallGlobals.curLocalData.Any(y => y.FullPath.ToUpper() == prevItem.FullPath.ToUpper()))
                    {
                        continue;
                    }
                    else
                    {

                        //this is a file that doesnt exist anymore
                        System.Windows.Application.Current.Dispatcher.Invoke(new Action(() =>
                        {
                            // Removed entries are prevLocalData objects, so runSync can later find
                            // and update them in prevLocalData by path.
                            Globals.MyOverallGlobals.colLocalChanges.Add(prevItem);
                            Globals.MyOverallGlobals.colLocalChanges[Globals.MyOverallGlobals.colLocalChanges.Count() - 1].ChangeType = ChangeTypes.Removed;
                        }));
                        
                    }
                }
                return true;
            }
            catch(Exception)
            {
                return false;
            }
        }


        /// <summary>
        /// Compares prevFTPData (server state at the last sync) with curFTPData (fresh listing) and
        /// fills colFTPChanges with Added, Changed and Removed items, using the same
        /// case-insensitive path matching as getLocalChanges. GetLastFTPData and GetCurFTPData must
        /// have run first.
        /// </summary>
        public static bool getFTPChanges()
        {
            try
            {
                System.Windows.Application.Current.Dispatcher.Invoke(new Action(() =>
                {
                    Globals.MyOverallGlobals.colFTPChanges.Clear();
                }));

                foreach (StandardsItem curItem in Globals.MyOverallGlobals.curFTPData)
                {
                    if (Globals.MyOverallGlobals.prevFTPData.Any(y => y.FullPath.ToUpper() == curItem.FullPath.ToUpper()))
                    {
                        StandardsItem prevItem = Globals.MyOverallGlobals.prevFTPData.Find(y => y.FullPath.ToUpper() == curItem.FullPath.ToUpper());
                        if (curItem.ItemType == ItemTypes.Folder)
                        {
                            continue;
                        }
                        else
                        {
                            // Besides size and date to the second, the version name must match
                            // too, so an item retagged to another version in the server metadata
                            // is reported as Changed even if its content is the same.
                            if (prevItem.PrevSize == curItem.CurSize && prevItem.PrevDate.Date == curItem.CurDate.Date && prevItem.PrevDate.TimeOfDay.Hours == curItem.CurDate.TimeOfDay.Hours && prevItem.PrevDate.TimeOfDay.Minutes == curItem.CurDate.TimeOfDay.Minutes && prevItem.PrevDate.TimeOfDay.Seconds == curItem.CurDate.TimeOfDay.Seconds && prevItem.PrevVersion.DisplayVersion == curItem.CurVersion.DisplayVersion)
                            {
                                continue;
                            }
                            else
                            {

                                System.Windows.Application.Current.Dispatcher.Invoke(new Action(() =>
                                {
                                    // The prevFTPData instance is the one added and updated, so
                                    // when runSync later finds this path in prevFTPData and writes
                                    // the new date, size and version, it is updating this same
                                    // object.
                                    Globals.MyOverallGlobals.colFTPChanges.Add(prevItem);
                                    Globals.MyOverallGlobals.colFTPChanges[Globals.MyOverallGlobals.colFTPChanges.Count() - 1].ChangeType = ChangeTypes.Changed;
                                    Globals.MyOverallGlobals.colFTPChanges[Globals.MyOverallGlobals.colFTPChanges.Count() - 1].CurDate = curItem.CurDate;
                                    Globals.MyOverallGlobals.colFTPChanges[Globals.MyOverallGlobals.colFTPChanges.Count() - 1].CurSize = curItem.CurSize;
                                    Globals.MyOverallGlobals.colFTPChanges[Globals.MyOverallGlobals.colFTPChanges.Count() - 1].CurVersion = curItem.CurVersion;
                                }));
                            }
                        }
                    }
                    else
                    {

                        //this is a file that didnt exist before
                        System.Windows.Application.Current.Dispatcher.Invoke(new Action(() =>
                        {
                            // Added entries are curFTPData objects whose saved fields are still
                            // unset; runSync fills those fields before adding them to prevFTPData.
                            Globals.MyOverallGlobals.colFTPChanges.Add(curItem);
                            Globals.MyOverallGlobals.colFTPChanges[Globals.MyOverallGlobals.colFTPChanges.Count() - 1].ChangeType = ChangeTypes.Added;
                        }));

                    }
                }


                foreach (StandardsItem prevItem in Globals.MyOverallGlobals.prevFTPData)
                {
                    if (Globals.MyOverallGlobals.curFTPData.Any(y => y.FullPath.ToUpper() == prevItem.FullPath.ToUpper()))
                    {
                        continue;
                    }
                    else
                    {

                        //this is a file that doesnt exist anymore
                        System.Windows.Application.Current.Dispatcher.Invoke(new Action(() =>
                        {
                            // Removed entries are prevFTPData objects, which runSync deletes from
                            // prevFTPData once the local copy is gone.
                            Globals.MyOverallGlobals.colFTPChanges.Add(prevItem);
                            Globals.MyOverallGlobals.colFTPChanges[Globals.MyOverallGlobals.colFTPChanges.Count() - 1].ChangeType = ChangeTypes.Removed;
                        }));
                    }
                }
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Marks local file changes that cannot simply be undone from the server by setting
        /// RevertIssues on items in colLocalChanges. Only Removed and Changed files are checked;
        /// Added items and folders keep an empty RevertIssues. It needs colLocalChanges and
        /// curFTPData filled, and its only return statement yields true.
        /// </summary>
        public static bool getRevertWarnings()
        {
            foreach(StandardsItem curItem in Globals.MyOverallGlobals.colLocalChanges)
            {
                // Cleared first so that a warning from an earlier preview does not stay on an item
                // that no longer needs it.
                curItem.RevertIssues = "";
                if (curItem.ItemType == ItemTypes.File)
                {
                    if (curItem.ChangeType == ChangeTypes.Removed || curItem.ChangeType == ChangeTypes.Changed)
                    {
                        // Turns a local path into the server path. With WorkSpaceDir "C:\WS\" and
                        // FTPWorkSpaceLoc "/ws/", "C:\WS\Standards\a\b.cel" becomes
                        // "/ws/Standards/a\b.cel" and then "/ws/Standards/a/b.cel", the form
                        // GetCurFTPData stores.
                        string FTPPath = curItem.FullPath.Replace(Globals.MyOverallGlobals.WorkSpaceDir + "Standards\\", Globals.MyOverallGlobals.FTPWorkSpaceLoc + "Standards/");
                        FTPPath = FTPPath.Replace("\\", "/");

                        if(Globals.MyOverallGlobals.curFTPData.Exists(z=>z.FullPath==FTPPath))
                        {
                            StandardsItem ftpItem = Globals.MyOverallGlobals.curFTPData.Find(z => z.FullPath == FTPPath);
                            // Any difference in version number is flagged, whether the server
                            // version is higher or lower than the one saved with the local file.
                            if(ftpItem.CurVersion.VersionNum != curItem.PrevVersion.VersionNum)
                            {
                                curItem.RevertIssues = "FTP item has different Version";
                            }
                            else
                            {
                                continue;
                            }
                        }
                        else
                        {
                            // A local file with no server counterpart cannot be restored from the
                            // server.
                            curItem.RevertIssues = "File Removed from FTP";
                        }
                    }
                }

            }

            return true;
        }
        

        /// <summary>
        /// Runs the first download in three steps: zip, FTP metadata, local metadata. Each step
        /// must succeed before the next starts. On success it saves the log, refreshes the
        /// selectable versions when run from a worker, writes SetUpInfo.txt and returns true. Any
        /// failure sets workerResult, saves the log and returns false.
        /// </summary>
        public static bool runintialDownload(BackgroundWorker worker = null)
        {
            GetLog();
            // The backslashes in the format string make the slash and colon literal, so the
            // timestamp uses them regardless of the culture's date and time separators.
            Globals.MyOverallGlobals.logFile.Add("***Initial Download started -- " + DateTime.Now.ToString("MM\\/dd\\/yyyy h\\:mm tt"));
            //reporting process
            if (worker != null)
            {
                // Every step reports the same progress value and only the text changes.
                worker.ReportProgress(2, string.Format("Initial Download: Step 1 of 3, Downloading Standards...")); //report togles status row on and off and sets text
            }
            // Uses whatever ORDVersion is set at the time; verifySyncFiles or the caller must have
            // set it.
            bool returnVar = downloadZIP(Globals.MyOverallGlobals.ORDVersion);
            if (!returnVar)
            {
                Globals.MyOverallGlobals.logFile.Add("***Failed initial download, Process aborted -- " + DateTime.Now.ToString("MM\\/dd\\/yyyy h\\:mm tt"));
                Globals.MyOverallGlobals.workerResult = "Failed to download Standards, Process aborted";
            }
            else
            {
                Globals.MyOverallGlobals.logFile.Add("Gathering initial FTP Metadata");
                if (worker != null)
                {
                    worker.ReportProgress(2, string.Format("Initial Download: Step 2 of 3, Setting up FTP Metadata...")); //report togles status row on and off and sets text
                }
                returnVar = setupInitialFTPMetadata();
                if (!returnVar)
                {
                    Globals.MyOverallGlobals.logFile.Add("***Failed to save Initial FTP MetaData file, Process aborted -- " + DateTime.Now.ToString("MM\\/dd\\/yyyy h\\:mm tt"));
                    Globals.MyOverallGlobals.workerResult = "Failed to save Initial FTP MetaData, Process aborted";
                }
                else
                {
                    Globals.MyOverallGlobals.logFile.Add("Saved initial FTP Metadata file");

                    Globals.MyOverallGlobals.logFile.Add("Gathering initial Local Metadata");
                    if (worker != null)
                    {
                        worker.ReportProgress(2, string.Format("Initial Download: Step 3 of 3, Setting up File Metadata...")); //report togles status row on and off and sets text
                    }
                    // Runs after setupInitialFTPMetadata because it reads the FTP metadata from
                    // defaultSyncDir and needs that file already moved out of the Standards tree
                    // it scans.
                    returnVar = setupInitialLocalMetadata();
                    if (!returnVar)
                    {
                        Globals.MyOverallGlobals.logFile.Add("***Failed to save initial local Metadata file, Process aborted -- " + DateTime.Now.ToString("MM\\/dd\\/yyyy h\\:mm tt"));
                        Globals.MyOverallGlobals.workerResult = "Failed to save Initial Local MetaData, Process aborted";
                    }
                    else
                    {
                        Globals.MyOverallGlobals.logFile.Add("Saved initial local Metadata file");
                        Globals.MyOverallGlobals.logFile.Add("***Succussfully finished Initial Download -- " + DateTime.Now.ToString("MM\\/dd\\/yyyy h\\:mm tt"));

                        try
                        {
                            // On success the log is written here before returning; the failure
                            // paths fall through to the write after these blocks.
                            using (TextWriter writer = new StreamWriter(Globals.MyOverallGlobals.defaultSyncDir + "SyncLog.txt"))
                            {
                                foreach (var line in Globals.MyOverallGlobals.logFile)
                                    writer.WriteLine(line);
                            }
                        }
                        catch
                        {

                        }
                        if (worker != null)
                        {
                            Application.Current.Dispatcher.Invoke((Action)delegate
                            {
                                // A new collection is built on the UI thread from the full version
                                // list, sentinel included, and the entries below are removed
                                // through the dispatcher as well.
                                Globals.MyOverallGlobals.SelectableVersions = new ObservableCollection<Version>(Globals.MyOverallGlobals.AvailableVersions);
                            });
                            
                            // Entries with VersionNum 0 (the Most_Current sentinel) stay. If the
                            // chosen version is Most_Current, every other entry is removed;
                            // otherwise entries numbered below the chosen one are removed.
                            // Example: 1.0, 2.0, 3.0 and Most_Current with 2.0 chosen leaves 2.0,
                            // 3.0 and Most_Current.
                            for(int i=0;i < Globals.MyOverallGlobals.SelectableVersions.Count;i++)
                            {
                                if(Globals.MyOverallGlobals.SelectableVersions[i].VersionNum==0)
                                {

                                }
                                else
                                {
                                    Version temp = Globals.MyOverallGlobals.AvailableVersions.Find(z => z.DisplayVersion.ToUpper() == Globals.MyOverallGlobals.ORDVersion.ToUpper());
                                    if(temp.VersionNum==0)
                                    {
                                        Application.Current.Dispatcher.Invoke((Action)delegate
                                        {
                                            Globals.MyOverallGlobals.SelectableVersions.RemoveAt(i);
                                        });
                                        // Stepping i back makes the loop check the entry that
                                        // moved into the removed slot. Dispatcher.Invoke waits for
                                        // the removal to finish, so the lambda sees i before it is
                                        // decremented.
                                        i = i - 1;

                                    }
                                    else if(Globals.MyOverallGlobals.SelectableVersions[i].VersionNum < temp.VersionNum)
                                    {
                                        Application.Current.Dispatcher.Invoke((Action)delegate
                                        {
                                            Globals.MyOverallGlobals.SelectableVersions.RemoveAt(i);
                                        });
                                        i = i - 1;
                                    }
                                }
                            }
                            Application.Current.Dispatcher.Invoke((Action)delegate
                            {
                                MainWindow.mw.cboxVersions.ItemsSource = Globals.MyOverallGlobals.SelectableVersions;
                            });
                        }

                        // These three lines use the keys that verifySyncFiles reads back, and the
                        // directories already end in a backslash, which is the form
                        // verifySyncFiles produces.
                        string[] setupFile = new string[3];
                        setupFile[0] = "WorkSpaceDir=" + Globals.MyOverallGlobals.WorkSpaceDir;
                        setupFile[1] = "WorkSetDir=" + Globals.MyOverallGlobals.WorkSetDir;
                        setupFile[2] = "ORDVersion=" + Globals.MyOverallGlobals.ORDVersion;

                        try
                        {
                            File.Delete(Globals.MyOverallGlobals.defaultSyncDir + @"SetUpInfo.txt");
                        }
                        catch (Exception)
                        {

                        }
                        try
                        {
                            // WriteAllLines creates or overwrites the file; errors from the delete
                            // before it are ignored.
                            File.WriteAllLines(Globals.MyOverallGlobals.defaultSyncDir + @"SetUpInfo.txt", setupFile, UTF8Encoding.UTF8);
                            // savedORDVersion is updated only when the file was written.
                            Globals.MyOverallGlobals.savedORDVersion = Globals.MyOverallGlobals.ORDVersion;
                        }
                        catch (Exception)
                        {

                        }
                        Globals.MyOverallGlobals.workerResult = "Finished Initial Download";
                        return true;
                    }
                    
                }
                
            }
            // Failure paths reach here, so the log lines added for the aborted step are saved
            // before returning false.
            try
            {
                using (TextWriter writer = new StreamWriter(Globals.MyOverallGlobals.defaultSyncDir + "SyncLog.txt"))
                {
                    foreach (var line in Globals.MyOverallGlobals.logFile)
                        writer.WriteLine(line);
                }
            }
            catch
            {

            }
            return false;
        }

        /// <summary>
        /// Rebuilds the whole sync preview in seven steps: load both saved snapshots, scan local
        /// and server, find the local and server changes, then mark revert warnings. A failed step
        /// sets workerResult and returns false at once, leaving later steps undone and their lists
        /// as they were. reportPrefix is put in front of every progress message so runSync can show
        /// its own stage name.
        /// </summary>
        public static bool refreshPreview(string reportPrefix, BackgroundWorker worker=null)
        {
            if (worker != null)
            {
                worker.ReportProgress(2, string.Format(reportPrefix + "Step 1 of 7, Retrieving previous FTP Metadata...")); //report togles status row on and off and sets text
            }
            bool returnVar = GetLastFTPData();
            if (!returnVar)
            {
                Globals.MyOverallGlobals.workerResult = "Failed to retrieve Last FTPMetadata file, preview aborted";
                return false;
            }
            else
            {
                if (worker != null)
                {
                    worker.ReportProgress(2, string.Format(reportPrefix + "Step 2 of 7, Retrieving previous Local Metadata...")); //report togles status row on and off and sets text
                }
                // The previous snapshots are loaded before the current scans, and all four lists
                // are filled before the change finders run, because getLocalChanges and
                // getFTPChanges read all of them.
                returnVar = GetLastLocalData();
                if (!returnVar)
                {
                    Globals.MyOverallGlobals.workerResult = "Failed to retrieve Last Local Metadata file, preview aborted";
                    return false;
                }
                else
                {
                    if (worker != null)
                    {
                        worker.ReportProgress(2, string.Format(reportPrefix + "Step 3 of 7, Retrieving current Local Metadata...")); //report togles status row on and off and sets text
                    }
                    returnVar = GetCurLocalData();
                    if (!returnVar)
                    {
                        Globals.MyOverallGlobals.workerResult = "Failed to retrieve current Local files, preview aborted";
                        return false;
                    }
                    else
                    {
                        if (worker != null)
                        {
                            worker.ReportProgress(2, string.Format(reportPrefix + "Step 4 of 7, Retrieving current FTP Metadata...")); //report togles status row on and off and sets text
                        }
                        returnVar = GetCurFTPData();
                        if (!returnVar)
                        {
                            Globals.MyOverallGlobals.workerResult = "Failed to retrieve current data from NorleLor CADD, preview aborted";
                            return false;
                        }
                        else
                        {
                            if (worker != null)
                            {
                                worker.ReportProgress(2, string.Format(reportPrefix + "Step 5 of 7, Finding local changes since last sync...")); //report togles status row on and off and sets text
                            }
                            // Local changes are found before server changes, and revert warnings
                            // come last because they need both colLocalChanges and curFTPData.
                            returnVar = getLocalChanges();
                            if (!returnVar)
                            {
                                Globals.MyOverallGlobals.workerResult = "Failed to retrieve changes to local standards, preview aborted";
                                return false;
                            }
                            else
                            {
                                if (worker != null)
                                {
                                    worker.ReportProgress(2, string.Format(reportPrefix + "Step 6 of 7, Finding FTP changes since lsat sync...")); //report togles status row on and off and sets text
                                }
                                returnVar = getFTPChanges();
                                if (!returnVar)
                                {
                                    Globals.MyOverallGlobals.workerResult = "Failed to retrieve changes to FTP standards, preview aborted";
                                    return false;
                                }
                                else
                                {
                                    if (worker != null)
                                    {
                                        worker.ReportProgress(2, string.Format(reportPrefix + "Step 7 of 7, Getting Revert Issues...")); //report togles status row on and off and sets text
                                    }
                                    returnVar = getRevertWarnings();
                                    if (!returnVar)
                                    {
                                        Globals.MyOverallGlobals.workerResult = "Failed to get Revert Issues";
                                        return false;
                                    }
                                    else
                                    {
                                        Globals.MyOverallGlobals.workerResult = "Successfully generated Sync Preview";
                                        return true;
                                    }

                                    
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Synchronises the local standards tree with the server in three stages: refresh the
        /// preview, undo local changes with server copies, then apply server changes. It rewrites
        /// both snapshot files, SetUpInfo.txt and lastUpdate.txt. A failed individual item is
        /// logged and makes the result false without stopping the other items; only a failed
        /// preview stops the run.
        /// </summary>
        public static bool runSync(BackgroundWorker worker = null)
        {
            // The preview fills every list this method uses: the two change collections, the four
            // snapshot lists and the revert warnings.
            bool returnVar = refreshPreview("Synchronizing Standards: Process 1 of 3, ",worker);
            if(!returnVar)
            {
                return false;
            }
            else
            {
                //OK we got the latest difference now lets run the sync...
                GetLog();
                //reporting process
                if (worker != null)
                {
                    Application.Current.Dispatcher.Invoke((Action)delegate
                    {
                        MainWindow.mw.progressBar1.IsIndeterminate = false;
                        MainWindow.mw.progressBar1.Minimum = 0;
                        // The bar's maximum is the number of local changes plus one, matching the
                        // step count passed to ReportProgress below.
                        int nummax = Globals.MyOverallGlobals.colLocalChanges.Count()+1;
                        MainWindow.mw.progressBar1.Maximum = nummax;
                        MainWindow.mw.progressBar1.Value = 0;
                    });
                }


                int curCount = 0;
                if (worker != null)
                {
                    worker.ReportProgress(0, string.Format("Synchronizing Standards: Process 2 of 3, Reverting " + Globals.MyOverallGlobals.colLocalChanges.Count() + " locally changed items "));
                }
                Globals.MyOverallGlobals.logFile.Add("***Synchronizing Standards -- " + DateTime.Now.ToString("MM\\/dd\\/yyyy h\\:mm tt"));
                bool finalreturn = true;
                try
                {
                    Globals.MyOverallGlobals.logFile.Add("*Reverting Local Files (replace with FTP Files) -- " + DateTime.Now.ToString("MM\\/dd\\/yyyy h\\:mm tt"));
                    // Local revert, step one: delete files that exist only locally. Only Added
                    // files are handled in this pass; folders are handled in the next.
                    for (int i=0;i<Globals.MyOverallGlobals.colLocalChanges.Count;i++)
                    {
                        var curItem = Globals.MyOverallGlobals.colLocalChanges[i];
                        if (curItem.ChangeType == ChangeTypes.Added)
                        {
                            if (curItem.ItemType == ItemTypes.File)
                            {
                                curCount++;
                                if (worker != null)
                                {
                                    worker.ReportProgress(curCount, string.Format("Synchronizing Standards: Process 2 of 3, Reverting local changes " + curCount + " of " + Globals.MyOverallGlobals.colLocalChanges.Count() + ", Deleting Local Item(file): " + curItem.FullPath)); //report togles status row on and off and sets text
                                }

                                // Added items are curLocalData entries with no saved record, so
                                // nothing in prevLocalData needs updating after the delete.
                                returnVar = deleteLocalItem(curItem.FullPath, curItem.ItemType);
                                if(returnVar)
                                {
                                    Globals.MyOverallGlobals.logFile.Add("Local Item(file) Reverted-deleted: " + curItem.FullPath);
                                }
                                else
                                {
                                    finalreturn = false;
                                    Globals.MyOverallGlobals.logFile.Add("Failed to Revert Local Item(file), Item(file) not deleted: " + curItem.FullPath);
                                }
                            }
                        }
                    }
                    // Added folders are deleted deepest first by sorting on descending path
                    // length, since a child path is always longer than its parent. Deleting a
                    // parent first would already remove the child recursively, and the later
                    // delete of the child would then fail and turn the result false.
                    List<StandardsItem> tempList = new List<StandardsItem>(Globals.MyOverallGlobals.colLocalChanges);
                    tempList.Sort((a, b) => b.FullPath.Length.CompareTo(a.FullPath.Length));
                    for (int i = 0; i < tempList.Count; i++)
                    {

                        var curItem = tempList[i];
                        if (curItem.ChangeType == ChangeTypes.Added)
                        {
                            if (curItem.ItemType == ItemTypes.Folder)
                            {
                                curCount++;
                                if (worker != null)
                                {
                                    worker.ReportProgress(curCount, string.Format("Synchronizing Standards: Process 2 of 3, Reverting local changes " + curCount + " of " + Globals.MyOverallGlobals.colLocalChanges.Count() + ", Deleting Local Item(folder): " + curItem.FullPath)); //report togles status row on and off and sets text
                                }
                                returnVar = deleteLocalItem(curItem.FullPath, curItem.ItemType);
                                if (returnVar)
                                {
                                    Globals.MyOverallGlobals.logFile.Add("Local Item(folder) Reverted-deleted: " + curItem.FullPath);
                                }
                                else
                                {
                                    finalreturn = false;
                                    Globals.MyOverallGlobals.logFile.Add("Failed to Revert Local Item(folder), Item(folder) not deleted: " + curItem.FullPath);
                                }
                            }
                        }

                    }
                    // Removed folders are recreated shallowest first by sorting on ascending path
                    // length, so parents are back in place before their children and before any
                    // files are downloaded into them.
                    List<StandardsItem> tempList2 = new List<StandardsItem>(Globals.MyOverallGlobals.colLocalChanges);
                    tempList2.Sort((a, b) => a.FullPath.Length.CompareTo(b.FullPath.Length));
                    for (int i = 0; i < tempList2.Count; i++)
                    {
                        var curItem = tempList2[i];
                        if (curItem.ChangeType == ChangeTypes.Removed)
                        {
                            if (curItem.ItemType == ItemTypes.Folder)
                            {
                                curCount++;
                                if (worker != null)
                                {
                                    worker.ReportProgress(curCount, string.Format("Synchronizing Standards: Process 2 of 3, Reverting local changes " + curCount + " of " + Globals.MyOverallGlobals.colLocalChanges.Count() + ", Adding Local Item(folder): " + curItem.FullPath)); //report togles status row on and off and sets text
                                    
                                }
                                returnVar = false;
                                try
                                {
                                    System.IO.Directory.CreateDirectory(curItem.FullPath);
                                    returnVar = true;
                                }
                                catch
                                {
                                    returnVar = false;
                                }
                                
                                if (returnVar)
                                {
                                    Globals.MyOverallGlobals.logFile.Add("Local Item(folder) Reverted-Added: " + curItem.FullPath);

                                    // The restored folder's saved date is set to its new write
                                    // time, so the snapshot written at the end matches what is on
                                    // disk.
                                    int indexFile = Globals.MyOverallGlobals.prevLocalData.FindIndex(z => z.FullPath == curItem.FullPath);
                                    if(indexFile>-1)
                                    {
                                        Globals.MyOverallGlobals.prevLocalData[indexFile].PrevDate = System.IO.File.GetLastWriteTimeUtc(curItem.FullPath);
                                        
                                    }
                                }
                                else
                                {
                                    finalreturn = false;
                                    Globals.MyOverallGlobals.logFile.Add("Failed to Revert Local Item(folder), Item(folder) not Added: " + curItem.FullPath);
                                }
                            }
                        }
                    }
                    // Local revert, step four: download files that were deleted locally but are
                    // still in the snapshot.
                    for (int i = 0; i < Globals.MyOverallGlobals.colLocalChanges.Count; i++)
                    {
                        var curItem = Globals.MyOverallGlobals.colLocalChanges[i];
                        if (curItem.ChangeType == ChangeTypes.Removed)
                        {
                            if (curItem.ItemType == ItemTypes.File)
                            {
                                curCount++;
                                if (worker != null)
                                {
                                    worker.ReportProgress(curCount, string.Format("Synchronizing Standards: Process 2 of 3, Reverting local changes " + curCount + " of " + Globals.MyOverallGlobals.colLocalChanges.Count() + ", Adding Local Item(file): " + curItem.FullPath)); //report togles status row on and off and sets text
                                }

                                // Same local-to-server path mapping as getRevertWarnings.
                                string FTPPath = curItem.FullPath.Replace(Globals.MyOverallGlobals.WorkSpaceDir + "Standards\\", Globals.MyOverallGlobals.FTPWorkSpaceLoc + "Standards/");
                                FTPPath = FTPPath.Replace("\\", "/");

                                if (Globals.MyOverallGlobals.curFTPData.Exists(z => z.FullPath == FTPPath))
                                {
                                    Version ftpVersion = Globals.MyOverallGlobals.curFTPData.Find(z => z.FullPath == FTPPath).CurVersion;
                                    bool cantRevert = false;
                                    // A file is restored only if the server's version number is at
                                    // or below the one saved with the local file. Example: saved
                                    // 2.0 and server 2.0 restores it; server 3.0 skips it and
                                    // leaves the newer file to the server stage. A null server
                                    // version also allows the restore.
                                    if (ftpVersion == null)
                                    {
                                        cantRevert = false;
                                    }
                                    else
                                    {
                                        if (ftpVersion.VersionNum <= curItem.PrevVersion.VersionNum)
                                        {
                                            cantRevert = false;
                                        }
                                        else
                                        {
                                            cantRevert = true;
                                        }
                                    }

                                    if (!cantRevert)
                                    {
                                        // Downloads into the local path directly; downloadFTPFile
                                        // opens its own connection for each file.
                                        returnVar = downloadFTPFile(FTPPath, curItem.FullPath);
                                        if (returnVar)
                                        {
                                            Globals.MyOverallGlobals.logFile.Add("Local Item(file) Reverted-Added: " + curItem.FullPath);
                                            FileInfo myFileInfo = new FileInfo(curItem.FullPath);
                                            int indexFile = Globals.MyOverallGlobals.prevLocalData.FindIndex(z => z.FullPath == curItem.FullPath);
                                            if (indexFile > -1)
                                            {
                                                // Updating the saved date and size to the downloaded
                                                // file means the next getLocalChanges sees this file
                                                // as unchanged.
                                                Globals.MyOverallGlobals.prevLocalData[indexFile].PrevDate = System.IO.File.GetLastWriteTimeUtc(curItem.FullPath);
                                                Globals.MyOverallGlobals.prevLocalData[indexFile].PrevSize = myFileInfo.Length.ToString();
                                            }
                                        }
                                        else
                                        {
                                            finalreturn = false;
                                            Globals.MyOverallGlobals.logFile.Add("Failed to Revert Local Item(file), Item(file) not Added: " + curItem.FullPath);
                                        }
                                    }
                                    else
                                    {
                                        // A skipped file is logged but not counted as a failure,
                                        // since the server stage is expected to bring in the newer
                                        // copy.
                                        Globals.MyOverallGlobals.logFile.Add("Failed to Revert Local Item(file), Item(file) in FTP was changed..File should be added when applying FTP Changes: " + curItem.FullPath);
                                    }
                                }
                                else
                                {
                                    Globals.MyOverallGlobals.logFile.Add("Failed to Revert Local Item(file), Item(file) in FTP was removed..File should be removed when applying FTP Changes: " + curItem.FullPath);
                                }

                            }
                        }
                    }
                    // Local revert, step five: overwrite locally edited files with the server
                    // copy, under the same version rule and snapshot update as restored deleted
                    // files.
                    for (int i = 0; i < Globals.MyOverallGlobals.colLocalChanges.Count; i++)
                    {
                        var curItem = Globals.MyOverallGlobals.colLocalChanges[i];
                        if (curItem.ChangeType == ChangeTypes.Changed)
                        {
                            if (curItem.ItemType == ItemTypes.File)
                            {
                                curCount++;
                                if (worker != null)
                                {
                                    worker.ReportProgress(curCount, string.Format("Synchronizing Standards: Process 2 of 3, Reverting local changes " + curCount + " of " + Globals.MyOverallGlobals.colLocalChanges.Count() + ", Changing back Local Item(file): " + curItem.FullPath)); //report togles status row on and off and sets text
                                }

                                string FTPPath = curItem.FullPath.Replace(Globals.MyOverallGlobals.WorkSpaceDir + "Standards\\", Globals.MyOverallGlobals.FTPWorkSpaceLoc + "Standards/");
                                FTPPath = FTPPath.Replace("\\", "/");

                                if (Globals.MyOverallGlobals.curFTPData.Exists(z => z.FullPath == FTPPath))
                                {
                                    Version ftpVersion = Globals.MyOverallGlobals.curFTPData.Find(z => z.FullPath == FTPPath).CurVersion;
                                    bool cantRevert = false;
                                    if (ftpVersion == null)
                                    {
                                        cantRevert = false;
                                    }
                                    else
                                    {
                                        if (ftpVersion.VersionNum <= curItem.PrevVersion.VersionNum)
                                        {
                                            cantRevert = false;
                                        }
                                        else
                                        {
                                            cantRevert = true;
                                        }
                                    }

                                    if (!cantRevert)
                                    {
                                        returnVar = downloadFTPFile(FTPPath, curItem.FullPath);
                                        if (returnVar)
                                        {
                                            Globals.MyOverallGlobals.logFile.Add("Local Item(file) Reverted-changed: " + curItem.FullPath);
                                            FileInfo myFileInfo = new FileInfo(curItem.FullPath);
                                            int indexFile = Globals.MyOverallGlobals.prevLocalData.FindIndex(z => z.FullPath == curItem.FullPath);
                                            if (indexFile > -1)
                                            {
                                                Globals.MyOverallGlobals.prevLocalData[indexFile].PrevDate = System.IO.File.GetLastWriteTimeUtc(curItem.FullPath);
                                                Globals.MyOverallGlobals.prevLocalData[indexFile].PrevSize = myFileInfo.Length.ToString();
                                            }
                                        }
                                        else
                                        {
                                            finalreturn = false;
                                            Globals.MyOverallGlobals.logFile.Add("Failed to Revert Local Item(file), Item(file) not changed: " + curItem.FullPath);
                                        }
                                    }
                                    else
                                    {
                                        Globals.MyOverallGlobals.logFile.Add("Failed to Revert Local Item(file), Item(file) in FTP was changed..File should be changed when applying FTP Changes: " + curItem.FullPath);
                                    }
                                }
                                else
                                {
                                    Globals.MyOverallGlobals.logFile.Add("Failed to Revert Local Item(file), Item(file) in FTP was removed..File should be removed when applying FTP Changes: " + curItem.FullPath);
                                }

                            }
                            else if(curItem.ItemType == ItemTypes.Folder)
                            {

                                //this would never happen
                            }
                        }
                    }
                    Globals.MyOverallGlobals.logFile.Add("*Finsihed Reverting Local Files (replace with FTP Files) -- " + DateTime.Now.ToString("MM\\/dd\\/yyyy h\\:mm tt"));
                }
                catch
                {
                    // An exception here skips the rest of the local revert, but the server stage
                    // below still runs.
                    finalreturn = false;
                    Globals.MyOverallGlobals.logFile.Add("*Failed to Revert some or all Local Files check log file-- " + DateTime.Now.ToString("MM\\/dd\\/yyyy h\\:mm tt"));
                }


                //apply FTP changes to local

                
                if (worker != null)
                {
                    Application.Current.Dispatcher.Invoke((Action)delegate
                    {
                        MainWindow.mw.progressBar1.IsIndeterminate = false;
                        MainWindow.mw.progressBar1.Minimum = 0;
                        // The maximum is the number of server changes plus three, leaving room for
                        // the extra steps counted after the loops.
                        int nummax = Globals.MyOverallGlobals.colFTPChanges.Count()+3;
                        MainWindow.mw.progressBar1.Maximum = nummax;
                        MainWindow.mw.progressBar1.Value = 0;
                    });
                }
                curCount = 0;
                if (worker != null)
                {
                    worker.ReportProgress(0, string.Format("Synchronizing Standards: Process 3 of 3, Applying " + Globals.MyOverallGlobals.colFTPChanges.Count() + " changed FTP items"));
                }
                try
                {
                    Globals.MyOverallGlobals.logFile.Add("*Applying FTP Changes -- " + DateTime.Now.ToString("MM\\/dd\\/yyyy h\\:mm tt"));

                    //this only removes files
                    for (int i=0;i<Globals.MyOverallGlobals.colFTPChanges.Count;i++)
                    {
                        var curItem = Globals.MyOverallGlobals.colFTPChanges[i];

                        if (curItem.ChangeType == ChangeTypes.Removed)
                        {
                            //remove the file
                            if (curItem.ItemType == ItemTypes.File)
                            {
                                // Turns the server path back into a local path; the reverse of the
                                // mapping in getRevertWarnings.
                                string LocalPath = curItem.FullPath.Replace(Globals.MyOverallGlobals.FTPWorkSpaceLoc + "Standards/", Globals.MyOverallGlobals.WorkSpaceDir + "Standards\\");

                                LocalPath = LocalPath.Replace("/", "\\");
                                curCount++;
                                if (worker != null)
                                {
                                    worker.ReportProgress(curCount, string.Format("Synchronizing Standards: Process 3 of 3, Applying FTP changes " + curCount + " of " + Globals.MyOverallGlobals.colFTPChanges.Count() + " Removing Item(file): " + LocalPath)); //report togles status row on and off and sets text
                                }

                                // Presence is checked against the scan taken during the preview,
                                // not the disk, so a file that disappeared since then fails to
                                // delete and is logged as a failure.
                                if (Globals.MyOverallGlobals.curLocalData.Exists(z => z.FullPath == LocalPath))
                                {

                                    returnVar = deleteLocalItem(LocalPath,curItem.ItemType);
                                    if(returnVar)
                                    {
                                        Globals.MyOverallGlobals.logFile.Add("Item(file) Removed from Local: " + LocalPath);

                                        // Dropping the entry from both saved snapshots keeps the
                                        // removed item out of the metadata written at the end, so
                                        // it is not reported again next time.
                                        int index1 = Globals.MyOverallGlobals.prevFTPData.FindIndex(z => z.FullPath == curItem.FullPath);
                                        if (index1 > -1)
                                        {
                                            Globals.MyOverallGlobals.prevFTPData.RemoveAt(index1);
                                        }

                                        int index2 = Globals.MyOverallGlobals.prevLocalData.FindIndex(z => z.FullPath == LocalPath);
                                        if (index2 > -1)
                                        {
                                            Globals.MyOverallGlobals.prevLocalData.RemoveAt(index2);
                                        }
                                    }
                                    else
                                    {
                                        finalreturn = false;
                                        Globals.MyOverallGlobals.logFile.Add("Failed to delete Item(file) from Local: " + curItem.FullPath);
                                    }
                                   
                                }
                                else
                                {
                                    //already removed
                                    int index1 = Globals.MyOverallGlobals.prevFTPData.FindIndex(z => z.FullPath == curItem.FullPath);
                                    if(index1>-1)
                                    {
                                        Globals.MyOverallGlobals.prevFTPData.RemoveAt(index1);
                                    }

                                    int index2 = Globals.MyOverallGlobals.prevLocalData.FindIndex(z => z.FullPath == LocalPath);
                                    if (index2 > -1)
                                    {
                                        Globals.MyOverallGlobals.prevLocalData.RemoveAt(index2);
                                    }
                                    // A file already gone locally still has its saved entries
                                    // dropped, so the snapshots match the server.
                                    Globals.MyOverallGlobals.logFile.Add("Item(file) already removed from Local: " + curItem.FullPath);
                                }
                            }
                        }
                        
                    }
                    //remove the folders that were deleted...whichever element of colFTPchanges is deepest first
                    List<StandardsItem> tempList = new List<StandardsItem>(Globals.MyOverallGlobals.colFTPChanges);
                    // Removed folders are deleted deepest first for the same reason as the local
                    // revert: a parent deleted first would take its children with it and make
                    // their deletes fail.
                    tempList.Sort((a,b)=>b.FullPath.Length.CompareTo(a.FullPath.Length));
                    for (int i = 0; i < tempList.Count; i++)
                    {

                        var curItem = tempList[i];
                        if (curItem.ChangeType == ChangeTypes.Removed)
                        {
                            //remove the folder
                            if (curItem.ItemType == ItemTypes.Folder)
                            {
                                string LocalPath = curItem.FullPath.Replace(Globals.MyOverallGlobals.FTPWorkSpaceLoc + "Standards/", Globals.MyOverallGlobals.WorkSpaceDir + "Standards\\");
                                LocalPath = LocalPath.Replace("/", "\\");
                                curCount++;
                                if (worker != null)
                                {
                                    worker.ReportProgress(curCount, string.Format("Synchronizing Standards: Process 3 of 3, Applying FTP changes " + curCount + " of " + Globals.MyOverallGlobals.colFTPChanges.Count() + " Removing Item(folder): " + LocalPath)); //report togles status row on and off and sets text
                                }
                                if (Globals.MyOverallGlobals.curLocalData.Exists(z => z.FullPath == LocalPath))
                                {
                                    returnVar = deleteLocalItem(LocalPath,curItem.ItemType);
                                    if(returnVar)
                                    {
                                        Globals.MyOverallGlobals.logFile.Add("Item(folder) Removed from Local: " + LocalPath);

                                        int index1 = Globals.MyOverallGlobals.prevFTPData.FindIndex(z => z.FullPath == curItem.FullPath);
                                        if (index1 > -1)
                                        {
                                            Globals.MyOverallGlobals.prevFTPData.RemoveAt(index1);
                                        }

                                        index1 = Globals.MyOverallGlobals.prevLocalData.FindIndex(z => z.FullPath == LocalPath);
                                        if (index1 > -1)
                                        {
                                            Globals.MyOverallGlobals.prevLocalData.RemoveAt(index1);
                                        }
                                    }
                                    else
                                    {
                                        finalreturn = false;
                                        Globals.MyOverallGlobals.logFile.Add("Failed to delete Item(folder) from Local: " + LocalPath);
                                    }
                                    
                                }
                                else
                                {
                                    //already removed
                                    int index1 = Globals.MyOverallGlobals.prevFTPData.FindIndex(z => z.FullPath == curItem.FullPath);
                                    if (index1 > -1)
                                    {
                                        Globals.MyOverallGlobals.prevFTPData.RemoveAt(index1);
                                    }

                                    index1 = Globals.MyOverallGlobals.prevLocalData.FindIndex(z => z.FullPath == LocalPath);
                                    if (index1 > -1)
                                    {
                                        Globals.MyOverallGlobals.prevLocalData.RemoveAt(index1);
                                    }
                                    Globals.MyOverallGlobals.logFile.Add("Item(folder) already removed from Local: " + LocalPath);
                                }
                            }
                        }
                        
                    }

                    //next adding folders, we want to add the of couse lowest levels first
                    List<StandardsItem> tempList2 = new List<StandardsItem>(Globals.MyOverallGlobals.colFTPChanges);
                    // Added folders are created shallowest first, so parents exist before children
                    // and before any files are downloaded into them.
                    tempList2.Sort((a, b) => a.FullPath.Length.CompareTo(b.FullPath.Length));
                    for (int i = 0; i < tempList2.Count; i++)
                    {
                        var curItem = tempList2[i];
                        if (curItem.ChangeType == ChangeTypes.Added)
                        {
                            //add the folder
                            if (curItem.ItemType == ItemTypes.Folder)
                            {
                                string LocalPath = curItem.FullPath.Replace(Globals.MyOverallGlobals.FTPWorkSpaceLoc + "Standards/", Globals.MyOverallGlobals.WorkSpaceDir + "Standards\\");
                                LocalPath = LocalPath.Replace("/", "\\");
                                curCount++;
                                if (worker != null)
                                {
                                    worker.ReportProgress(curCount, string.Format("Synchronizing Standards: Process 3 of 3, Applying FTP changes " + curCount + " of " + Globals.MyOverallGlobals.colFTPChanges.Count() + " Adding Item(folder): " + LocalPath)); //report togles status row on and off and sets text
                                }


                                returnVar = false;
                                try
                                {
                                    System.IO.Directory.CreateDirectory(LocalPath);
                                    returnVar = true;
                                }
                                catch
                                {
                                    returnVar = false;
                                }
                                if (returnVar)
                                {
                                    Globals.MyOverallGlobals.logFile.Add("Item(folder) Added to Local: " + LocalPath);
                                    //if everything worked fine we need to add it to FTP metadata properly and Local
                                    curItem.PrevDate = curItem.CurDate;
                                    // The server item becomes its own saved record: its current
                                    // date and version are copied into the saved fields, and that
                                    // curFTPData instance is added to prevFTPData.
                                    curItem.PrevVersion = curItem.CurVersion;
                                    Globals.MyOverallGlobals.prevFTPData.Add(curItem);

                                    //may not need this but good to have it in any case
                                    int index1 = Globals.MyOverallGlobals.prevLocalData.FindIndex(z => z.FullPath == LocalPath);
                                    if (index1 > -1)
                                    {
                                        Globals.MyOverallGlobals.prevLocalData[index1].PrevDate = System.IO.File.GetLastWriteTimeUtc(LocalPath);
                                        Globals.MyOverallGlobals.prevLocalData[index1].PrevVersion = curItem.CurVersion;
                                    }
                                    else
                                    {
                                        string rpath = LocalPath.Replace(Globals.MyOverallGlobals.WorkSpaceDir, "");
                                        StandardsItem temp1 = new StandardsItem{ FullPath=LocalPath , RelativePath=rpath, ItemType = ItemTypes.Folder, PrevDate = System.IO.File.GetLastWriteTimeUtc(LocalPath), PrevSize="", PrevVersion = curItem.CurVersion };
                                        Globals.MyOverallGlobals.prevLocalData.Add(temp1);
                                    }
                                }
                                else
                                {
                                    finalreturn = false;
                                    Globals.MyOverallGlobals.logFile.Add("Failed to add Item(folder) to Local: " + LocalPath);
                                }
                            }
                        }

                    }

                    for (int i = 0; i < Globals.MyOverallGlobals.colFTPChanges.Count; i++)
                    {
                        var curItem = Globals.MyOverallGlobals.colFTPChanges[i];
                        if (curItem.ChangeType == ChangeTypes.Added)
                        {
                            //add the file
                            if (curItem.ItemType == ItemTypes.File)
                            {
                                string LocalPath = curItem.FullPath.Replace(Globals.MyOverallGlobals.FTPWorkSpaceLoc + "Standards/", Globals.MyOverallGlobals.WorkSpaceDir + "Standards\\");
                                LocalPath = LocalPath.Replace("/", "\\");
                                curCount++;
                                if (worker != null)
                                {
                                    worker.ReportProgress(curCount, string.Format("Synchronizing Standards: Process 3 of 3, Applying FTP changes " + curCount + " of " + Globals.MyOverallGlobals.colFTPChanges.Count() + " Adding Item(file): " + LocalPath)); //report togles status row on and off and sets text
                                }
                                //download the file


                                bool versionFound = false;

                                // The version limit starts as the Most_Current sentinel and
                                // becomes the ORDVersion entry when the name matches exactly. This
                                // match is case-sensitive, unlike the one in verifySyncFiles.
                                Version selectedVersion = Globals.MyOverallGlobals.AvailableVersions.Find(z => z.DisplayVersion.ToUpper() == "MOST_CURRENT");

                                if (Globals.MyOverallGlobals.AvailableVersions.Exists(z => z.DisplayVersion == Globals.MyOverallGlobals.ORDVersion))
                                {
                                     selectedVersion =  Globals.MyOverallGlobals.AvailableVersions.Find(z => z.DisplayVersion == Globals.MyOverallGlobals.ORDVersion);
                                    versionFound = true;
                                }


                                bool cantRevert = false;
                                // A Most_Current limit lets every file download.
                                if(selectedVersion.DisplayVersion.ToUpper()== "MOST_CURRENT")
                                {
                                    cantRevert = false;
                                }
                                else
                                {
                                    if(curItem.CurVersion==null)
                                    {
                                        cantRevert = false;
                                    }
                                    else
                                    {
                                        // With a real limit, only files tagged at or below it
                                        // download. Example: limit 2.0, a file tagged 1.5 or 2.0
                                        // downloads, one tagged 3.0 is skipped. A null tag also
                                        // downloads.
                                        if(curItem.CurVersion.VersionNum <= selectedVersion.VersionNum)
                                        {
                                            cantRevert = false;
                                        }
                                        else
                                        {
                                            cantRevert = true;
                                        }
                                    }
                                }

                                if(!cantRevert)
                                {
                                    returnVar = downloadFTPFile(curItem.FullPath,LocalPath);
                                    if(returnVar)
                                    {
                                        if(!versionFound)
                                        {
                                            // Printed when the chosen version name was not found
                                            // and the Most_Current fallback let the file through
                                            // without any version check.
                                            Globals.MyOverallGlobals.logFile.Add("WARNING VERSION CONTROL NOT FOUND below File was not checked for version control!!");
                                        }
                                        Globals.MyOverallGlobals.logFile.Add("Item(file) downloaded to Local: " + LocalPath);
                                        //if everything worked fine we need to add it to FTP metadata properly and Local
                                        curItem.PrevDate = curItem.CurDate;
                                        curItem.PrevSize = curItem.CurSize;
                                        curItem.PrevVersion = curItem.CurVersion;
                                        // Once downloaded, the item is recorded as synced by
                                        // copying its current values into the saved fields and
                                        // adding it to prevFTPData.
                                        Globals.MyOverallGlobals.prevFTPData.Add(curItem);

                                        //may not need this but good to have it in any case
                                        FileInfo myFileInfo = new FileInfo(LocalPath);
                                        // The local snapshot gets the downloaded file's real UTC
                                        // time and size, so the next local comparison sees no
                                        // change.
                                        int index1 = Globals.MyOverallGlobals.prevLocalData.FindIndex(z => z.FullPath == LocalPath);
                                        if (index1 > -1)
                                        {
                                            Globals.MyOverallGlobals.prevLocalData[index1].PrevDate = System.IO.File.GetLastWriteTimeUtc(LocalPath);
                                            Globals.MyOverallGlobals.prevLocalData[index1].PrevSize = myFileInfo.Length.ToString();
                                            Globals.MyOverallGlobals.prevLocalData[index1].PrevVersion = curItem.CurVersion;
                                        }
                                        else
                                        {
                                            string rpath = LocalPath.Replace(Globals.MyOverallGlobals.WorkSpaceDir, "");
                                            StandardsItem temp1 = new StandardsItem{FullPath = LocalPath, RelativePath = rpath, ItemType = ItemTypes.File, PrevDate = System.IO.File.GetLastWriteTimeUtc(LocalPath), PrevSize = myFileInfo.Length.ToString(), PrevVersion = curItem.CurVersion };
                                            Globals.MyOverallGlobals.prevLocalData.Add(temp1);
                                        }
                                    }
                                    else
                                    {
                                        finalreturn = false;
                                        Globals.MyOverallGlobals.logFile.Add("Failed to add Item(file) to Local: " + LocalPath);
                                    }
                                }
                                else
                                {
                                    // A skipped file is not added to prevFTPData, so the next
                                    // preview reports it as Added again until the limit allows it.
                                    Globals.MyOverallGlobals.logFile.Add("Item(file) cant be added due to Version control: " + LocalPath);
                                }
                                
                            }
                        }
                    }

                    //update changed files
                    for (int i = 0; i < Globals.MyOverallGlobals.colFTPChanges.Count; i++)
                    {
                        // Server stage, last step: download changed files, under the same version
                        // limit and logging as added files.
                        var curItem = Globals.MyOverallGlobals.colFTPChanges[i];
                        if (curItem.ChangeType == ChangeTypes.Changed)
                        {
                            //update the file
                            if (curItem.ItemType == ItemTypes.File)
                            {
                                string LocalPath = curItem.FullPath.Replace(Globals.MyOverallGlobals.FTPWorkSpaceLoc + "Standards/", Globals.MyOverallGlobals.WorkSpaceDir + "Standards\\");
                                LocalPath = LocalPath.Replace("/", "\\");
                                curCount++;
                                if (worker != null)
                                {
                                    worker.ReportProgress(curCount, string.Format("Synchronizing Standards: Process 3 of 3, Applying FTP changes " + curCount + " of " + Globals.MyOverallGlobals.colFTPChanges.Count() + " Applying Update to Item(file): " + LocalPath)); //report togles status row on and off and sets text
                                }



                                bool versionFound = false;

                                Version selectedVersion = Globals.MyOverallGlobals.AvailableVersions.Find(z => z.DisplayVersion.ToUpper() == "MOST_CURRENT");

                                if (Globals.MyOverallGlobals.AvailableVersions.Exists(z => z.DisplayVersion == Globals.MyOverallGlobals.ORDVersion))
                                {
                                    selectedVersion = Globals.MyOverallGlobals.AvailableVersions.Find(z => z.DisplayVersion == Globals.MyOverallGlobals.ORDVersion);
                                    versionFound = true;
                                }


                                bool cantRevert = false;
                                if (selectedVersion.DisplayVersion.ToUpper() == "MOST_CURRENT")
                                {
                                    cantRevert = false;
                                }
                                else
                                {
                                    if (curItem.CurVersion == null)
                                    {
                                        cantRevert = false;
                                    }
                                    else
                                    {
                                        if (curItem.CurVersion.VersionNum <= selectedVersion.VersionNum)
                                        {
                                            cantRevert = false;
                                        }
                                        else
                                        {
                                            cantRevert = true;
                                        }
                                    }
                                }

                                if (!cantRevert)
                                {
                                    returnVar = downloadFTPFile(curItem.FullPath, LocalPath);
                                    if (returnVar)
                                    {
                                        if (!versionFound)
                                        {
                                            Globals.MyOverallGlobals.logFile.Add("WARNING VERSION CONTROL NOT FOUND below File was not checked for version control!!");
                                        }
                                        Globals.MyOverallGlobals.logFile.Add("Changed Item(file) downloaded to Local: " + LocalPath);
                                        //if everything worked fine we need to update it in FTP metadata properly and Local

                                        int index1 = Globals.MyOverallGlobals.prevFTPData.FindIndex(z => z.FullPath == curItem.FullPath);
                                        // For Changed items the prevFTPData entry is the same
                                        // object getFTPChanges put in colFTPChanges; its saved
                                        // fields are set to the new server values so the next
                                        // comparison sees no change.
                                        if(index1>-1)
                                        {
                                            Globals.MyOverallGlobals.prevFTPData[index1].PrevDate = curItem.CurDate;
                                            Globals.MyOverallGlobals.prevFTPData[index1].PrevSize = curItem.CurSize;
                                            Globals.MyOverallGlobals.prevFTPData[index1].PrevVersion = curItem.CurVersion;
                                        }

                                        //may not need this but good to have it in any case
                                        FileInfo myFileInfo = new FileInfo(LocalPath);
                                        index1 = Globals.MyOverallGlobals.prevLocalData.FindIndex(z => z.FullPath == LocalPath);
                                        if (index1 > -1)
                                        {
                                            Globals.MyOverallGlobals.prevLocalData[index1].PrevDate = System.IO.File.GetLastWriteTimeUtc(LocalPath);
                                            Globals.MyOverallGlobals.prevLocalData[index1].PrevSize = myFileInfo.Length.ToString();
                                            Globals.MyOverallGlobals.prevLocalData[index1].PrevVersion = curItem.CurVersion;
                                        }
                                        else
                                        {
                                            string rpath = LocalPath.Replace(Globals.MyOverallGlobals.WorkSpaceDir, "");
                                            StandardsItem temp1 = new StandardsItem { FullPath = LocalPath, RelativePath = rpath, ItemType = ItemTypes.File, PrevDate = System.IO.File.GetLastWriteTimeUtc(LocalPath), PrevSize = myFileInfo.Length.ToString(), PrevVersion = curItem.CurVersion };
                                            Globals.MyOverallGlobals.prevLocalData.Add(temp1);
                                        }
                                        
                                    }
                                    else
                                    {
                                        finalreturn = false;
                                        Globals.MyOverallGlobals.logFile.Add("Failed to upload changed Item(file) to FTP: " + LocalPath);
                                    }
                                }
                                else
                                {
                                    // A skipped changed file keeps its old saved values, so it is
                                    // reported as Changed again on the next preview.
                                    Globals.MyOverallGlobals.logFile.Add("Item(file) cant be updated due to Version control: " + LocalPath);
                                }
                                
                            }
                        }
                    }

                    // These two increments cover the closing steps in the progress count, and are
                    // part of the headroom in the bar's maximum.
                    curCount++;
                    Globals.MyOverallGlobals.logFile.Add("*Finished applying FTP changes -- " + DateTime.Now.ToString("MM\\/dd\\/yyyy h\\:mm tt"));
                }
                catch
                {
                    finalreturn = false;
                    Globals.MyOverallGlobals.logFile.Add("*Failed to apply some or all FTP changes to Local -- " + DateTime.Now.ToString("MM\\/dd\\/yyyy h\\:mm tt"));
                }
                curCount++;
                if (worker != null)
                {
                    worker.ReportProgress(curCount, string.Format("Synchronizing Standards: Finishing up...")); //report togles status row on and off and sets text
                }

                try
                {
                    // The server snapshot is written from prevFTPData as updated by both stages,
                    // in the five-field layout GetLastFTPData reads.
                    using (TextWriter writer = new StreamWriter(Globals.MyOverallGlobals.defaultSyncDir + "FTPSyncMetaData.txt"))
                    {
                        foreach (StandardsItem curItem in Globals.MyOverallGlobals.prevFTPData)
                            writer.WriteLine(curItem.FullPath + '~' + curItem.PrevDate + '~' + curItem.ItemType + '~' + curItem.PrevSize + '~' + curItem.PrevVersion.DisplayVersion);
                        Globals.MyOverallGlobals.logFile.Add("Saved FTPSyncMetaData.txt to sync folder");

                    }
                }
                catch
                {
                    Globals.MyOverallGlobals.logFile.Add("Failed to save FTPSyncMetaData.txt to sync folder");
                    finalreturn = false;
                }

                try
                {
                    // The local snapshot is written from prevLocalData as updated by both stages,
                    // in the five-field layout GetLastLocalData reads.
                    using (TextWriter writer = new StreamWriter(Globals.MyOverallGlobals.defaultSyncDir + "FileSyncMetaData.txt"))
                    {
                        foreach (StandardsItem curItem in Globals.MyOverallGlobals.prevLocalData)
                            writer.WriteLine(curItem.FullPath + '~' + curItem.PrevDate + '~' + curItem.ItemType + '~' + curItem.PrevSize + '~' + curItem.PrevVersion.DisplayVersion);
                        Globals.MyOverallGlobals.logFile.Add("Saved FileSyncMetaData.txt to sync folder");
                    }
                }
                catch
                {
                    Globals.MyOverallGlobals.logFile.Add("Failed to save FileSyncMetaData.txt to sync folder");
                    finalreturn = false;
                }

                if (finalreturn)
                {
                    Globals.MyOverallGlobals.logFile.Add("***Successfully Synchronized Standards -- " + DateTime.Now.ToString("MM\\/dd\\/yyyy h\\:mm tt"));
                }
                else
                {
                    Globals.MyOverallGlobals.logFile.Add("***Finished Synchronized Standards but some things failed-- " + DateTime.Now.ToString("MM\\/dd\\/yyyy h\\:mm tt"));
                }

                try
                {
                    using (TextWriter writer = new StreamWriter(Globals.MyOverallGlobals.defaultSyncDir + "SyncLog.txt"))
                    {
                        foreach (var line in Globals.MyOverallGlobals.logFile)
                            writer.WriteLine(line);
                    }
                }
                catch
                {

                }


                // The same version filter as after the initial download, so the version choice
                // offered to the user follows the ORDVersion just synced.
                if (worker != null)
                {
                    Application.Current.Dispatcher.Invoke((Action)delegate
                    {
                        Globals.MyOverallGlobals.SelectableVersions = new ObservableCollection<Version>(Globals.MyOverallGlobals.AvailableVersions);
                    });

                    for (int i = 0; i < Globals.MyOverallGlobals.SelectableVersions.Count; i++)
                    {
                        if (Globals.MyOverallGlobals.SelectableVersions[i].VersionNum == 0)
                        {

                        }
                        else
                        {
                            Version temp = Globals.MyOverallGlobals.AvailableVersions.Find(z => z.DisplayVersion.ToUpper() == Globals.MyOverallGlobals.ORDVersion.ToUpper());
                            if (temp.VersionNum == 0)
                            {
                                Application.Current.Dispatcher.Invoke((Action)delegate
                                {
                                    Globals.MyOverallGlobals.SelectableVersions.RemoveAt(i);
                                });
                                i = i - 1;

                            }
                            else if (Globals.MyOverallGlobals.SelectableVersions[i].VersionNum < temp.VersionNum)
                            {
                                Application.Current.Dispatcher.Invoke((Action)delegate
                                {
                                    Globals.MyOverallGlobals.SelectableVersions.RemoveAt(i);
                                });
                                i = i - 1;
                            }
                        }
                    }
                    Application.Current.Dispatcher.Invoke((Action)delegate
                    {
                        MainWindow.mw.cboxVersions.ItemsSource = Globals.MyOverallGlobals.SelectableVersions;
                    });
                }

                string[] setupFile = new string[3];
                setupFile[0] = "WorkSpaceDir=" + Globals.MyOverallGlobals.WorkSpaceDir;
                setupFile[1] = "WorkSetDir=" + Globals.MyOverallGlobals.WorkSetDir;
                setupFile[2] = "ORDVersion=" + Globals.MyOverallGlobals.ORDVersion;

                try
                {
                    File.Delete(Globals.MyOverallGlobals.defaultSyncDir + @"SetUpInfo.txt");
                }
                catch (Exception)
                {

                }
                try
                {
                    // Saves the current settings in the layout verifySyncFiles reads;
                    // savedORDVersion is updated only if the write succeeds.
                    File.WriteAllLines(Globals.MyOverallGlobals.defaultSyncDir + @"SetUpInfo.txt", setupFile, UTF8Encoding.UTF8);
                    Globals.MyOverallGlobals.savedORDVersion = Globals.MyOverallGlobals.ORDVersion;
                }
                catch (Exception)
                {

                }



                string[] newUpdateStr = new string[1];
                // getLastUpdateID returns an empty string when the server file cannot be read, and
                // that empty string is written as the marker.
                newUpdateStr[0] = getLastUpdateID();

                try
                {
                    File.Delete(Globals.MyOverallGlobals.defaultSyncDir + @"lastUpdate.txt");
                }
                catch(Exception)
                {

                }

                try
                {
                    File.WriteAllLines(Globals.MyOverallGlobals.defaultSyncDir + @"lastUpdate.txt", newUpdateStr, UTF8Encoding.UTF8);
                }
                catch(Exception)
                {

                }

                // Returns false if any single item or either snapshot file failed, even though the
                // rest of the sync was carried out.
                if(finalreturn)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
        }



        /// <summary>
        /// Clears the local standards and the sync state so that a new initial download is needed:
        /// it deletes the Standards folder and truncates both metadata files and lastUpdate.txt. It
        /// returns a status message rather than a flag. The truncations are not inside a try, so an
        /// error writing those files reaches the caller.
        /// </summary>
        public static string resetstandards(BackgroundWorker worker = null)
        {
            string strStat;
            bool anyNotDeleted = false;
            GetLog();
            Globals.MyOverallGlobals.logFile.Add("***Resetting Standards...");
            //not reporting process
            //first delete all of standards directory
            try
            {
                // Delete errors, such as files in use, are ignored; whether the folder still
                // exists afterwards decides the message.
                Directory.Delete(Globals.MyOverallGlobals.WorkSpaceDir+"Standards",true);
            }
            catch(Exception)
            {
                
            }

            if(Directory.Exists(Globals.MyOverallGlobals.WorkSpaceDir+"Standards"))
            {
                Globals.MyOverallGlobals.logFile.Add("Some folders/files are in use and could not be deleted from the standards folder");
                anyNotDeleted = true;
            }
            else
            {
                Globals.MyOverallGlobals.logFile.Add("Deleted standards folder");
                anyNotDeleted = false;
            }

            // Empty metadata files make checkforInitialDownload return false.
            File.WriteAllText(Globals.MyOverallGlobals.defaultSyncDir + @"FTPSyncMetaData.txt", String.Empty);
            Globals.MyOverallGlobals.logFile.Add("Cleared FTP MetaData");

            File.WriteAllText(Globals.MyOverallGlobals.defaultSyncDir + @"FileSyncMetaData.txt", String.Empty);
            Globals.MyOverallGlobals.logFile.Add("Cleared Local MetaData");

            File.WriteAllText(Globals.MyOverallGlobals.defaultSyncDir + @"lastUpdate.txt", String.Empty);
            Globals.MyOverallGlobals.logFile.Add("Cleared lastUpdate");

            if (anyNotDeleted)
            {
                Globals.MyOverallGlobals.logFile.Add("***Successfully Reset Standards, but failed to delete all of standards folder, please manually delete folder," + Globals.MyOverallGlobals.WorkSpaceDir + "Standards");
                strStat = "Successfully Reset Standards, but failed to delete all of standards folder, please manually delete folder," + Globals.MyOverallGlobals.WorkSpaceDir + "Standards";
            }
            else
            {
                strStat = "Successfully Reset Standards";
                Globals.MyOverallGlobals.logFile.Add("***Successfully Reset Standards");
            }
            try
            {
                using (TextWriter writer = new StreamWriter(Globals.MyOverallGlobals.defaultSyncDir + "SyncLog.txt"))
                {
                    foreach (var line in Globals.MyOverallGlobals.logFile)
                        writer.WriteLine(line);
                }
            }
            catch
            {

            }
            return strStat;
        }


        /// <summary>
        /// Downloads LastUpdate.txt from the server and returns the first field of the first line
        /// containing '~'. Returns an empty string when no line has a '~' or the download fails.
        /// </summary>
        public static string getLastUpdateID()
        {
            try
            {
                string content;
                using (WebClient myWebClient = new WebClient())
                    content = myWebClient.DownloadString("ftp://" + Globals.MyOverallGlobals.FTPDomain + Globals.MyOverallGlobals.FTPWorkSpaceLoc + "LastUpdate.txt");
                string[] splitlines = content.Split(new string[] { "\r\n", "\r", "\n" }, StringSplitOptions.None);

                foreach (string s in splitlines)
                {
                    if (s.Contains('~'))
                    {
                        string[] versioninfo = s.Split('~');
                        return versioninfo[0];
                    }
                }

            }
            catch (Exception)
            {
                return "";
            }
            return "";
        }

        /// <summary>
        /// Deletes a local file or a whole folder tree and reports success as a flag, as the revert
        /// and apply stages of runSync expect.
        /// </summary>
        public static bool deleteLocalItem(string FullPath, ItemTypes itemType)
        {
            if (itemType == ItemTypes.File)
            {
                try
                {
                    // File.Delete does not throw for a file that is already missing, so this
                    // returns true in that case.
                    File.Delete(FullPath);
                    return true;
                }
                catch (Exception)
                {
                    return false;
                }
            }
            else
            {
                try
                {
                    // Deletes recursively; a missing folder or a file in use throws and gives
                    // false.
                    Directory.Delete(FullPath,true);
                    return true;
                }
                catch (Exception)
                {
                    return false;
                }
            }

        }


        /// <summary>
        /// Downloads one server file to a full local file path over its own anonymous WinSCP
        /// session, opened and closed within this call. runSync calls it once per file. Returns
        /// false on any connection or transfer error.
        /// </summary>
        public static bool downloadFTPFile(string FTPFilePath, string LocalFilePath)
        {
            try
            {

                SessionOptions sessionOptions = new SessionOptions
                {
                    Protocol = Protocol.Ftp,
                    HostName = Globals.MyOverallGlobals.FTPDomain,
                    UserName = "anonymous"
                };

                using (Session session = new Session())
                {
                    // Connect
                    session.Open(sessionOptions);

                    TransferOptions transferOptions = new TransferOptions();
                    // Binary mode keeps the file's bytes unchanged, matching downloadZIP.
                    transferOptions.TransferMode = TransferMode.Binary;

                    TransferOperationResult transferResult;
                    // The false argument leaves the server file in place; the local target is
                    // overwritten, and errors surface only through Check.
                    transferResult = session.GetFiles(FTPFilePath, LocalFilePath, false, transferOptions);

                    // Throw on any error
                    transferResult.Check();
                }
                return true;
            }
            catch (Exception)
            {
                return false;
            }

        }

    }
}
