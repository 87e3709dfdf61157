/*
 * Builds one window from the library's controls and runs it as the application's message loop. The
 * form goes through Interface.UpdateForm before any control is added. The controls are stacked top
 * to bottom in a flow panel that fills the form, and the button opens Sample.xml in the
 * spreadsheet editor.
 */
namespace InterfaceShared.Example
{
    using InterfaceShared.Controls;
    using System;
    using System.IO;
    using System.Windows.Forms;

    /// <summary>
    /// A caller's window: the library's date, page and group controls on a FormTemplate, and a
    /// button that opens the sample sheet in the spreadsheet editor.
    /// </summary>
    public static class Program
    {
        /// <summary>
        /// Windows Forms and the dialogs it opens need a single-threaded apartment on the UI
        /// thread.
        /// </summary>
        [STAThread]
        public static void Main()
        {
            Application.EnableVisualStyles();

            var form = new FormTemplate { Text = "InterfaceShared Example", Width = 560, Height = 520 };
            Interface.UpdateForm(form);

            var dateRange = new DateRangeControl();
            dateRange.SetLimit("Month");
            var totalPage = new TotalPageControl();
            totalPage.SetMaxPage(1000);

            var groupBox = new GroupBoxEx { Text = "Options", BorderColor = System.Drawing.Color.SteelBlue, TextColor = System.Drawing.Color.SteelBlue, Width = 500, Height = 60 };
            var openButton = new Button { Text = "Open Spreadsheet", AutoSize = true, Left = 12, Top = 22 };
            // The path is built from the program's base directory rather than the working
            // directory, so the sample is found however the program is started.
            openButton.Click += (sender, e) =>
                Interface.ShowSpreadDialogFilePath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Sample.xml"));
            groupBox.Controls.Add(openButton);

            var layout = new FlowLayoutPanel { Dock = DockStyle.Fill, FlowDirection = FlowDirection.TopDown, Padding = new Padding(8) };
            layout.Controls.Add(dateRange);
            layout.Controls.Add(totalPage);
            layout.Controls.Add(groupBox);
            layout.Controls.Add(new DateSelectionControl());
            form.Controls.Add(layout);

            Application.Run(form);
        }
    }
}
