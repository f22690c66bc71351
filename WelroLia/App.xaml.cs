/*
 * Sets up the app at startup: it loads the list of versions, reads switches from the raw command
 * line, and picks a sync folder from an argument, then the registry, or else marks setup as
 * needed. It then either runs a sync or first download with no window and exits with a result
 * code, or opens the main window.
 */
using System;
using System.Linq;
using System.Windows;
using Microsoft.Win32;

namespace WelroLia
{
    public partial class App : Application
    {
        #region CodeFromStackOverFlow
        /// <summary>
        /// Each space outside double quotes becomes a newline, and the text is then split on
        /// newlines, so quotes stay in the pieces, e.g. a "b c" gives a and "b c". Each extra space
        /// gives an empty piece.
        /// </summary>
        public static String[] ParseArguments(String commandLine)
        {
            char[] parmChars = commandLine.ToCharArray();
            bool inQuote = false;
            for (int index = 0; index < parmChars.Length; index++)
            {
                if (parmChars[index] == '"')
                    inQuote = !inQuote;
                if (!inQuote && parmChars[index] == ' ')
                    parmChars[index] = '\n';
            }
            return (new string(parmChars)).Split('\n');
        }

        public static String[] GetCommandlineArgs()
        {
            String[] parsedArgs = ParseArguments(Environment.CommandLine);
            // The first piece is the program path and is dropped. Split always returns at least
            // one piece, so the array length is never negative.
            String[] parms = new String[parsedArgs.Length - 1];
            Array.Copy(parsedArgs, 1, parms, 0, parms.Length);
            for (int i = 0; i < parms.Length; i++)
            {
                parms[i] = parms[i].Replace("\"", "");
            }
            return parms;
        }
        #endregion
        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);

            // The process ends only when Shutdown is called, as the silent paths below do.
            this.ShutdownMode = ShutdownMode.OnExplicitShutdown;

            bool foundAvailableVersions = Methods.getAvailableVersions("ftp://" + Globals.MyOverallGlobals.FTPDomain + Globals.MyOverallGlobals.FTPWorkSpaceLoc + "AvailableVersions.txt");
            if (!foundAvailableVersions)
            {
                // If the list can't be fetched, one entry is added so the version list is never
                // left empty.
                Globals.MyOverallGlobals.AvailableVersions.Add(new Version { DisplayVersion = "Most_Current", VersionNum = 0 });
            }

            string[] commandlineArgs = GetCommandlineArgs();

            foreach (string commandlineArg in commandlineArgs)
            {
                // The match ignores case and finds the switch anywhere in an argument.
                if (commandlineArg.ToUpper().Contains("/SILENT"))
                {
                    Globals.MyOverallGlobals.isSilent = true;
                }

                if (commandlineArg.ToUpper().Contains("/SYNCFILESDIR="))
                {
                    // This requires a value after the prefix, so the last-character check below
                    // always has a character to read.
                    if (commandlineArg.Length > "/SYNCFILESDIR=".Length)
                    {
                        Globals.MyOverallGlobals.passedSyncDir = commandlineArg.Substring("/SYNCFILESDIR=".Length);
                        if (Globals.MyOverallGlobals.passedSyncDir.Substring(Globals.MyOverallGlobals.passedSyncDir.Length - 1, 1) == @"\")
                        {

                        }
                        else
                        {
                            // For example, /syncfilesdir=D:\Sync becomes D:\Sync\, which gives the
                            // folder a trailing backslash.
                            Globals.MyOverallGlobals.passedSyncDir = Globals.MyOverallGlobals.passedSyncDir + @"\";
                        }
                    }
                }
            }

            if (Globals.MyOverallGlobals.passedSyncDir == "")
            {
                try
                {
                    // The 32-bit registry view is read. If the key is missing, OpenSubKey returns
                    // null and the next call throws; the empty catch then leaves regSyncDir as it
                    // was.
                    RegistryKey softwareKey = Microsoft.Win32.RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry32).OpenSubKey("SOFTWARE\\NorleLor\\CADD\\Connect\\OhioDOTCADDStandardsInstaller_Local");
                    Globals.MyOverallGlobals.regSyncDir = (string)softwareKey.GetValue("SyncFilesDir", "");
                    softwareKey.Close();

                }
                catch
                {

                }
            }

            // The command-line folder wins over the registry one. If neither is set, setup is
            // required.
            if (Globals.MyOverallGlobals.passedSyncDir != "")
            {
                Globals.MyOverallGlobals.defaultSyncDir = Globals.MyOverallGlobals.passedSyncDir;
            }
            else if (Globals.MyOverallGlobals.regSyncDir != "")
            {
                Globals.MyOverallGlobals.defaultSyncDir = Globals.MyOverallGlobals.regSyncDir;
            }
            else
            {
                Globals.MyOverallGlobals.showSetup = true;
                Globals.MyOverallGlobals.defaultSyncDir = "";
            }


            // Setup is also forced when the chosen folder fails verification, even if a folder was
            // given.
            if (Methods.verifySyncFiles(Globals.MyOverallGlobals.defaultSyncDir) == true)
            {

            }
            else
            {
                Globals.MyOverallGlobals.showSetup = true;
            }
            


            if (Globals.MyOverallGlobals.isSilent == true)
            {
                //The Following will run the tool without the visual interface ONLY if the applicaton is already completly Setup

                if (Globals.MyOverallGlobals.showSetup == true)
                {
                    // Exit code 1 means setup is needed, since silent mode can't show the setup
                    // screen.
                    Shutdown(1);
                }
                else
                {
                    // True means the first download is already done, so only an update runs. The
                    // exit code is 0 when the job worked, else 1.
                    if (Methods.checkforInitialDownload() == true)
                    {
                        Shutdown(Methods.runSync(null) ? 0 : 1);
                    }
                    else
                    {
                        Shutdown(Methods.runintialDownload(null) ? 0 : 1);
                    }

                }
            }
            else
            {
                // The main window is loaded only in interactive mode.
                this.StartupUri = new Uri("MainWindow.xaml", UriKind.Relative);
            }

        }
    }
}
