/*
 * Checks the start-up steps that read the server's version list, the SetUpInfo.txt settings and
 * the local sync metadata. Each step reads or fills the static Globals.MyOverallGlobals.
 * verifySyncFiles checks the stored version against AvailableVersions, which syncDirWith seeds
 * directly rather than downloading it. The FTP collection runs its classes one at a time, so no
 * two tests touch the shared globals or the served folder at once.
 */
using System.IO;
using System.Linq;
using WelroLia;
using Xunit;

namespace Tests
{
    // Start-up and the silent run's choice, through Methods as App.OnStartup calls it.
    [Collection("FTP")]
    public class StartUpTests
    {
        /// <summary>
        /// Shared test server for the FTP collection, handed in by xUnit through the constructor.
        /// </summary>
        private readonly FtpServer ftp;

        public StartUpTests(FtpServer ftp)
        {
            this.ftp = ftp;
        }

        private static string availableVersionsUrl()
        {
            // Built from the same globals the app reads, so the request goes to the test server's
            // workspace folder.
            return "ftp://" + Globals.MyOverallGlobals.FTPDomain + Globals.MyOverallGlobals.FTPWorkSpaceLoc + "AvailableVersions.txt";
        }

        [Fact]
        public void getAvailableVersions_reads_each_served_version_then_Most_Current()
        {
            // Mixed line endings check that both \r\n and \n end a line. Each line is name~number,
            // so 1.5 and 3 come back as VersionNum.
            File.WriteAllText(ftp.Served() + "AvailableVersions.txt", "2019_R1~1.5\r\n2021_R2~3\n");

            Assert.True(Methods.getAvailableVersions(availableVersionsUrl()));

            // Most_Current is appended after the served entries, with VersionNum 0 as the next
            // assertion shows.
            Assert.Equal(new[] { "2019_R1", "2021_R2", "Most_Current" }, Globals.MyOverallGlobals.AvailableVersions.Select(v => v.DisplayVersion));
            Assert.Equal(new[] { 1.5, 3, 0 }, Globals.MyOverallGlobals.AvailableVersions.Select(v => v.VersionNum));
        }

        [Fact]
        public void getAvailableVersions_fails_when_the_server_has_no_list()
        {
            // No AvailableVersions.txt is written to the served folder, so the read has nothing to
            // fetch and reports false.
            ftp.Served();

            Assert.False(Methods.getAvailableVersions(availableVersionsUrl()));
        }

        private static string syncDirWith(params string[] setUpLines)
        {
            string syncDir = TempDir.Make();
            File.WriteAllLines(syncDir + "SetUpInfo.txt", setUpLines);
            // The list is reset to two known entries so that the version lookup in verifySyncFiles
            // does not depend on an earlier test.
            Globals.MyOverallGlobals.AvailableVersions.Clear();
            Globals.MyOverallGlobals.AvailableVersions.Add(new Version("2019_R1", 1.5));
            Globals.MyOverallGlobals.AvailableVersions.Add(new Version("Most_Current", 0));
            return syncDir;
        }

        [Fact]
        public void verifySyncFiles_takes_the_folders_and_version_from_SetUpInfo()
        {
            // WorkSpaceDir has no trailing backslash and WorkSetDir has one. The assertions show
            // that the first gets one added and the second is not doubled.
            string syncDir = syncDirWith(@"WorkSpaceDir=C:\WS", @"WorkSetDir=C:\Sets\", "ORDVersion=2019_R1");

            Assert.True(Methods.verifySyncFiles(syncDir));

            Assert.Equal(@"C:\WS\", Globals.MyOverallGlobals.WorkSpaceDir);
            Assert.Equal(@"C:\Sets\", Globals.MyOverallGlobals.WorkSetDir);
            Assert.Equal("2019_R1", Globals.MyOverallGlobals.ORDVersion);
            // UpdateDirectories writes this version back into SetUpInfo.txt.
            Assert.Equal("2019_R1", Globals.MyOverallGlobals.savedORDVersion);
        }

        [Fact]
        public void verifySyncFiles_refuses_a_missing_line_or_file()
        {
            // Three refusals: no WorkSetDir line, an empty ORDVersion value, and a folder with no
            // SetUpInfo.txt at all.
            Assert.False(Methods.verifySyncFiles(syncDirWith(@"WorkSpaceDir=C:\WS\", "ORDVersion=2019_R1")));
            Assert.False(Methods.verifySyncFiles(syncDirWith(@"WorkSpaceDir=C:\WS\", @"WorkSetDir=C:\Sets\", "ORDVersion=")));
            Assert.False(Methods.verifySyncFiles(TempDir.Make()));
        }

        [Fact]
        public void verifySyncFiles_takes_Most_Current_for_a_version_the_server_does_not_list()
        {
            // 2015_R9 is not in the seeded list of 2019_R1 and Most_Current. ORDVersion therefore
            // falls back to Most_Current, while savedORDVersion keeps the file's value.
            string syncDir = syncDirWith(@"WorkSpaceDir=C:\WS\", @"WorkSetDir=C:\Sets\", "ORDVersion=2015_R9");

            Assert.True(Methods.verifySyncFiles(syncDir));

            Assert.Equal("Most_Current", Globals.MyOverallGlobals.ORDVersion);
            // UpdateDirectories keeps the version stored in SetUpInfo.txt.
            Assert.Equal("2015_R9", Globals.MyOverallGlobals.savedORDVersion);
        }

        [Fact]
        public void checkforInitialDownload_only_when_both_metadata_files_hold_data()
        {
            Globals.MyOverallGlobals.defaultSyncDir = TempDir.Make();
            File.WriteAllText(Globals.MyOverallGlobals.defaultSyncDir + "FTPSyncMetaData.txt", "x");
            // Only FTPSyncMetaData.txt exists so far, so the check is false.
            Assert.False(Methods.checkforInitialDownload());

            // An empty FileSyncMetaData.txt still counts as holding no data.
            File.WriteAllText(Globals.MyOverallGlobals.defaultSyncDir + "FileSyncMetaData.txt", "");
            Assert.False(Methods.checkforInitialDownload());

            File.WriteAllText(Globals.MyOverallGlobals.defaultSyncDir + "FileSyncMetaData.txt", "x");
            Assert.True(Methods.checkforInitialDownload());
        }
    }
}
