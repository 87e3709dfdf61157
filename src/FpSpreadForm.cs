/*
 * Hosts a spreadsheet designer whose open action is suppressed and whose save and apply actions
 * both run SaveChanges. A caller first sets the destination with reloadZipEntry or reloadFilePath.
 * SaveChanges then writes the sheet either into an entry of a password-protected zip archive or to
 * a plain file. In archive mode it also re-extracts the entry to trim its XML, may regenerate a
 * matching json entry, and keeps a rotating set of .bak copies. The outcome is shown to the user
 * as a success or error message key.
 */
namespace InterfaceShared
{
    using DataShared;
    using FarPoint.Win.Spread;
    using FarPoint.Win.Spread.Design;
    using FarPointHelper;
    using Helper;
    using Ionic.Zip;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Drawing;
    using System.IO;
    using System.Linq;
    using Utilities;
    using Utilities.Diagnostic;
    using System.Windows.Forms;

    public class FpSpreadForm : DesignerMain
    {
        private string _passCode;
        private string _zipFileEntry;
        private string _zipFile;
        private string _backupDirectory;
        /// <summary>
        /// Set only by reloadFilePath; in archive mode it is used only when the entry cannot be
        /// found again after saving.
        /// </summary>
        private string _filePath;
        private IContainer components;

        public FpSpreadForm()
        {
            InitializeComponent();
            // Each constructor wires the same three handlers after InitializeComponent, so every
            // designer save or apply goes through SaveChanges.
            Open += new Open(OnOpenEventHandlerRevised);
            Save += new Save(OnSaveEventHandlerRevised);
            Applying += new EventHandler(OnApplyingEventHandlerRevised);
        }

        public FpSpreadForm(object control) : base(control)
        {
            InitializeComponent();
            Open += new Open(OnOpenEventHandlerRevised);
            Save += new Save(OnSaveEventHandlerRevised);
            Applying += new EventHandler(OnApplyingEventHandlerRevised);
        }

        public FpSpreadForm(object control, object designer) : base(control, designer)
        {
            InitializeComponent();
            Open += new Open(OnOpenEventHandlerRevised);
            Save += new Save(OnSaveEventHandlerRevised);
            Applying += new EventHandler(OnApplyingEventHandlerRevised);
        }

