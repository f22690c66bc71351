/*
 * Drives the installer's Methods against temporary folders and the real registry key, then checks
 * the files, the cfg lines, the registry values and the per-step lines of strResults. Because the
 * state is static, each test depends on the constructor resetting the key, the folders and the
 * flags first.
 */
using System;
using System.IO;
using System.Linq;
using CONNECT_Installer_Local;
using Microsoft.Win32;
using Xunit;

namespace Tests
{
    // The installer's jobs through its Methods, as MainWindow's buttons and App call them. The
    // registry is Mono's (NOTES); each test removes the key it made.
    public class InstallerTests : IDisposable
    {
        private readonly string cfgFile;

        public InstallerTests()
        {
            // Starting with no key lets readInstallState report Install, and it stops one test's
            // record from deciding another test's mode.
            deleteKey();
            // Each folder is a subfolder that does not exist yet, so install has to create it; the
            // WorkSet folder is the fresh temp folder itself.
            MyOverallGlobals.defaultInstallDir = TempDir.Make() + @"Program\";
            MyOverallGlobals.defaultSyncDir = TempDir.Make() + @"Sync\";
            MyOverallGlobals.defaultWorkSpaceDir = TempDir.Make() + @"WorkSpace\";
            MyOverallGlobals.defaultWorkSetDir = TempDir.Make();
            // These flags are reset because an earlier test may have left them set.
            MyOverallGlobals.defaultDefineCustom = false;
            MyOverallGlobals.defaultDefineOrg = false;
            // Taken before any trimming; install adds the backslash back, so this path still
            // matches.
            cfgFile = MyOverallGlobals.defaultWorkSpaceDir + "SOLRIMEX.cfg";
        }

        public void Dispose()
        {
            deleteKey();
        }

        private static RegistryKey openKey()
        {
            return RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry32).OpenSubKey(Methods.registryKeyPath, true);
        }

