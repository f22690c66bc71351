/*
 * Reads and writes the installation record for the sync tool in the registry and carries out the
 * installer's three jobs: install, update and uninstall. readInstallState picks the mode and, for
 * an existing install, loads the recorded folders into MyOverallGlobals. The jobs then read those
 * same globals, which the pages may have changed in between. Each job runs its steps through
 * runStep, so every step adds one line to strResults and a failing step does not stop the later
 * ones.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using Microsoft.Win32;

namespace CONNECT_Installer_Local
{
    public class Methods
    {
        // The sync tool reads SyncFilesDir from this key (see its App.OnStartup).
        public const string registryKeyPath = @"SOFTWARE\NorleLor\CADD\Connect\OhioDOTCADDStandardsInstaller_Local";
        public const string cfgFileName = "SOLRIMEX.cfg";

        /// <summary>
        /// Every read, write and delete here goes through the 32-bit view of HKLM, so each one
        /// reaches the same key whatever the process's bitness.
        /// </summary>
        private static RegistryKey localMachine()
        {
            return RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry32);
        }

        /// <summary>
        /// No key means Install; a recorded version older than newestVersion means Update, else
        /// Uninstall. For those two the recorded folders become the defaults.
        /// </summary>
        public static void readInstallState()
        {
            using (RegistryKey key = localMachine().OpenSubKey(registryKeyPath))
            {
                if (key == null)
                {
                    MyOverallGlobals.runas = runasTypes.Install;
                    return;
                }
                // A key with no Version value counts as "0.0", which is older than any
                // newestVersion and so gives Update; "0.9" against "1.0.0" also gives Update, and
                // "1.0.0" gives Uninstall.
                string recordedVersion = (string)key.GetValue("Version", "0.0");
                if (new System.Version(recordedVersion) < new System.Version(MyOverallGlobals.newestVersion))
                    MyOverallGlobals.runas = runasTypes.Update;
                else
                    MyOverallGlobals.runas = runasTypes.Uninstall;
                MyOverallGlobals.defaultInstallDir = (string)key.GetValue("InstallDir", MyOverallGlobals.defaultInstallDir);
                MyOverallGlobals.defaultSyncDir = (string)key.GetValue("SyncFilesDir", MyOverallGlobals.defaultSyncDir);
                // CfgFile holds the folder followed by the cfg name, so cutting off the name's 12
                // characters leaves the folder with its trailing backslash: "D:\WS\SOLRIMEX.cfg"
                // becomes "D:\WS\".
                string cfgFile = (string)key.GetValue("CfgFile", MyOverallGlobals.defaultWorkSpaceDir + cfgFileName);
                MyOverallGlobals.defaultWorkSpaceDir = cfgFile.Substring(0, cfgFile.Length - cfgFileName.Length);
            }
        }

        // Runs one step and adds a line to strResults saying whether it worked; a failed step does
        // not stop the steps after it.
        private static bool runStep(string step, Action action)
        {
            // Any exception counts as a failed step; its message goes into the result line and
            // false is returned.
            try
            {
                action();
                MyOverallGlobals.strResults += step + ": Succeeded" + Environment.NewLine;
                return true;
            }
            catch (Exception e)
            {
                MyOverallGlobals.strResults += step + ": FAILED, " + e.Message + Environment.NewLine;
                return false;
            }
        }

        // WelroLia.exe, its .config and the libraries it loads stand beside the installer.
        private static void copyProgramFiles()
        {
            string source = AppDomain.CurrentDomain.BaseDirectory;
            Directory.CreateDirectory(MyOverallGlobals.defaultInstallDir);
            // Every *.dll beside the installer is copied along with the exe and its config.
            // Overwriting is on, so an update replaces files that are already there, and the
            // destination name is built by plain concatenation, which needs the trailing
            // backslash.
            foreach (string file in Directory.GetFiles(source, "*.dll").Concat(new[] { Path.Combine(source, "WelroLia.exe"), Path.Combine(source, "WelroLia.exe.config") }))
                File.Copy(file, MyOverallGlobals.defaultInstallDir + Path.GetFileName(file), true);
        }

        /// <summary>
        /// Returns the text of strResults, one line per step, for the results page to show.
        /// </summary>
        public static string install()
        {
            MyOverallGlobals.strResults = "";
            // A typed folder ends with a backslash, as the browse buttons' folders do.
            Func<string, string> endSlash = dir => dir.EndsWith(@"\") ? dir : dir + @"\";
            // The normalising has to come before the steps, because each one builds its paths by
            // appending file names: "C:\Prog" becomes "C:\Prog\".
            MyOverallGlobals.defaultInstallDir = endSlash(MyOverallGlobals.defaultInstallDir);
            MyOverallGlobals.defaultSyncDir = endSlash(MyOverallGlobals.defaultSyncDir);
            MyOverallGlobals.defaultWorkSpaceDir = endSlash(MyOverallGlobals.defaultWorkSpaceDir);
            MyOverallGlobals.defaultWorkSetDir = endSlash(MyOverallGlobals.defaultWorkSetDir);
            // The registry step comes last, but it still runs when earlier steps fail, so the key
            // can record folders whose files were not written.
            runStep("Install the sync tool into " + MyOverallGlobals.defaultInstallDir, copyProgramFiles);
            // SetUpInfo.txt in the sync tool's own form, so that it starts already set up.
            runStep("Write SetUpInfo.txt into " + MyOverallGlobals.defaultSyncDir, () =>
            {
                Directory.CreateDirectory(MyOverallGlobals.defaultSyncDir);
                string[] setupFile = {
                                        "WorkSpaceDir=" + MyOverallGlobals.defaultWorkSpaceDir,
                                        "WorkSetDir=" + MyOverallGlobals.defaultWorkSetDir,
                                        "ORDVersion=" + MyOverallGlobals.defaultORDVersion
                                     };
                File.WriteAllLines(MyOverallGlobals.defaultSyncDir + "SetUpInfo.txt", setupFile, Encoding.UTF8);
            });
            runStep("Write the configuration file " + MyOverallGlobals.defaultWorkSpaceDir + cfgFileName, () =>
            {
                Directory.CreateDirectory(MyOverallGlobals.defaultWorkSpaceDir);
                StringBuilder cfg = new StringBuilder();
                cfg.AppendLine("WorkSpaceDir=" + MyOverallGlobals.defaultWorkSpaceDir);
                cfg.AppendLine("WorkSetDir=" + MyOverallGlobals.defaultWorkSetDir);
                // CustomDir and OrgDir lines are written only when their boxes are ticked; a
                // folder filled in without its tick is left out.
                if (MyOverallGlobals.defaultDefineCustom)
                    cfg.AppendLine("CustomDir=" + MyOverallGlobals.defaultCustomDir);
                if (MyOverallGlobals.defaultDefineOrg)
                    cfg.AppendLine("OrgDir=" + MyOverallGlobals.defaultOrgDir);
                File.WriteAllText(MyOverallGlobals.defaultWorkSpaceDir + cfgFileName, cfg.ToString());
            });
            runStep("Record the installation in the registry", () =>
            {
                using (RegistryKey key = localMachine().CreateSubKey(registryKeyPath))
                {
                    key.SetValue("SyncFilesDir", MyOverallGlobals.defaultSyncDir);
                    key.SetValue("InstallDir", MyOverallGlobals.defaultInstallDir);
                    key.SetValue("CfgFile", MyOverallGlobals.defaultWorkSpaceDir + cfgFileName);
                    // The bool is stored as its text, "True" or "False".
                    key.SetValue("GAOptIn", MyOverallGlobals.defaultGAOptIn.ToString());
                    key.SetValue("Version", MyOverallGlobals.newestVersion);
                }
            });
            return MyOverallGlobals.strResults;
        }

        /// <summary>
        /// Only the program files and the version are refreshed; the folders come from what
        /// readInstallState loaded. The &amp;= keeps the later step running even after a failure,
        /// and the result is true only if both steps worked.
        /// </summary>
        public static bool update()
        {
            MyOverallGlobals.strResults = "";
            bool result = runStep("Update the sync tool in " + MyOverallGlobals.defaultInstallDir, copyProgramFiles);
            result &= runStep("Record version " + MyOverallGlobals.newestVersion + " in the registry", () =>
            {
                using (RegistryKey key = localMachine().CreateSubKey(registryKeyPath))
                    key.SetValue("Version", MyOverallGlobals.newestVersion);
            });
            return result;
        }

        /// <summary>
        /// Deletes the install folder and the registry key; the sync folder and the cfg file go
        /// only when their flags are set.
        /// </summary>
        public static bool uninstall()
        {
            MyOverallGlobals.strResults = "";
            bool result = runStep("Delete " + MyOverallGlobals.defaultInstallDir, () => Directory.Delete(MyOverallGlobals.defaultInstallDir, true));
            if (MyOverallGlobals.defaultPurgeSync)
                result &= runStep("Delete the sync folder " + MyOverallGlobals.defaultSyncDir, () => Directory.Delete(MyOverallGlobals.defaultSyncDir, true));
            if (MyOverallGlobals.defaultRemovecfg)
                result &= runStep("Delete " + MyOverallGlobals.defaultWorkSpaceDir + cfgFileName, () => File.Delete(MyOverallGlobals.defaultWorkSpaceDir + cfgFileName));
            // If the key is already missing, this step reports FAILED, and uninstall returns
            // false.
            result &= runStep("Remove the installation from the registry", () => localMachine().DeleteSubKeyTree(registryKeyPath));
            return result;
        }
    }
}
