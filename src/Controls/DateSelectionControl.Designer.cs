namespace InterfaceShared.Controls
{
    partial class DateSelectionControl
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
            this.comboBox = new System.Windows.Forms.ComboBox();
            this.sfCalendar = new Syncfusion.WinForms.Input.SfCalendar();
            this.SuspendLayout();
            // 
            // comboBox
            // 
            this.comboBox.DropDownHeight = 1;
            this.comboBox.DropDownWidth = 1;
            this.comboBox.FormattingEnabled = true;
            this.comboBox.IntegralHeight = false;
            this.comboBox.Location = new System.Drawing.Point(0, 0);
            this.comboBox.MaxDropDownItems = 1;
            this.comboBox.Name = "comboBox";
            this.comboBox.Size = new System.Drawing.Size(210, 23);
            this.comboBox.TabIndex = 0;
            this.comboBox.DropDown += new System.EventHandler(this.comboBox_DropDown);
            this.comboBox.SelectedValueChanged += new System.EventHandler(this.comboBox_SelectedValueChanged);
            // 
            // sfCalendar
            // 
            this.sfCalendar.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.sfCalendar.Location = new System.Drawing.Point(0, 24);
            this.sfCalendar.Name = "sfCalendar";
            this.sfCalendar.Size = new System.Drawing.Size(210, 196);
            this.sfCalendar.Style.Cell.BlackoutDatesFont = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.sfCalendar.Style.Cell.CellFont = new System.Drawing.Font("Segoe UI", 9F);
            this.sfCalendar.Style.Cell.SelectedCellFont = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.sfCalendar.Style.Cell.TodayFont = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.sfCalendar.Style.Cell.TrailingCellFont = new System.Drawing.Font("Segoe UI", 9F);
            this.sfCalendar.Style.Cell.WeekNumberFont = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.sfCalendar.Style.Header.DayNamesFont = new System.Drawing.Font("Segoe UI", 9F);
            this.sfCalendar.Style.Header.Font = new System.Drawing.Font("Segoe UI Semibold", 10.5F);
            this.sfCalendar.TabIndex = 1;
            this.sfCalendar.Text = "sfCalendar1";
            this.sfCalendar.CellClick += new System.EventHandler<Syncfusion.WinForms.Input.Events.CalendarCellEventArgs>(this.sfCalendar_CellClick);
            // 
            // DateSelectionControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.comboBox);
            this.Controls.Add(this.sfCalendar);
            this.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Name = "DateSelectionControl";
            this.Size = new System.Drawing.Size(210, 222);
            this.ResumeLayout(false);

        }

        #endregion

        public System.Windows.Forms.ComboBox comboBox;
        public Syncfusion.WinForms.Input.SfCalendar sfCalendar;
    }
}
