// Small stand-in for Ookii.Dialogs (namespace Ookii.Dialogs.Wpf), which no registry here serves.
// Only what OblaVik uses: VistaFolderBrowserDialog, handed on to the WinForms FolderBrowserDialog.
using System.Windows.Forms;

namespace Ookii.Dialogs.Wpf
{
    public class VistaFolderBrowserDialog
    {
        public string Description { get; set; } = "";

        /// <summary>
        /// The WinForms dialog has a fixed title and shows the description inside it instead.
        /// </summary>
        public bool UseDescriptionForTitle { get; set; }

        public bool ShowNewFolderButton { get; set; } = true;

        public string SelectedPath { get; set; } = "";

        /// <summary>
        /// True when the user chose a folder (then in SelectedPath), false when cancelled.
        /// </summary>
        public bool? ShowDialog()
        {
            using (var dialog = new FolderBrowserDialog()
            {
                Description = Description,
                ShowNewFolderButton = ShowNewFolderButton,
                SelectedPath = SelectedPath
            })
            {
                if (dialog.ShowDialog() != DialogResult.OK) return false;
                SelectedPath = dialog.SelectedPath;
                return true;
            }
        }
    }
}
