namespace RenreMex.Dialogs
{
    partial class SetAxisRangeDialog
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

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SetAxisRangeDialog));
            this.textBoxMinValue = new System.Windows.Forms.TextBox();
            this.textBoxMaxValue = new System.Windows.Forms.TextBox();
            this.labelMin = new System.Windows.Forms.Label();
            this.labelMax = new System.Windows.Forms.Label();
            this.labelTitle = new System.Windows.Forms.Label();
            this.buttonCancel = new System.Windows.Forms.Button();
            this.buttonOK = new System.Windows.Forms.Button();
            this.radioButtonDefaultAxisRange = new System.Windows.Forms.RadioButton();
            this.radioButtonSetAxisRange = new System.Windows.Forms.RadioButton();
            this.SuspendLayout();
            // 
            // textBoxMinValue
            // 
            this.textBoxMinValue.Location = new System.Drawing.Point(193, 162);
            this.textBoxMinValue.Name = "textBoxMinValue";
            this.textBoxMinValue.Size = new System.Drawing.Size(129, 20);
            this.textBoxMinValue.TabIndex = 3;
            // 
            // textBoxMaxValue
            // 
            this.textBoxMaxValue.Location = new System.Drawing.Point(193, 199);
            this.textBoxMaxValue.Name = "textBoxMaxValue";
            this.textBoxMaxValue.Size = new System.Drawing.Size(129, 20);
            this.textBoxMaxValue.TabIndex = 4;
            // 
            // labelMin
            // 
            this.labelMin.AutoSize = true;
            this.labelMin.Location = new System.Drawing.Point(35, 165);
            this.labelMin.Name = "labelMin";
            this.labelMin.Size = new System.Drawing.Size(98, 13);
            this.labelMin.TabIndex = 5;
            this.labelMin.Text = "Axis minimum value";
            // 
            // labelMax
            // 
            this.labelMax.AutoSize = true;
            this.labelMax.Location = new System.Drawing.Point(35, 199);
            this.labelMax.Name = "labelMax";
            this.labelMax.Size = new System.Drawing.Size(101, 13);
            this.labelMax.TabIndex = 6;
            this.labelMax.Text = "Axis maximum value";
            // 
            // labelTitle
            // 
            this.labelTitle.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelTitle.Location = new System.Drawing.Point(35, 21);
            this.labelTitle.Name = "labelTitle";
            this.labelTitle.Size = new System.Drawing.Size(299, 59);
            this.labelTitle.TabIndex = 7;
            this.labelTitle.Text = "titleLabel";
            // 
            // buttonCancel
            // 
            this.buttonCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.buttonCancel.Location = new System.Drawing.Point(162, 266);
            this.buttonCancel.Margin = new System.Windows.Forms.Padding(2);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = new System.Drawing.Size(94, 23);
            this.buttonCancel.TabIndex = 9;
            this.buttonCancel.Text = "Cancel";
            this.buttonCancel.UseVisualStyleBackColor = true;
            this.buttonCancel.Click += new System.EventHandler(this.buttonCancel_Click);
            // 
            // buttonOK
            // 
            this.buttonOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.buttonOK.Location = new System.Drawing.Point(272, 266);
            this.buttonOK.Margin = new System.Windows.Forms.Padding(2);
            this.buttonOK.Name = "buttonOK";
            this.buttonOK.Size = new System.Drawing.Size(94, 23);
            this.buttonOK.TabIndex = 8;
            this.buttonOK.Text = "OK";
            this.buttonOK.UseVisualStyleBackColor = true;
            this.buttonOK.Click += new System.EventHandler(this.buttonOK_Click);
            // 
            // radioButtonDefaultAxisRange
            // 
            this.radioButtonDefaultAxisRange.AutoSize = true;
            this.radioButtonDefaultAxisRange.Location = new System.Drawing.Point(38, 83);
            this.radioButtonDefaultAxisRange.Name = "radioButtonDefaultAxisRange";
            this.radioButtonDefaultAxisRange.Size = new System.Drawing.Size(130, 17);
            this.radioButtonDefaultAxisRange.TabIndex = 10;
            this.radioButtonDefaultAxisRange.TabStop = true;
            this.radioButtonDefaultAxisRange.Text = "Use default axis range";
            this.radioButtonDefaultAxisRange.UseVisualStyleBackColor = true;
            this.radioButtonDefaultAxisRange.CheckedChanged += new System.EventHandler(this.radioButtonDefaultAxisRange_CheckedChanged);
            // 
            // radioButtonSetAxisRange
            // 
            this.radioButtonSetAxisRange.AutoSize = true;
            this.radioButtonSetAxisRange.Location = new System.Drawing.Point(38, 124);
            this.radioButtonSetAxisRange.Name = "radioButtonSetAxisRange";
            this.radioButtonSetAxisRange.Size = new System.Drawing.Size(135, 17);
            this.radioButtonSetAxisRange.TabIndex = 11;
            this.radioButtonSetAxisRange.TabStop = true;
            this.radioButtonSetAxisRange.Text = "Set axis min/max range";
            this.radioButtonSetAxisRange.UseVisualStyleBackColor = true;
            // 
            // SetAxisRangeDialog
            // 
            this.AcceptButton = this.buttonOK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoSize = true;
            this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.ClientSize = new System.Drawing.Size(377, 300);
            this.Controls.Add(this.radioButtonSetAxisRange);
            this.Controls.Add(this.radioButtonDefaultAxisRange);
            this.Controls.Add(this.buttonCancel);
            this.Controls.Add(this.buttonOK);
            this.Controls.Add(this.labelTitle);
            this.Controls.Add(this.labelMax);
            this.Controls.Add(this.labelMin);
            this.Controls.Add(this.textBoxMaxValue);
            this.Controls.Add(this.textBoxMinValue);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(393, 338);
            this.Name = "SetAxisRangeDialog";
            this.ShowIcon = false;
            this.Text = "Set Axis Range";
            this.Shown += new System.EventHandler(this.SetAxisRangeDialog_Shown);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.TextBox textBoxMinValue;
        private System.Windows.Forms.TextBox textBoxMaxValue;
        private System.Windows.Forms.Label labelMin;
        private System.Windows.Forms.Label labelMax;
        private System.Windows.Forms.Label labelTitle;
        private System.Windows.Forms.Button buttonCancel;
        private System.Windows.Forms.Button buttonOK;
        private System.Windows.Forms.RadioButton radioButtonDefaultAxisRange;
        private System.Windows.Forms.RadioButton radioButtonSetAxisRange;
    }
}
