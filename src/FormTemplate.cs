/*
 * A base form whose closing handler refuses to close while an FpSpreadForm or a form named
 * FormOADraw is open, and otherwise may ask the user to confirm before closing.
 */
namespace InterfaceShared
{
    using InterfaceHelper.Forms;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;
    using Utilities;

    public class FormTemplate : FormTemplateBase
    {
        private IContainer components;

        public FormTemplate()
        {
            InitializeComponent();
            this._isOri = false;
        }

        /// <summary>
        /// When true, an open FormOADraw no longer blocks closing, but an open FpSpreadForm still
        /// does.
        /// </summary>
        public bool IgnoreOADraw { get; set; }

        private void FormTemplate_FormClosing(object sender, FormClosingEventArgs e)
        {
            // The loop stops at the first blocking form it finds, shows that form's message key
            // and cancels the close, so the confirmation dialog below is never reached.
            foreach (Form form in Application.OpenForms)
            {
                if (form is FpSpreadForm)
                {
                    MessageBoxUtil.GetDialogResult("sys_editor", null);
                    e.Cancel = true;
                    return;
                }
                else if (form.Name == "FormOADraw" && !this.IgnoreOADraw)
                {
                    MessageBoxUtil.GetDialogResult("sys_oadraw", null);
                    e.Cancel = true;
                    return;
                }
            }

            // The close is cancelled only when the user answers No; any other dialog result lets
            // the form close.
            if (this._showCloseDialog)
            {
                DialogResult dr = MessageBoxUtil.GetDialogResult("sys_closewindow", this.Text);
                e.Cancel = dr == DialogResult.No;
            }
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
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
            this.ClientSize = new System.Drawing.Size(933, 519); 
            this.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3); 
            this.Name = "FormTemplate";
            this.Style.MdiChild.IconHorizontalAlignment = System.Windows.Forms.HorizontalAlignment.Center;
            this.Style.MdiChild.IconVerticalAlignment = System.Windows.Forms.VisualStyles.VerticalAlignment.Center;
            this.Style.TitleBar.TextHorizontalAlignment = System.Windows.Forms.HorizontalAlignment.Center;
            this.ThemeName = ""; 
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.FormTemplate_FormClosing);
            this.ResumeLayout(false);
        }
    }
}