        /// <summary>
        /// Archive mode applies when a zip entry was set by reloadZipEntry. Otherwise the sheet
        /// goes to the plain path set by reloadFilePath. Any exception is logged and reported as
        /// err_filesaved, and so is a save that writes nothing.
        /// </summary>
        private void SaveChanges()
        {
            // An empty message at the end means success; every error path stores the err_filesaved
            // key here.
            string message = string.Empty;
            try {
                // The spread is unprotected before any write, and this method does not protect it
                // again.
                SheetViewHelper.UnprotectSpread(Spread);
                if (this._zipFileEntry != null) {
                    bool saved = false;
                    // Without an archive path, saved stays false and the error key is reported.
                    if (this._zipFile != null) {
                        using (ZipFile file = new ZipFile(this._zipFile)) {
                            MemoryStream stream = new MemoryStream();
                            // If Spread.Save returns false, the archive is opened but not updated,
                            // and saved stays false.
                            if (Spread.Save(stream, SaveXMLOptions.None)) {
                                stream.Seek(0L, SeekOrigin.Begin);
                                // The password is set before UpdateEntry so that the rewritten
                                // entry is encrypted with it.
                                file.Password = this._passCode;
                                file.UpdateEntry(this._zipFileEntry, stream);
                                file.Save();
                                saved = true;
                            }
                        }
                    }
                    if (saved)
                    {
                        // The entry is looked up again in the saved archive, then extracted,
                        // trimmed and written back, so the stored XML is the trimmed form.
                        ZipEntry entry = ZipHelper.FileExist(this._zipFileEntry, this._zipFile);
                        if (entry != null)
                        {
                            string newFilePath = ZipHelper.ExtractFile(this._zipFile, entry.FileName, this._passCode, null);
                            SheetViewHelper.TrimXMLFile(newFilePath);
                            ZipHelper.updateZipFileEntry(this._zipFile, entry.FileName, newFilePath, this._passCode, true);
                        }
                        else
                        {
                            // Fallback when the entry is not found after saving: the sheet is
                            // written to the plain path instead, if one was set.
                            if (this._filePath == null)
                            {
                                return;
                            }
                            Spread.Save(this._filePath, SaveXMLOptions.None);
                            SheetViewHelper.TrimXMLFile(this._filePath);
                        }
                        if (entry != null)
                        {
                            // A second extracted copy serves as the source for the json conversion
                            // and the backup, and is deleted at the end.
                            string newFile = ZipHelper.ExtractFile(this._zipFile, this._zipFileEntry, this._passCode, null);
                            // The companion entry has the same path with a .json extension, e.g. a
                            // Sheet1.xml entry pairs with Sheet1.json.
                            ZipEntry jsonEntry = ZipHelper.FileExist(Path.ChangeExtension(this._zipFileEntry, "json"), this._zipFile);
                            if (jsonEntry != null)
                            {
                                Dictionary<string, List<string>> refDic = ConverterData.GetRefDic();
                                string fileName = Path.GetFileName(this._zipFileEntry);
                                // The reference map is keyed by the entry's bare file name, and
                                // the json entry is regenerated only when both that entry and the
                                // key exist.
                                if (refDic.ContainsKey(fileName))
                                {
                                    string folder = Path.GetDirectoryName(newFile);
                                    if (TableHelper.ConvertJsonFile(newFile, refDic[fileName], folder))
                                    {
                                        // The converted file is read from next to the extracted
                                        // copy, under the same name with a .json extension.
                                        string path = Path.ChangeExtension(newFile, "json");
                                        ZipHelper.updateZipFileEntry(this._zipFile, jsonEntry.FileName, path, this._passCode, true);
                                    }
                                }
                            }
                            if (this._backupDirectory != null)
                            {
                                string entryName = Path.GetFileNameWithoutExtension(this._zipFileEntry);
                                // Pruning runs only if the directory already exists; otherwise the
                                // directory is created just before the copy.
                                if (Directory.Exists(this._backupDirectory))
                                {
                                    List<string> backupFiles = 
                                        Directory.GetFiles(this._backupDirectory, "*.bak").ToList();
                                    // The loop walks backwards so that RemoveAt does not shift
                                    // items not yet visited. It keeps only files whose name before
                                    // the first bak_bak equals the entry name, e.g. for entry
                                    // Sheet1 it keeps Sheet1bak_bak…bak and drops
                                    // Sheet10bak_bak…bak.
                                    for (int i = backupFiles.Count - 1; i >= 0; i--)
                                    {
                                        string item = backupFiles[i];
                                        if (item.Contains("bak_bak"))
                                        {
                                            if (Path.GetFileName(item).Split(new string[] { "bak_bak" }, StringSplitOptions.RemoveEmptyEntries)[0] != entryName)
                                            {
                                                backupFiles.RemoveAt(i);
                                            }
                                        }
                                        else
                                        {
                                            backupFiles.RemoveAt(i);
                                        }
                                    }
                                    // Ordering is by last access time, oldest first, so deleting
                                    // from the front keeps the ten most recent backups.
                                    backupFiles = 
                                        (from a in backupFiles
                                         orderby new FileInfo(a).LastAccessTime
                                         select a).ToList();
                                    // Pruning happens before the new backup is written, so after
                                    // the copy up to eleven backups of this entry can exist.
                                    if (backupFiles.Count > 10)
                                    {
                                        do
                                        {
                                            File.Delete(backupFiles[0]);
                                            backupFiles.RemoveAt(0);
                                        }
                                        while (backupFiles.Count > 10);
                                    }
                                }
                                DateTime now = DateTime.Now;
                                // The separators are stripped, leaving 14 digits in 24-hour form.
                                // For entry Sheet1 the backup name is Sheet1bak_bak followed by 14
                                // digits and .bak, which the filter above matches.
                                string backupSuffix = now.ToString("yyyy/MM/dd HH:mm:ss");
                                backupSuffix = backupSuffix.Replace("/", "");
                                backupSuffix = backupSuffix.Replace(":", "");
                                backupSuffix = backupSuffix.Replace(" ", "");
                                backupSuffix = backupSuffix + ".bak";
                                string destFileName = Path.Combine(this._backupDirectory, entryName + "bak_bak" + backupSuffix);
                                if (!Directory.Exists(this._backupDirectory))
                                {
                                    Directory.CreateDirectory(this._backupDirectory);
                                }
                                FileInfo info = new FileInfo(newFile);
                                // Overwrite is enabled, so two saves within the same second share
                                // one name and the later copy replaces the earlier.
                                info.CopyTo(destFileName, true);
                            }
                            if (File.Exists(newFile))
                            {
                                File.Delete(newFile);
                            }
                        }
                    }
                    else
                    {
                        // Reached when the archive path was missing or Spread.Save returned false.
                        message = "err_filesaved";
                    }
                }
                else
                {
                    // Plain-file mode, used when no zip entry was set.
                    if (this._filePath == null)
                    {
                        message = "err_filesaved";
                        return;
                    }
                    Spread.Save(this._filePath, SaveXMLOptions.None);
                    SheetViewHelper.TrimXMLFile(this._filePath);
                }
            } catch (Exception exception) {
                message = "err_filesaved";
                // The exception is logged and swallowed, so the caller sees only the error
                // message.
                new ErrorLogger(exception);
            } finally {
                if (message == "") {
                    MessageBoxUtil.GetDialogResult("success_filesaved", null);
                } else {
                    MessageBoxUtil.GetDialogResult(message, null);
                }
            }
        }

        /// <summary>
        /// Stores the archive destination, maximizes the window and titles it with the entry's file
        /// name; it does not clear _filePath.
        /// </summary>
        public void reloadZipEntry(
            string passCode, string zipFileEntry, string zipFile, string backupDirectory)
        {
            this._passCode = passCode;
            this._zipFileEntry = zipFileEntry;
            this._zipFile = zipFile;
            this._backupDirectory = backupDirectory;
            this.WindowState = FormWindowState.Maximized;
            this.Text = Path.GetFileName(zipFileEntry);
        }

        /// <summary>
        /// Does not clear the zip fields, so after an earlier reloadZipEntry call, archive mode
        /// still takes precedence in SaveChanges.
        /// </summary>
        public void reloadFilePath(string filePath)
        {
            this._filePath = filePath;
            this.WindowState = FormWindowState.Maximized;
            this.Text = Path.GetFileName(filePath);
        }

        private void OnOpenEventHandlerRevised(object sender, OpenArgs e)
        {
            // The designer's own open action is always cancelled.
            e.Cancel = true;
        }

        private void OnSaveEventHandlerRevised(object sender, SaveArgs e)
        {
            this.SaveChanges();
            // Cancel is set after SaveChanges so that the designer's own save does not run as
            // well.
            e.Cancel = true;
        }

        private void OnApplyingEventHandlerRevised(object sender, EventArgs e)
        {
            // Applying carries no cancel flag; it only triggers the same save.
            this.SaveChanges();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // FpSpreadForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(800, 450);
            this.Name = "FpSpreadForm";
            this.Text = "FpSpreadForm";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
