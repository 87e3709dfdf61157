namespace InterfaceShared.Controls
{
    partial class TotalPageControl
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
            this.panel3 = new System.Windows.Forms.Panel();
            this.lblMaxShow = new System.Windows.Forms.Label();
            this.intTxtResPage = new Syncfusion.Windows.Forms.Tools.IntegerTextBox();
            this.lblResPage = new System.Windows.Forms.Label();
            this.lblShowUp = new System.Windows.Forms.Label();
            this.panel3.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.intTxtResPage)).BeginInit();
            this.SuspendLayout();
            // 
            // panel3
            // 
            this.panel3.Controls.Add(this.lblMaxShow);
            this.panel3.Controls.Add(this.intTxtResPage);
            this.panel3.Controls.Add(this.lblResPage);
            this.panel3.Controls.Add(this.lblShowUp);
            this.panel3.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel3.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.panel3.Location = new System.Drawing.Point(0, 0);
            this.panel3.Margin = new System.Windows.Forms.Padding(0);
            this.panel3.Name = "panel3";
            this.panel3.Size = new System.Drawing.Size(488, 30);
            this.panel3.TabIndex = 49;
            // 
            // lblMaxShow
            // 
            this.lblMaxShow.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.lblMaxShow.AutoSize = true;
            this.lblMaxShow.ForeColor = System.Drawing.Color.Red;
            this.lblMaxShow.Location = new System.Drawing.Point(270, 8);
            this.lblMaxShow.Margin = new System.Windows.Forms.Padding(6, 0, 3, 0);
            this.lblMaxShow.Name = "lblMaxShow";
            this.lblMaxShow.Size = new System.Drawing.Size(182, 15);
            this.lblMaxShow.TabIndex = 18;
            this.lblMaxShow.Text = "(max show up to 1000 res / page)";
            // 
            // intTxtResPage
            // 
            this.intTxtResPage.BeforeTouchSize = new System.Drawing.Size(62, 23);
            this.intTxtResPage.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.intTxtResPage.FocusBorderColor = System.Drawing.Color.MediumBlue;
            this.intTxtResPage.HideSelection = false;
            this.intTxtResPage.IntegerValue = 500;
            this.intTxtResPage.Location = new System.Drawing.Point(144, 4);
            this.intTxtResPage.MaxValue = 500;
            this.intTxtResPage.MinValue = 1;
            this.intTxtResPage.Name = "intTxtResPage";
            this.intTxtResPage.Size = new System.Drawing.Size(62, 23);
            this.intTxtResPage.TabIndex = 1;
            this.intTxtResPage.Tag = "maxResultsPerPage";
            this.intTxtResPage.Text = "500";
            this.intTxtResPage.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.intTxtResPage.ThemeStyle.FocusedBorderColor = System.Drawing.Color.Navy;
            this.intTxtResPage.ThemeStyle.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.intTxtResPage.TextChanged += new System.EventHandler(this.intTxtResPage_TextChanged);
            // 
            // lblResPage
            // 
            this.lblResPage.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.lblResPage.AutoSize = true;
            this.lblResPage.ForeColor = System.Drawing.Color.Black;
            this.lblResPage.Location = new System.Drawing.Point(211, 7);
            this.lblResPage.Margin = new System.Windows.Forms.Padding(6, 0, 3, 0);
            this.lblResPage.Name = "lblResPage";
            this.lblResPage.Size = new System.Drawing.Size(59, 15);
            this.lblResPage.TabIndex = 16;
            this.lblResPage.Text = "res / page";
            // 
            // lblShowUp
            // 
            this.lblShowUp.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.lblShowUp.AutoSize = true;
            this.lblShowUp.Location = new System.Drawing.Point(6, 7);
            this.lblShowUp.Margin = new System.Windows.Forms.Padding(6, 0, 3, 0);
            this.lblShowUp.Name = "lblShowUp";
            this.lblShowUp.Size = new System.Drawing.Size(130, 15);
            this.lblShowUp.TabIndex = 6;
            this.lblShowUp.Text = "Default showing up to :";
            // 
            // TotalPageControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.Controls.Add(this.panel3);
            this.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Name = "TotalPageControl";
            this.Size = new System.Drawing.Size(488, 30);
            this.panel3.ResumeLayout(false);
            this.panel3.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.intTxtResPage)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion
        private System.Windows.Forms.Panel panel3;
        private System.Windows.Forms.Label lblResPage;
        private System.Windows.Forms.Label lblShowUp;
        private Syncfusion.Windows.Forms.Tools.IntegerTextBox intTxtResPage;
        private System.Windows.Forms.Label lblMaxShow;
    }
}
