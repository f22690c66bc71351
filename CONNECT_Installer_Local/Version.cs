/*
 * Holds a version twice, as display text and as a number.
 */
using System;

namespace CONNECT_Installer_Local
{
    public class Version
    {
        public string DisplayVersion { get; set; }
        public double VersionNum { get; set; }
    }
}
