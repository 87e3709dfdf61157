namespace InterfaceShared.Controls
{
    partial class DateRangeControl
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.panel1 = new System.Windows.Forms.Panel();
            this.label1 = new System.Windows.Forms.Label();
            this.sfDateEnd = new Syncfusion.WinForms.Input.SfDateTimeEdit();
            this.lblDateRange = new System.Windows.Forms.Label();
            this.sfDateStart = new Syncfusion.WinForms.Input.SfDateTimeEdit();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // panel1
            // 
            this.panel1.BackColor = System.Drawing.Color.White;
            this.panel1.Controls.Add(this.label1);
            this.panel1.Controls.Add(this.sfDateEnd);
            this.panel1.Controls.Add(this.lblDateRange);
            this.panel1.Controls.Add(this.sfDateStart);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel1.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.panel1.Location = new System.Drawing.Point(0, 0);
            this.panel1.Margin = new System.Windows.Forms.Padding(0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(305, 35);
            this.panel1.TabIndex = 0;
            // 
            // label1
            // 
            this.label1.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.label1.AutoSize = true;
            this.label1.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label1.Location = new System.Drawing.Point(185, 10);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(12, 15);
            this.label1.TabIndex = 7;
            this.label1.Text = "-";
            // 
            // sfDateEnd
            // 
            this.sfDateEnd.DateTimePattern = Syncfusion.WinForms.Input.Enums.DateTimePattern.ShortDate;
            this.sfDateEnd.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.sfDateEnd.Location = new System.Drawing.Point(200, 4);
            this.sfDateEnd.Name = "sfDateEnd";
            this.sfDateEnd.Size = new System.Drawing.Size(101, 27);
            this.sfDateEnd.TabIndex = 6;
            this.sfDateEnd.ValueChanged += new Syncfusion.WinForms.Input.Events.DateTimeValueChangedEventHandler(this.sfDateEnd_ValueChanged);
            // 
            // lblDateRange
            // 
            this.lblDateRange.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.lblDateRange.AutoSize = true;
            this.lblDateRange.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblDateRange.Location = new System.Drawing.Point(4, 11);
            this.lblDateRange.Name = "lblDateRange";
            this.lblDateRange.Size = new System.Drawing.Size(73, 15);
            this.lblDateRange.TabIndex = 5;
            this.lblDateRange.Text = "Date Range :";
            // 
            // sfDateStart
            // 
            this.sfDateStart.DateTimePattern = Syncfusion.WinForms.Input.Enums.DateTimePattern.ShortDate;
            this.sfDateStart.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.sfDateStart.Location = new System.Drawing.Point(81, 4);
            this.sfDateStart.Name = "sfDateStart";
            this.sfDateStart.Size = new System.Drawing.Size(101, 27);
            this.sfDateStart.TabIndex = 4;
            this.sfDateStart.ValueChanged += new Syncfusion.WinForms.Input.Events.DateTimeValueChangedEventHandler(this.sfDateStart_ValueChanged);
            // 
            // DateRangeControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.panel1);
            this.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Margin = new System.Windows.Forms.Padding(0);
            this.Name = "DateRangeControl";
            this.Size = new System.Drawing.Size(305, 35);
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.Panel panel1;
        public Syncfusion.WinForms.Input.SfDateTimeEdit sfDateStart;
        private System.Windows.Forms.Label lblDateRange;
        public Syncfusion.WinForms.Input.SfDateTimeEdit sfDateEnd;
        private System.Windows.Forms.Label label1;
    }
}