        private static void deleteKey()
        {
            // Passing false makes a missing key a no-op rather than an error.
            RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry32).DeleteSubKeyTree(Methods.registryKeyPath, false);
        }

        [Fact]
        public void install_sets_up_the_sync_tool_and_records_it()
        {
            // Custom is ticked and Org is not, though both have folders, so the cfg should hold
            // only the CustomDir line.
            MyOverallGlobals.defaultDefineCustom = true;
            MyOverallGlobals.defaultCustomDir = @"C:\Custom\";
            MyOverallGlobals.defaultOrgDir = @"C:\Org\";
            // Folders typed without their trailing \ hold the files all the same.
            string installDir = MyOverallGlobals.defaultInstallDir;
            MyOverallGlobals.defaultInstallDir = installDir.TrimEnd('\\');
            MyOverallGlobals.defaultWorkSpaceDir = MyOverallGlobals.defaultWorkSpaceDir.TrimEnd('\\');

            string results = Methods.install();

            Assert.True(File.Exists(installDir + "WelroLia.exe"));
            // Any dll in the test's base folder is copied, WinSCP.dll among them.
            Assert.True(File.Exists(installDir + "WinSCP.dll"));
            // Only the keys and their order are compared, not the values.
            Assert.Equal(new[] { "WorkSpaceDir=", "WorkSetDir=", "ORDVersion=" }, File.ReadAllLines(MyOverallGlobals.defaultSyncDir + "SetUpInfo.txt").Select(l => l.Substring(0, l.IndexOf('=') + 1)));
            // The sync tool's own check reads the written folder, with the written ORDVersion
            // available to it as a version.
            WelroLia.Globals.MyOverallGlobals.AvailableVersions.Add(new WelroLia.Version("Most_Current", 0));
            Assert.True(WelroLia.Methods.verifySyncFiles(MyOverallGlobals.defaultSyncDir));
            Assert.Equal(MyOverallGlobals.defaultWorkSpaceDir, WelroLia.Globals.MyOverallGlobals.WorkSpaceDir);
            string[] cfg = File.ReadAllLines(cfgFile);
            Assert.Contains(@"CustomDir=C:\Custom\", cfg);
            Assert.DoesNotContain(cfg, l => l.StartsWith("OrgDir="));
            using (RegistryKey key = openKey())
            {
                Assert.Equal(MyOverallGlobals.defaultSyncDir, key.GetValue("SyncFilesDir"));
                Assert.Equal(MyOverallGlobals.newestVersion, key.GetValue("Version"));
            }
            string[] steps = results.Split(new[] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries);
            // install makes four runStep calls, so it should give four lines.
            Assert.Equal(4, steps.Length);
            Assert.All(steps, s => Assert.EndsWith(": Succeeded", s));
        }

        [Fact]
        public void a_failed_install_step_is_reported_and_the_others_still_run()
        {
            // A file stands where a folder is needed, so creating the install folder fails and
            // only the copy step should fail.
            string blocker = TempDir.Make() + "file";
            File.WriteAllText(blocker, "");
            MyOverallGlobals.defaultInstallDir = blocker + @"\Program\";

            string[] steps = Methods.install().Split(new[] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries);

            Assert.Contains("FAILED", steps[0]);
            Assert.All(steps.Skip(1), s => Assert.EndsWith(": Succeeded", s));
            Assert.True(File.Exists(MyOverallGlobals.defaultSyncDir + "SetUpInfo.txt"));
            Assert.True(File.Exists(cfgFile));
        }

        [Fact]
        public void the_start_picks_the_mode_from_the_recorded_installation()
        {
            Methods.readInstallState();
            Assert.Equal(runasTypes.Install, MyOverallGlobals.runas);

            Methods.install();
            string installDir = MyOverallGlobals.defaultInstallDir;
            string syncDir = MyOverallGlobals.defaultSyncDir;
            string workSpaceDir = MyOverallGlobals.defaultWorkSpaceDir;
            // Blanking the folders shows that the values asserted next came from the registry.
            MyOverallGlobals.defaultInstallDir = MyOverallGlobals.defaultSyncDir = MyOverallGlobals.defaultWorkSpaceDir = "";
            Methods.readInstallState();
            Assert.Equal(runasTypes.Uninstall, MyOverallGlobals.runas);
            Assert.Equal(new[] { installDir, syncDir, workSpaceDir }, new[] { MyOverallGlobals.defaultInstallDir, MyOverallGlobals.defaultSyncDir, MyOverallGlobals.defaultWorkSpaceDir });

            // "0.9" is older than newestVersion, so the mode turns to Update.
            using (RegistryKey key = openKey())
                key.SetValue("Version", "0.9");
            Methods.readInstallState();
            Assert.Equal(runasTypes.Update, MyOverallGlobals.runas);
        }

        [Fact]
        public void update_copies_the_program_again_and_records_the_new_version()
        {
            Methods.install();
            // The deleted exe has to reappear, which proves the copy ran again.
            File.Delete(MyOverallGlobals.defaultInstallDir + "WelroLia.exe");
            using (RegistryKey key = openKey())
                key.SetValue("Version", "0.9");

            Assert.True(Methods.update());

            Assert.True(File.Exists(MyOverallGlobals.defaultInstallDir + "WelroLia.exe"));
            using (RegistryKey key = openKey())
                Assert.Equal(MyOverallGlobals.newestVersion, key.GetValue("Version"));
        }

        /// <summary>
        /// Runs once with both boxes unticked and once with both ticked.
        /// </summary>
        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void uninstall_removes_the_sync_folder_and_cfg_only_when_ticked(bool ticked)
        {
            Methods.install();
            MyOverallGlobals.defaultPurgeSync = ticked;
            MyOverallGlobals.defaultRemovecfg = ticked;

            Assert.True(Methods.uninstall());

            Assert.False(Directory.Exists(MyOverallGlobals.defaultInstallDir));
            // OpenSubKey returns null for a key that no longer exists.
            Assert.Null(openKey());
            Assert.Equal(!ticked, Directory.Exists(MyOverallGlobals.defaultSyncDir));
            Assert.Equal(!ticked, File.Exists(cfgFile));
        }
    }
}
