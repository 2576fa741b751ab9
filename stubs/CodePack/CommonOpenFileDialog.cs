// Stand-in for WindowsAPICodePack's WindowsAPICodePack.Dialogs.CommonOpenFileDialog and
// CommonFileDialogResult (the package is not served here): the Windows folder picker, shown through
// WinForms' FolderBrowserDialog (which uses the same Vista-style common item dialog).
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Interop;
using Forms = System.Windows.Forms;

namespace WindowsAPICodePack.Dialogs
{
    public enum CommonFileDialogResult
    {
        Ok = 1,
        Cancel = 2
    }

    public sealed class CommonOpenFileDialog : IDisposable
    {
        private readonly Forms.FolderBrowserDialog _dialog = new Forms.FolderBrowserDialog();

        /// <summary>
        /// Callers always pick folders; this stand-in only has the folder picker.
        /// </summary>
        public bool IsFolderPicker { get; set; }

        public bool Multiselect { get; set; }

        /// <summary>The folder shown when InitialDirectory is not set.</summary>
        public string DefaultDirectory { get; set; }

        /// <summary>The folder the dialog opens at.</summary>
        public string InitialDirectory { get; set; }

        /// <summary>The (first) picked folder.</summary>
        public string FileName => _dialog.SelectedPath;

        /// <summary>All picked folders (one unless Multiselect).</summary>
        public IEnumerable<string> FileNames => _dialog.SelectedPaths;

        /// <summary>
        /// Shows the picker modal to owner (or to no window when owner is null) and says whether
        /// folders were picked.
        /// </summary>
        public CommonFileDialogResult ShowDialog(Window owner)
        {
            _dialog.Multiselect = Multiselect;
            _dialog.InitialDirectory = string.IsNullOrEmpty(InitialDirectory) ? DefaultDirectory ?? "" : InitialDirectory;
            Forms.DialogResult result = owner == null
                ? _dialog.ShowDialog()
                : _dialog.ShowDialog(new OwnerWindow(new WindowInteropHelper(owner).Handle));
            return result == Forms.DialogResult.OK ? CommonFileDialogResult.Ok : CommonFileDialogResult.Cancel;
        }

        public void Dispose()
        {
            _dialog.Dispose();
        }

        private sealed class OwnerWindow : Forms.IWin32Window
        {
            public OwnerWindow(IntPtr handle)
            {
                Handle = handle;
            }

            public IntPtr Handle { get; }
        }
    }
}
