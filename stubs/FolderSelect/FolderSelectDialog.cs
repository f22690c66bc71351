// Stand-in for the FolderSelect library that both programs use: a folder picker with the members
// they call, over Windows Forms' FolderBrowserDialog.
using System;
using System.Windows.Forms;

namespace FolderSelect
{
    public class FolderSelectDialog
    {
        public string Title { get; set; }
        public string InitialDirectory { get; set; }
        // The chosen folder.
        public string FileName { get; private set; }

        // True when a folder was chosen.
        public bool ShowDialog(IntPtr owner)
        {
            using (FolderBrowserDialog dialog = new FolderBrowserDialog())
            {
                dialog.Description = Title;
                dialog.SelectedPath = InitialDirectory ?? "";
                if (dialog.ShowDialog(new OwnerWindow { Handle = owner }) != DialogResult.OK)
                    return false;
                FileName = dialog.SelectedPath;
                return true;
            }
        }

        private class OwnerWindow : IWin32Window
        {
            public IntPtr Handle { get; set; }
        }
    }
}
