using System;
using System.Collections.Generic;

namespace CONNECT_Installer_Local
{
    public enum runasTypes { Install, Update, Uninstall }

    /// <summary>
    /// Values shared by the pages, MainWindow and Methods. It names no WPF type, so Methods also
    /// runs where WPF is not there.
    /// </summary>
    public static class MyOverallGlobals
    {
        // The version of the sync tool that this installer carries.
        public static string newestVersion = "1.0.0";

        public static runasTypes runas = runasTypes.Install;

        public static bool defaultAgreement = false;
        public static bool defaultGAOptIn = false;

        // Each folder ends in \.
        private static readonly string programData = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
        public static string defaultInstallDir = Environment.GetFolderPath(Environment.SpecialFolder.ProgramFilesX86) + @"\NorleLor\WelroLia\";
        public static string defaultSyncDir = programData + @"\NorleLor\WelroLia\Sync\";
        public static string defaultWorkSpaceDir = programData + @"\NorleLor\CADD\WorkSpaces\";
        public static string defaultWorkSetDir = programData + @"\NorleLor\CADD\WorkSets\";
        public static bool defaultDefineCustom = false;
        public static string defaultCustomDir = "";
        public static bool defaultDefineOrg = false;
        public static string defaultOrgDir = "";

        public static bool defaultPurgeSync = false;
        public static bool defaultRemovecfg = false;

        // The sync tool's name for the newest standards.
        public static string defaultORDVersion = "Most_Current";
        public static List<Version> VersionList = new List<Version>();

        // One line for each step of the last install, update or uninstall.
        public static string strResults = "";
    }
}
