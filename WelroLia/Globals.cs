using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Net.Http;

namespace WelroLia
{
    /// <summary>
    /// State shared by the windows and Methods. It names no WPF type, so the logic that rests on it
    /// also runs where WPF is not there.
    /// </summary>
    public class Globals
    {
        public static class MyOverallGlobals
        {
            // The standards server: every call reads "ftp://" + FTPDomain + FTPWorkSpaceLoc + a file name.
            public static string FTPDomain = "ftp.standards.example";
            public static string FTPWorkSpaceLoc = "/pub/CADD/CADDSync/SOLRIMEX/";

            // The sync folder comes from /SYNCFILESDIR= (passedSyncDir), else from the registry
            // (regSyncDir); each ends in \ and stays "" when it is not given.
            public static string defaultSyncDir = "";
            public static string passedSyncDir = "";
            public static string regSyncDir = "";
            public static bool isSilent = false;
            public static bool showSetup = false;

            // The lines of SetUpInfo.txt in the sync folder.
            public static string WorkSpaceDir = "";
            public static string WorkSetDir = "";
            public static string ORDVersion = "Most_Current";
            public static string savedORDVersion = "";

            public static string workerResult = "";
            public static List<string> logFile = new List<string>();

            public static List<Version> AvailableVersions = new List<Version>();
            public static ObservableCollection<Version> SelectableVersions = new ObservableCollection<Version>();

            public static List<StandardsItem> curFTPData = new List<StandardsItem>();
            public static List<StandardsItem> prevFTPData = new List<StandardsItem>();
            public static List<StandardsItem> curLocalData = new List<StandardsItem>();
            public static List<StandardsItem> prevLocalData = new List<StandardsItem>();
            // Shown by the main window: local changes that a sync reverts, and server changes it applies.
            public static ObservableCollection<StandardsItem> colLocalChanges = new ObservableCollection<StandardsItem>();
            public static ObservableCollection<StandardsItem> colFTPChanges = new ObservableCollection<StandardsItem>();

            // Analytics, handed to GAMethods.
            public static HttpClient client = new HttpClient();
            public static string googleVersion = "1";
            public static string googleTrackingID = "";
            public static string googleT = "event";
            public static string googleAppStandard = "SOLRIMEX";
            public static string AppName = "WelroLia";
            public static string AppVersion = "1.0";
        }
    }
}
