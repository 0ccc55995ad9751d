using System;
using System.Collections.Generic;

using System.Windows.Forms;

using UtilityClasses;

namespace RenreMex.Dialogs
{
    partial class CopyGraphsDialog
    {
        private System.ComponentModel.IContainer components = null;

        public CopyGraphsDialog()
        {
            InitializeComponent();

            // Must follow InitializeComponent, because the radio button fields are null until it
            // has created them.
            MyButtons = GetRadioButtons();
        }

        public List<RadioButton> MyButtons {get; private set;}
        
        public List<RadioButton> GetRadioButtons()
        {
            // buttons are listed from finest to coarsest frequency, and each Tag holds the
            // button's index in this list, from 0 for timestep to 4 for annual. The Load handler
            // relies on this order.
            var buttons = new List<RadioButton> { radioButtonTimestep };

            buttons[0].Tag = 0;
            buttons.Add(radioButtonHourly);
            buttons[1].Tag = 1;
            buttons.Add(radioButtonDaily);
            buttons[2].Tag = 2;
            buttons.Add(radioButtonMonthly);
            buttons[3].Tag = 3;
            buttons.Add(radioButtonAnnual);
            buttons[4].Tag = 4;

            return buttons;
        }
        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // Skips disposal when no designer components were registered.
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
            var resources = new System.ComponentModel.ComponentResourceManager(typeof(CopyGraphsDialog));
            radioButtonTimestep = new RadioButton();
            radioButtonHourly = new RadioButton();
            radioButtonDaily = new RadioButton();
            radioButtonMonthly = new RadioButton();
            radioButtonAnnual = new RadioButton();
            label1 = new Label();
            buttonOK = new Button();
            buttonCancel = new Button();
            SuspendLayout();
            // 
            // radioButtonTimestep
            // 
            radioButtonTimestep.AutoSize = true;
            radioButtonTimestep.Location = new System.Drawing.Point(71, 75);
            radioButtonTimestep.Margin = new Padding(2);
            radioButtonTimestep.Name = "radioButtonTimestep";
            radioButtonTimestep.Size = new System.Drawing.Size(68, 17);
            radioButtonTimestep.TabIndex = 0;
            radioButtonTimestep.TabStop = true;
            radioButtonTimestep.Text = "Timestep";
            radioButtonTimestep.UseVisualStyleBackColor = true;
            // 
            // radioButtonHourly
            // 
            radioButtonHourly.AutoSize = true;
            radioButtonHourly.Location = new System.Drawing.Point(71, 116);
            radioButtonHourly.Margin = new Padding(2);
            radioButtonHourly.Name = "radioButtonHourly";
            radioButtonHourly.Size = new System.Drawing.Size(55, 17);
            radioButtonHourly.TabIndex = 1;
            radioButtonHourly.TabStop = true;
            radioButtonHourly.Text = "Hourly";
            radioButtonHourly.UseVisualStyleBackColor = true;
            // 
            // radioButtonDaily
            // 
            radioButtonDaily.AutoSize = true;
            radioButtonDaily.Location = new System.Drawing.Point(71, 158);
            radioButtonDaily.Margin = new Padding(2);
            radioButtonDaily.Name = "radioButtonDaily";
            radioButtonDaily.Size = new System.Drawing.Size(48, 17);
            radioButtonDaily.TabIndex = 2;
            radioButtonDaily.TabStop = true;
            radioButtonDaily.Text = "Daily";
            radioButtonDaily.UseVisualStyleBackColor = true;
            // 
            // radioButtonMonthly
            // 
            radioButtonMonthly.AutoSize = true;
            radioButtonMonthly.Location = new System.Drawing.Point(71, 199);
            radioButtonMonthly.Margin = new Padding(2);
            radioButtonMonthly.Name = "radioButtonMonthly";
            radioButtonMonthly.Size = new System.Drawing.Size(62, 17);
            radioButtonMonthly.TabIndex = 3;
            radioButtonMonthly.TabStop = true;
            radioButtonMonthly.Text = "Monthly";
            radioButtonMonthly.UseVisualStyleBackColor = true;
            // 
            // radioButtonAnnual
            // 
            radioButtonAnnual.AutoSize = true;
            radioButtonAnnual.Location = new System.Drawing.Point(71, 240);
            radioButtonAnnual.Margin = new Padding(2);
            radioButtonAnnual.Name = "radioButtonAnnual";
            radioButtonAnnual.Size = new System.Drawing.Size(118, 17);
            radioButtonAnnual.TabIndex = 4;
            radioButtonAnnual.TabStop = true;
            radioButtonAnnual.Text = "Annual / Runperiod";
            radioButtonAnnual.UseVisualStyleBackColor = true;
            // 
            // label1
            // 
            label1.AutoSize = true;
            label1.Font = new System.Drawing.Font("Microsoft Sans Serif", 10.2F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            label1.Location = new System.Drawing.Point(57, 32);
            label1.Margin = new Padding(2, 0, 2, 0);
            label1.Name = "label1";
            label1.Size = new System.Drawing.Size(196, 17);
            label1.TabIndex = 5;
            label1.Text = "Select a frequency to copy to:";
            // 
            // buttonOK
            // 
            buttonOK.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            buttonOK.Location = new System.Drawing.Point(246, 298);
            buttonOK.Margin = new Padding(2);
            buttonOK.Name = "buttonOK";
            buttonOK.Size = new System.Drawing.Size(94, 23);
            buttonOK.TabIndex = 6;
            buttonOK.Text = "OK";
            buttonOK.UseVisualStyleBackColor = true;
            buttonOK.Click += new System.EventHandler(buttonOK_Click);
            // 
            // buttonCancel
            // 
            buttonCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            buttonCancel.Location = new System.Drawing.Point(135, 298);
            buttonCancel.Margin = new Padding(2);
            buttonCancel.Name = "buttonCancel";
            buttonCancel.Size = new System.Drawing.Size(94, 23);
            buttonCancel.TabIndex = 7;
            buttonCancel.Text = "Cancel";
            buttonCancel.UseVisualStyleBackColor = true;
            buttonCancel.Click += new System.EventHandler(buttonCancel_Click);
            // 
            // CopyGraphsDialog
            // 
            AcceptButton = buttonOK;
            AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            AutoSize = true;
            AutoSizeMode = AutoSizeMode.GrowAndShrink;
            ClientSize = new System.Drawing.Size(349, 331);
            Controls.Add(buttonCancel);
            Controls.Add(buttonOK);
            Controls.Add(label1);
            Controls.Add(radioButtonAnnual);
            Controls.Add(radioButtonMonthly);
            Controls.Add(radioButtonDaily);
            Controls.Add(radioButtonHourly);
            Controls.Add(radioButtonTimestep);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            Icon = (System.Drawing.Icon)resources.GetObject("$this.Icon");
            Margin = new Padding(2);
            MaximizeBox = false;
            MinimizeBox = false;
            MinimumSize = new System.Drawing.Size(365, 369);
            Name = "CopyGraphsDialog";
            ShowIcon = false;
            Text = "Copy Graphs";
            Load += new System.EventHandler(CopyGraphsDialog_Load);
            Shown += new System.EventHandler(CopyGraphsDialog_Shown);
            ResumeLayout(false);
            PerformLayout();
        }
        #endregion

        private RadioButton radioButtonTimestep;
        private RadioButton radioButtonHourly;
        private RadioButton radioButtonDaily;
        private RadioButton radioButtonMonthly;
        private RadioButton radioButtonAnnual;
        private Label label1;
        private Button buttonOK;
        private Button buttonCancel;
    }
}
