// Stand-in for the Spread spreadsheet control: it keeps the sheet model, reads and writes it as
// XML of its own and shows it in a plain designer window; it computes no formulas and draws no grid.
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace FarPoint.Win.Spread.Design
{
    public delegate void Open(object sender, OpenArgs e);

    public delegate void Save(object sender, SaveArgs e);

    public class OpenArgs : CancelEventArgs
    {
    }

    public class SaveArgs : CancelEventArgs
    {
    }

    /// <summary>The spread docked under a tool strip whose Open, Save and Apply raise the events.</summary>
    public class DesignerMain : Form
    {
        public DesignerMain() : this(new FpSpread())
        {
        }

        public DesignerMain(object spread) : this(spread, null)
        {
        }

        public DesignerMain(object spread, object designer)
        {
            Spread = (FpSpread)spread;
            Spread.Dock = DockStyle.Fill;
            var bar = new ToolStrip();
            foreach (var name in new[] { "Open", "Save", "Apply" })
                bar.Items.Add(new ToolStripButton(name) { Name = name });
            bar.Items["Open"].Click += (s, e) => OnOpen();
            bar.Items["Save"].Click += (s, e) => Save?.Invoke(this, new SaveArgs());
            bar.Items["Apply"].Click += (s, e) => Applying?.Invoke(this, EventArgs.Empty);
            // Added after the spread, so it is docked first and the spread fills what is left.
            Controls.Add(Spread);
            Controls.Add(bar);
        }

        public event Open Open;

        public event Save Save;

        public event EventHandler Applying;

        public FpSpread Spread { get; }

        private void OnOpen()
        {
            var args = new OpenArgs();
            Open?.Invoke(this, args);
            if (args.Cancel)
                return;
            using (var dialog = new OpenFileDialog())
            {
                if (dialog.ShowDialog(this) == DialogResult.OK)
                    Spread.Open(dialog.FileName);
            }
        }
    }
}
