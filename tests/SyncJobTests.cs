/*
 * Drives the main window's sync jobs against a local FTP test server: the first download and
 * metadata setup, reading the server's current tree, reading back the last saved metadata, revert
 * checks, reset, workset template setup and the last-update ID. Every step reads and writes the
 * static Globals.MyOverallGlobals. The constructor gives each test fresh WorkSpaceDir, WorkSetDir
 * and defaultSyncDir folders and a known three-entry version list. Metadata lines have the shape
 * path~time~type~size~version. A version missing from AvailableVersions ends up as an empty
 * Version whose DisplayVersion is null.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using WelroLia;
using Xunit;

namespace Tests
{
    // The main window's jobs, through the Methods members that run without WPF (see NOTES).
    [Collection("FTP")]
    public class SyncJobTests
    {
        private readonly FtpServer ftp;
        /// <summary>
        /// Server-side prefix of every standards item, as written into metadata lines and held in
        /// FullPath.
        /// </summary>
        private readonly string ftpStandards = Globals.MyOverallGlobals.FTPWorkSpaceLoc + "Standards/";

        public SyncJobTests(FtpServer ftp)
        {
            this.ftp = ftp;
            // xUnit builds a new instance for each test, so these folders and the version list are
            // fresh every time.
            Globals.MyOverallGlobals.WorkSpaceDir = TempDir.Make();
            Globals.MyOverallGlobals.WorkSetDir = TempDir.Make();
            Globals.MyOverallGlobals.defaultSyncDir = TempDir.Make();
            Globals.MyOverallGlobals.AvailableVersions.Clear();
            // Qualified because using System also brings System.Version into scope.
            Globals.MyOverallGlobals.AvailableVersions.Add(new WelroLia.Version("2019_R1", 1));
            Globals.MyOverallGlobals.AvailableVersions.Add(new WelroLia.Version("2021_R2", 2));
            Globals.MyOverallGlobals.AvailableVersions.Add(new WelroLia.Version("Most_Current", 0));
        }

        private static string localStandards(string name)
        {
            // Local items sit under WorkSpaceDir\Standards\ with backslashes, while server items
            // use forward slashes.
            return Globals.MyOverallGlobals.WorkSpaceDir + @"Standards\" + name;
        }

        [Fact]
        public void initial_download_fetches_unpacks_and_records_the_standards()
        {
            string zipSource = TempDir.Make();
            Directory.CreateDirectory(zipSource + "Sub");
            File.WriteAllText(zipSource + "a.txt", "12345");
            File.WriteAllText(zipSource + @"Sub\b.txt", "xy");
            // a.txt's line has no version: NOTES tells why the local path match behind a versioned
            // line can't be tested here. gone.txt's versioned line names a file the zip does not
            // hold, and is passed over.
            File.WriteAllText(zipSource + "FTPSyncMetaData.txt", ftpStandards + "a.txt~" + DateTime.Now + "~File~5~\r\n" + ftpStandards + "gone.txt~" + DateTime.Now + "~File~3~2019_R1\r\n");
            // The zip holds a.txt (5 bytes), Sub\b.txt (2 bytes) and the server metadata, and it
            // is served as Standards.zip for the Most_Current download.
            ZipFile.CreateFromDirectory(zipSource, ftp.Served() + "Standards.zip");

            Assert.True(Methods.downloadZIP("Most_Current"));
            Assert.Equal("xy", File.ReadAllText(localStandards(@"Sub\b.txt")));
            // downloadZIP unpacks into WorkSpaceDir\Standards and removes the zip afterwards.
            Assert.False(File.Exists(localStandards("Standards.zip")));

            Assert.True(Methods.setupInitialFTPMetadata());
            // setupInitialFTPMetadata moves the server metadata out of the unpacked tree into
            // defaultSyncDir, so the next step does not list it as a local item.
            Assert.False(File.Exists(localStandards("FTPSyncMetaData.txt")));
            Assert.StartsWith(ftpStandards + "a.txt~", File.ReadAllText(Globals.MyOverallGlobals.defaultSyncDir + "FTPSyncMetaData.txt"));

            Assert.True(Methods.setupInitialLocalMetadata());
            // Ordinal order puts 'S' before 'a' and puts Sub before Sub\b.txt as its prefix,
            // giving Sub, Sub\b.txt, a.txt.
            string[][] local = File.ReadAllLines(Globals.MyOverallGlobals.defaultSyncDir + "FileSyncMetaData.txt").Select(l => l.Split('~')).OrderBy(f => f[0], StringComparer.Ordinal).ToArray();
            Assert.Equal(new[] { "Sub", "b.txt", "a.txt" }, local.Select(f => Path.GetFileName(f[0])));
            Assert.Equal(new[] { "Folder", "File", "File" }, local.Select(f => f[2]));
            // Folders carry an empty size, and files carry their byte count: 2 for xy and 5 for
            // 12345.
            Assert.Equal(new[] { "", "2", "5" }, local.Select(f => f[3]));
        }

        [Fact]
        public void downloadZIP_fails_for_a_version_the_server_has_no_zip_for()
        {
            // A Standards.zip is served, so the false result comes from the 2019_R1 request and
            // not from an empty folder.
            File.WriteAllText(ftp.Served() + "Standards.zip", "");

            Assert.False(Methods.downloadZIP("2019_R1"));
        }

        [Fact]
        public void GetCurFTPData_lists_the_served_tree_with_the_served_versions()
        {
            string served = ftp.Served();
            Directory.CreateDirectory(served + "Standards/Sub");
            File.WriteAllText(served + "Standards/a.txt", "12345");
            File.WriteAllText(served + "Standards/Sub/b.txt", "xy");
            // b.txt names a version the server does not list: it keeps an empty Version.
            File.WriteAllText(served + "FTPSyncMetaData.txt", ftpStandards + "a.txt~" + DateTime.Now + "~File~5~2021_R2\r\n" + ftpStandards + "Sub~" + DateTime.Now + "~Folder~~\r\n" + ftpStandards + "Sub/b.txt~" + DateTime.Now + "~File~2~1999_R0\r\n");

            Assert.True(Methods.GetCurFTPData());

            // Sorted ordinally so the assertions do not rely on listing order. Uppercase sorts
            // before lowercase, giving Sub, Sub/b.txt, a.txt.
            StandardsItem[] items = Globals.MyOverallGlobals.curFTPData.OrderBy(i => i.FullPath, StringComparer.Ordinal).ToArray();
            Assert.Equal(new[] { ftpStandards + "Sub", ftpStandards + "Sub/b.txt", ftpStandards + "a.txt" }, items.Select(i => i.FullPath));
            Assert.Equal(new[] { "Folder", "File", "File" }, items.Select(i => i.ItemType.ToString()));
            Assert.Equal(new[] { "", "2", "5" }, items.Select(i => i.CurSize));
            // The Sub folder's empty version field and b.txt's unlisted 1999_R0 both give an empty
            // Version. a.txt's 2021_R2 matches the second seeded entry.
            Assert.Equal(new[] { null, null, "2021_R2" }, items.Select(i => i.CurVersion.DisplayVersion));
            // RelativePath is FullPath without its FTPWorkSpaceLoc prefix.
            Assert.Equal("Standards/Sub/b.txt", items[1].RelativePath);
        }

        [Fact]
        public void GetCurFTPData_fails_when_the_server_can_not_be_reached()
        {
            // Nothing listens there: the test server listens on 127.0.0.1 only.
            Globals.MyOverallGlobals.FTPDomain = "127.0.0.2";
            try
            {
                Assert.False(Methods.GetCurFTPData());
            }
            finally
            {
                // Restored in finally because FTPDomain is static. Otherwise a failing assertion
                // would leave later tests in the collection pointed at the dead address.
                Globals.MyOverallGlobals.FTPDomain = "127.0.0.1";
            }
        }

        [Fact]
        public void the_last_metadata_files_are_read_back_and_missing_ones_fail()
        {
            // Local-style paths suffice because the files are only read, and the same text serves
            // as both metadata files.
            string lines = @"C:\WS\Standards\Sub~" + DateTime.Now + "~Folder~~\r\n"
                + @"C:\WS\Standards\a.txt~" + DateTime.Now + "~File~5~2019_R1\r\n"
                + @"C:\WS\Standards\b.txt~" + DateTime.Now + "~File~2~1999_R0\r\n";
            // The fresh defaultSyncDir holds neither file yet, so both reads fail.
            Assert.False(Methods.GetLastFTPData());
            Assert.False(Methods.GetLastLocalData());
            File.WriteAllText(Globals.MyOverallGlobals.defaultSyncDir + "FTPSyncMetaData.txt", lines);
            File.WriteAllText(Globals.MyOverallGlobals.defaultSyncDir + "FileSyncMetaData.txt", lines);

            Assert.True(Methods.GetLastFTPData());
            Assert.True(Methods.GetLastLocalData());

            // Both lists keep the file's line order, unlike the sorted checks in the other tests.
            foreach (var read in new[] { Globals.MyOverallGlobals.prevFTPData, Globals.MyOverallGlobals.prevLocalData })
            {
                Assert.Equal(new[] { "Folder", "File", "File" }, read.Select(i => i.ItemType.ToString()));
                Assert.Equal(new[] { "", "5", "2" }, read.Select(i => i.PrevSize));
                // A version the server does not list reads as an empty Version.
                Assert.Equal(new[] { null, "2019_R1", null }, read.Select(i => i.PrevVersion.DisplayVersion));
            }
        }

        [Fact]
        public void getRevertWarnings_marks_local_changes_that_the_server_can_not_revert()
        {
            Globals.MyOverallGlobals.WorkSpaceDir = @"C:\WS\";
            Globals.MyOverallGlobals.curFTPData.Clear();
            // On the server, Sub/new.txt is at 2021_R2 and same.txt at 2019_R1, and gone.txt is
            // absent.
            Globals.MyOverallGlobals.curFTPData.Add(new StandardsItem { FullPath = ftpStandards + "Sub/new.txt", CurVersion = Globals.MyOverallGlobals.AvailableVersions[1] });
            Globals.MyOverallGlobals.curFTPData.Add(new StandardsItem { FullPath = ftpStandards + "same.txt", CurVersion = Globals.MyOverallGlobals.AvailableVersions[0] });
            Globals.MyOverallGlobals.colLocalChanges.Clear();
            // All three local changes were made at 2019_R1, and their backslash paths under
            // C:\WS\Standards are matched to the slash paths on the server.
            foreach (string name in new[] { @"Sub\new.txt", "gone.txt", "same.txt" })
                Globals.MyOverallGlobals.colLocalChanges.Add(new StandardsItem { FullPath = localStandards(name), ItemType = ItemTypes.File, ChangeType = ChangeTypes.Changed, PrevVersion = Globals.MyOverallGlobals.AvailableVersions[0] });

            Assert.True(Methods.getRevertWarnings());

            // new.txt has 2019_R1 against the server's 2021_R2 and gets the version warning.
            // gone.txt has no server item. same.txt matches and gets an empty issue.
            Assert.Equal(new[] { "FTP item has different Version", "File Removed from FTP", "" }, Globals.MyOverallGlobals.colLocalChanges.Select(i => i.RevertIssues));
        }

        [Fact]
        public void resetstandards_deletes_the_standards_and_empties_the_metadata()
        {
            Directory.CreateDirectory(localStandards("Sub"));
            File.WriteAllText(localStandards(@"Sub\a.txt"), "x");
            foreach (string file in new[] { "FTPSyncMetaData.txt", "FileSyncMetaData.txt", "lastUpdate.txt" })
                File.WriteAllText(Globals.MyOverallGlobals.defaultSyncDir + file, "x");

            Assert.Equal("Successfully Reset Standards", Methods.resetstandards());

            // The Standards folder itself is removed, not only its contents.
            Assert.False(Directory.Exists(localStandards("")));
            foreach (string file in new[] { "FTPSyncMetaData.txt", "FileSyncMetaData.txt", "lastUpdate.txt" })
                Assert.Equal("", File.ReadAllText(Globals.MyOverallGlobals.defaultSyncDir + file));
            // The reset is also logged to SyncLog.txt with a *** prefix.
            Assert.Contains("***Successfully Reset Standards", File.ReadAllLines(Globals.MyOverallGlobals.defaultSyncDir + "SyncLog.txt"));
        }

        [Fact]
        public void setupTemplateWorkSet_replaces_the_old_templates_in_the_workset_folder()
        {
            string workSet = Globals.MyOverallGlobals.WorkSetDir;
            Directory.CreateDirectory(workSet + "Old_SOLRIMEX_Template");
            File.WriteAllText(workSet + "Old_SOLRIMEX_Template.cfg", "old");
            // The old template folder and its .cfg must go, while Mine.cfg, which lacks the
            // _SOLRIMEX_Template part, must be kept.
            File.WriteAllText(workSet + "Mine.cfg", "mine");
            Directory.CreateDirectory(localStandards(@"WorkSetTemplates\New_SOLRIMEX_Template"));
            File.WriteAllText(localStandards(@"WorkSetTemplates\New_SOLRIMEX_Template.cfg"), "new");
            // The new template comes from Standards\WorkSetTemplates and is copied together with
            // its folder contents.
            File.WriteAllText(localStandards(@"WorkSetTemplates\New_SOLRIMEX_Template\seed.dgn"), "seed");

            Assert.True(Methods.setupTemplateWorkSet());

            Assert.False(Directory.Exists(workSet + "Old_SOLRIMEX_Template"));
            Assert.False(File.Exists(workSet + "Old_SOLRIMEX_Template.cfg"));
            Assert.True(File.Exists(workSet + "Mine.cfg"));
            Assert.Equal("new", File.ReadAllText(workSet + "New_SOLRIMEX_Template.cfg"));
            Assert.Equal("seed", File.ReadAllText(workSet + @"New_SOLRIMEX_Template\seed.dgn"));
        }

        [Fact]
        public void getLastUpdateID_returns_the_first_field_of_the_served_LastUpdate()
        {
            string served = ftp.Served();
            // Without LastUpdate.txt on the server the ID is the empty string.
            Assert.Equal("", Methods.getLastUpdateID());

            File.WriteAllText(served + "LastUpdate.txt", "20261201~weekly update\r\n");

            // Only the text before the first ~ is returned, and the description after it is
            // dropped.
            Assert.Equal("20261201", Methods.getLastUpdateID());
        }
    }
}
