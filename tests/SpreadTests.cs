/*
 * Drives the spread editing dialog and the static helpers of Interface through xUnit facts, each
 * working in a fresh temp folder that the constructor creates and Dispose deletes. Fixture sheets
 * are built in memory by SheetBytes and written either as plain files or into a password-protected
 * zip by MakeZip. Entry and Sheet read the output back so tests can check what the dialog wrote.
 * Toolbar buttons are pressed through Click, which passes the message boxes that appear to
 * MessageBoxes.Answer and returns their texts, so each save is checked both by its message and by
 * the bytes on disk.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using DataShared;
using FarPoint.Win.Spread;
using Ionic.Zip;
using Newtonsoft.Json.Linq;
using Xunit;

namespace InterfaceShared.Tests
{
    public class SpreadTests : IDisposable
    {
        /// <summary>
        /// Expected message after each successful Save or Apply click; tests compare it against the
        /// whole list that Click returns.
        /// </summary>
        private const string Saved = "The file has been saved.";
        /// <summary>
        /// A new GUID per instance keeps each fact's folder apart, since xUnit builds one instance
        /// per fact.
        /// </summary>
        private readonly string _dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());

        public SpreadTests()
        {
            Directory.CreateDirectory(_dir);
        }

        public void Dispose()
        {
            // The recursive delete also removes zip files and backup folders that the dialog
            // created under the temp folder.
            Directory.Delete(_dir, true);
        }

        /// <summary>
        /// Builds a one-sheet spread whose top-left cell holds the given text and returns its saved
        /// XML bytes, used both as file content and as a zip entry.
        /// </summary>
        private static byte[] SheetBytes(string text)
        {
            var spread = new FpSpread();
            spread.Sheets[0].Cells[0, 0].Value = text;
            var stream = new MemoryStream();
            spread.Save(stream, SaveXMLOptions.None);
            return stream.ToArray();
        }

        /// <summary>
        /// Asserting that Open returns true makes malformed output fail here rather than later as a
        /// wrong cell value.
        /// </summary>
        private static SheetView Sheet(string xml)
        {
            var spread = new FpSpread();
            Assert.True(spread.Open(new MemoryStream(Encoding.UTF8.GetBytes(xml))));
            return spread.Sheets[0];
        }

        /// <summary>
        /// Clicks the named item on the form's first ToolStrip; an empty result list means no
        /// message box appeared.
        /// </summary>
        private static List<string> Click(FpSpreadForm form, string button)
        {
            return MessageBoxes.Answer(() => form.Controls.OfType<ToolStrip>().First().Items[button].PerformClick());
        }

        /// <summary>
        /// Both entries are encrypted with password "pw"; the name argument picks the entry names,
        /// so "Sample" yields Sample.xml and Sample.json.
        /// </summary>
        private string MakeZip(string name)
        {
            string path = Path.Combine(_dir, "data.zip");
            using (var zip = new ZipFile())
            {
                zip.Password = "pw";
                zip.AddEntry(name + ".xml", SheetBytes("old"));
                zip.AddEntry(name + ".json", "{}");
                zip.Save(path);
            }
            return path;
        }

        /// <summary>
        /// A null password on an encrypted entry throws here, which the zip test relies on.
        /// </summary>
        private static string Entry(string zip, string name, string password)
        {
            using (var file = ZipFile.Read(zip))
            using (var stream = new MemoryStream())
            {
                file[name].ExtractWithPassword(stream, password);
                // Reads from a new stream over the copied bytes because the extraction stream is
                // left positioned at its end.
                return new StreamReader(new MemoryStream(stream.ToArray())).ReadToEnd();
            }
        }

        [Fact]
        public void SpreadDialogFilePathSavesEditsTrimmedThroughSaveAndApply()
        {
            string path = Path.Combine(_dir, "Sample.xml");
            File.WriteAllBytes(path, SheetBytes("old"));
            using (var form = Interface.ShowSpreadDialogFilePath(path))
            {
                // Lets queued window messages run so the form finishes loading before the cell is
                // read.
                Application.DoEvents();
                Assert.Equal("old", form.Spread.ActiveSheet.Cells[0, 0].Text);
                form.Spread.ActiveSheet.Cells[0, 0].Value = "new";
                Assert.Equal(new[] { Saved }, Click(form, "Save"));
                string xml = File.ReadAllText(path);
                // Together these two checks show the XML was written without line breaks or
                // indentation.
                Assert.DoesNotContain("\n", xml);
                Assert.DoesNotContain("  ", xml);
                Assert.Equal("new", Sheet(xml).Cells[0, 0].Text);

                // Apply writes to the same path as Save, so the next read must show the newer
                // value.
                form.Spread.ActiveSheet.Cells[0, 0].Value = "applied";
                Assert.Equal(new[] { Saved }, Click(form, "Apply"));
                Assert.Equal("applied", Sheet(File.ReadAllText(path)).Cells[0, 0].Text);

                // Open is cancelled: a file dialog would be recorded and closed here.
                var open = Application.OpenForms.Cast<Form>().ToList();
                var dialogs = new List<string>();
                // Every 50 ms the tick closes any form absent from the snapshot, so a modal dialog
                // cannot block the click forever.
                using (var timer = new Timer { Interval = 50 })
                {
                    timer.Tick += (s, e) => Application.OpenForms.Cast<Form>().Except(open).ToList()
                        .ForEach(f => { dialogs.Add(f.GetType().Name); f.Close(); });
                    timer.Start();
                    Assert.Empty(Click(form, "Open"));
                }
                Assert.Empty(dialogs);
            }
        }

        [Fact]
        public void SpreadDialogReportsSavesThatFailOrWriteNothingAndRejectsUnreadableFiles()
        {
            string path = Path.Combine(_dir, "Sample.xml");
            File.WriteAllBytes(path, SheetBytes("old"));
            // The log lies next to the test assembly; its length before the failing saves is
            // compared afterward to show that they were logged.
            string log = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ErrorLog.txt");
            long before = File.Exists(log) ? new FileInfo(log).Length : 0;
            using (var form = Interface.ShowSpreadDialogFilePath(path))
            {
                // A directory, then null, then a zip entry with no zip path give three targets
                // whose saves must each report failure.
                form.reloadFilePath(_dir);
                Assert.Equal(new[] { "The file could not be saved." }, Click(form, "Save"));
                form.reloadFilePath(null);
                Assert.Equal(new[] { "The file could not be saved." }, Click(form, "Save"));
                form.reloadZipEntry("pw", "Sample.xml", null, null);
                Assert.Equal(new[] { "The file could not be saved." }, Click(form, "Save"));
            }
            // Only growth is checked, so the log may already hold text from earlier runs.
            Assert.True(new FileInfo(log).Length > before);

            // A file that is not spread XML and a path that does not exist must both make the
            // factory return null instead of a form.
            File.WriteAllText(path, "not a sheet");
            Assert.Null(Interface.ShowSpreadDialogFilePath(path));
            Assert.Null(Interface.ShowSpreadDialogFilePath(Path.Combine(_dir, "missing.xml")));
        }

        [Fact]
        public void SpreadDialogZipEntrySavesEncryptedTrimmedEntryWithJsonAndBackup()
        {
            string zip = MakeZip("Sample");
            string backup = Path.Combine(_dir, "backup");
            // The backup folder does not exist yet; the asserts below expect the save to create it
            // holding exactly one file.
            using (var form = Interface.ShowSpreadDialogZipEntry("Sample.xml", zip, "pw", backup))
            {
                Assert.Equal("old", form.Spread.ActiveSheet.Cells[0, 0].Text);
                // Editing row 1, column 2 lets the JSON check below show that the export covers
                // cells beyond the original one.
                form.Spread.ActiveSheet.Cells[1, 2].Value = "edited";
                Assert.Equal(new[] { Saved }, Click(form, "Save"));
            }
            // Reading without a password must throw, showing the rewritten entry is still
            // encrypted.
            Assert.Throws<BadPasswordException>(() => Entry(zip, "Sample.xml", null));
            string xml = Entry(zip, "Sample.xml", "pw");
            Assert.DoesNotContain("\n", xml);
            Assert.Equal("edited", Sheet(xml).Cells[1, 2].Text);
            // The JSON holds rows of cell texts keyed by sheet name, so json["Sheet1"][1][2] is
            // row 1, column 2.
            var json = JObject.Parse(Entry(zip, "Sample.json", "pw"));
            Assert.Equal("old", (string)json["Sheet1"][0][0]);
            Assert.Equal("edited", (string)json["Sheet1"][1][2]);
            // The expected name is the entry name, "bak_bak", a 14-digit stamp and ".bak"; Single
            // also shows only one backup was written.
            Assert.Matches(@"^Samplebak_bak\d{14}\.bak$", Path.GetFileName(Directory.GetFiles(backup).Single()));
            // An entry name not in the zip gives null rather than an empty form.
            Assert.Null(Interface.ShowSpreadDialogZipEntry("Missing.xml", zip, "pw"));
            // ZipCrypto lets about one wrong password in 256 past its check byte; those fail later.
            Assert.All(Enumerable.Range(0, 2000), i => Assert.Null(Interface.ShowSpreadDialogZipEntry("Sample.xml", zip, "wrong" + i)));
        }

        [Fact]
        public void SpreadDialogZipEntryKeepsUnlistedJsonAndWritesNoBackupWithoutFolder()
        {
            // With an entry named Other and no backup folder, the save must still rewrite the XML
            // and leave Other.json as the original empty object.
            string zip = MakeZip("Other");
            using (var form = Interface.ShowSpreadDialogZipEntry("Other.xml", zip, "pw"))
            {
                form.Spread.ActiveSheet.Cells[0, 0].Value = "edited";
                Assert.Equal(new[] { Saved }, Click(form, "Save"));
            }
            Assert.Equal("edited", Sheet(Entry(zip, "Other.xml", "pw")).Cells[0, 0].Text);
            Assert.Equal("{}", Entry(zip, "Other.json", "pw"));
            // Only the zip may remain in the temp folder, showing that no backup or leftover
            // temporary file was written.
            Assert.Equal(new[] { zip }, Directory.GetFileSystemEntries(_dir));
        }

        [Fact]
        public void GetReportSheetsClonesRepSheetsOfVisibleSpreadsWithoutFormulas()
        {
            // report pairs grf_A with rep_A, noTwin has a grf sheet without a rep twin, and hidden
            // has the pair but is invisible; only report's rep_A is expected back.
            var report = new FpSpread();
            report.Sheets[0].SheetName = "grf_A";
            var rep = new SheetView("rep_A");
            rep.Cells[0, 0].Value = 5.0;
            // A formula on top of the value lets the test show the clone keeps the value 5 but
            // drops the formula.
            rep.Cells[0, 0].Formula = "B1+1";
            report.Sheets.Add(rep);
            var noTwin = new FpSpread();
            noTwin.Sheets[0].SheetName = "grf_B";
            var hidden = new FpSpread { Visible = false };
            hidden.Sheets[0].SheetName = "grf_A";
            hidden.Sheets.Add(new SheetView("rep_A"));

            var clone = Assert.Single(Interface.getReportSheets(new List<FpSpread> { noTwin, report, hidden }));
            Assert.Equal("rep_A", clone.SheetName);
            Assert.Equal("", clone.Cells[0, 0].Formula);
            Assert.Equal("5", clone.Cells[0, 0].Text);
            // The source sheet keeps its formula, so the method copies rather than altering its
            // input.
            Assert.Equal("B1+1", rep.Cells[0, 0].Formula);
        }

        [Fact]
        public void HasSpreadTurnOffSpreadAndPdfExportSetUp()
        {
            // With one hidden and one visible spread hasSpread is true, after turnOffSpread it is
            // false, and a null list gives false.
            var spreads = new List<FpSpread> { new FpSpread { Visible = false }, new FpSpread() };
            Assert.False(Interface.hasSpread(null));
            Assert.True(Interface.hasSpread(spreads));
            Interface.turnOffSpread(spreads);
            Assert.False(Interface.hasSpread(spreads));

            var spread = spreads[0];
            // A second sheet with zoom 2 checks that the PDF setup reaches every sheet and resets
            // zoom to 1.
            spread.Sheets.Add(new SheetView("Sheet2") { ZoomFactor = 2 });
            Interface.updatePDFExport(spread, "out.pdf");
            // The first sheet creates the PDF and the next appends to it, so both sheets land in
            // one file.
            Assert.Equal(new[] { PdfWriteMode.New, PdfWriteMode.Append }, spread.Sheets.Select(s => s.PrintInfo.PdfWriteMode).ToArray());
            Assert.All(spread.Sheets, s => Assert.True(s.ZoomFactor == 1 && s.PrintInfo.PrintToPdf
                && s.PrintInfo.PdfFileName == "out.pdf" && !s.PrintInfo.Preview));
        }

        [Fact]
        public void UpdateDropDownListsTaggedHeaderColumnsInPlaceOfTemplate()
        {
            // Six columns with the first frozen; tags cover columns 0 to 4, header text only
            // columns 0 to 3, and column 2 is hidden below.
            var sv = new SheetView { ColumnCount = 6, FrozenColumnCount = 1 };
            string[] tags = { "frozen", "name", "date", "delproj_database", "note" };
            for (int c = 0; c < tags.Length; c++)
            {
                sv.Columns[c].Tag = tags[c];
                if (c < 4)
                    sv.ColumnHeader.Cells[0, c].Value = "H" + c;
            }
            sv.Columns[2].Visible = false;
            using (var btn = new ToolStripDropDownButton())
            {
                // The template item must be replaced by the items that updateDropDown builds, not
                // kept beside them.
                btn.DropDownItems.Add(new ToolStripMenuItem("template"));
                Interface.updateDropDown(sv, btn);
                // Only columns 1 and 2 are listed; columns 0, 3, 4 and 5 are left out. Each item
                // shows the header text, carries the column tag and is checked when the column is
                // visible.
                Assert.Equal(new[] { "H1 name True", "H2 date False" },
                    btn.DropDownItems.Cast<ToolStripMenuItem>().Select(i => $"{i.Text} {i.Tag} {i.Checked}"));
            }
        }

        [Fact]
        public void InitializeLanguageCBListsLanguagesByRoleThenScheme()
        {
            // The combo box sits on a shown form so its items and selected index behave as in a
            // live control.
            using (var form = new Form())
            {
                var cb = new ComboBox();
                form.Controls.Add(cb);
                form.Show();
                string Listed() => string.Join(",", cb.Items.Cast<CBData>().Select(d => d.Display));
                var english = new SchemeData { { SchemeData.Language, new List<string> { "English" } } };
                var chinese = new SchemeData { { SchemeData.Language, new List<string> { "Chinese" } } };

                // Each call replaces the list: superAdmin gets both languages, user with no scheme
                // gets none, no role shows the scheme's language, and with neither role nor scheme
                // the result is English with the first item selected.
                Interface.InitializeLanguageCB(english, "superAdmin", cb, LanguageEnum.UnDefine);
                Assert.Equal("English,Chinese", Listed());
                Interface.InitializeLanguageCB(null, "user", cb, LanguageEnum.English);
                Assert.Equal("", Listed());
                Interface.InitializeLanguageCB(english, null, cb, LanguageEnum.English);
                Assert.Equal("English", Listed());
                Interface.InitializeLanguageCB(null, null, cb, LanguageEnum.UnDefine);
                Assert.Equal("English", Listed());
                Assert.Equal(0, cb.SelectedIndex);
                Interface.InitializeLanguageCB(chinese, null, cb, LanguageEnum.Chinese);
                Assert.Equal("Chinese|0", Listed() + "|" + cb.SelectedIndex);
            }
        }

        [Fact]
        public void ChangeLanguageFormTranslatesControlsAndSheetsButNotUserText()
        {
            // Captions, sheet cells and headers, and a TextBox holding user input are set up; the
            // Chinese pass must translate all but the TextBox.
            var spread = new FpSpread();
            var sv = spread.Sheets[0];
            sv.Cells[0, 0].Value = "Search";
            sv.ColumnHeader.Cells[0, 1].Value = "Options";
            sv.Cells[1, 1].Value = "Find";
            // A bold cell shows that styled cells are translated too.
            sv.Cells[1, 1].Font = new Font(Control.DefaultFont, FontStyle.Bold);
            var panel = new Panel();
            panel.Controls.Add(spread);
            var label = new Label { Text = "Options" };
            var button = new Button { Text = "Find" };
            var textBox = new TextBox { Text = "Search" };
            using (var form = new Form { Text = "Options" })
            {
                form.Controls.AddRange(new Control[] { panel, label, button, textBox });
                form.Show();
                Application.DoEvents();
                string Texts() => string.Join(",", form.Text, label.Text, button.Text, textBox.Text,
                    sv.Cells[0, 0].Text, sv.ColumnHeader.Cells[0, 1].Text, sv.Cells[1, 1].Text);

                // The English pass leaves the English source strings unchanged, giving a baseline
                // before the Chinese pass.
                Interface.ChangeLanguageCtr(form, LanguageEnum.English);
                Assert.Equal("Options,Options,Find,Search,Search,Options,Find", Texts());
                Interface.ChangeLanguageForm(form, LanguageEnum.Chinese);
                // The TextBox keeps "Search" while the same word in cell A1 is translated, and the
                // spread is reached through the Panel that holds it.
                Assert.Equal("选项,选项,查找,Search,搜索,选项,查找", Texts());
            }
        }
    }
}
