using System.Windows.Forms;
using System;

namespace RALDAREN.ADC.Device.Settings
{
    partial class StandardInterleavedADCControl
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
            this.SignalFormat = new System.Windows.Forms.Label();
            this.signalFormatCombo = new System.Windows.Forms.ComboBox();
            this.jesdParamGroupBox = new System.Windows.Forms.GroupBox();
            this.mparam_textBox = new System.Windows.Forms.TextBox();
            this.mparam_label = new System.Windows.Forms.Label();
            this.fparam_textBox = new System.Windows.Forms.TextBox();
            this.lparam_textBox = new System.Windows.Forms.TextBox();
            this.kparam_textBox = new System.Windows.Forms.TextBox();
            this.fparam_label = new System.Windows.Forms.Label();
            this.jesdscramble_checkbox = new System.Windows.Forms.CheckBox();
            this.lparam_label = new System.Windows.Forms.Label();
            this.kparam_label = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.dataFormatCombo = new System.Windows.Forms.ComboBox();
            this.panelAdditionalControls.SuspendLayout();
            this.jesdParamGroupBox.SuspendLayout();
            this.SuspendLayout();
            // 
            // panelAdditionalControls
            // 
            this.panelAdditionalControls.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.panelAdditionalControls.Controls.Add(this.dataFormatCombo);
            this.panelAdditionalControls.Controls.Add(this.jesdParamGroupBox);
            this.panelAdditionalControls.Controls.Add(this.signalFormatCombo);
            this.panelAdditionalControls.Controls.Add(this.label1);
            this.panelAdditionalControls.Controls.Add(this.SignalFormat);
            this.panelAdditionalControls.Size = new System.Drawing.Size(461, 68);
            // 
            // panelAdditionalControlsBottom
            // 
            this.panelAdditionalControlsBottom.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.panelAdditionalControlsBottom.Location = new System.Drawing.Point(0, 289);
            // 
            // SignalFormat
            // 
            this.SignalFormat.AutoSize = true;
            this.SignalFormat.Location = new System.Drawing.Point(21, 5);
            this.SignalFormat.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.SignalFormat.Name = "SignalFormat";
            this.SignalFormat.Size = new System.Drawing.Size(77, 13);
            this.SignalFormat.TabIndex = 0;
            this.SignalFormat.Text = "Signal Format :";
            // 
            // signalFormatCombo
            // 
            this.signalFormatCombo.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.signalFormatCombo.FormattingEnabled = true;
            this.signalFormatCombo.Location = new System.Drawing.Point(102, 2);
            this.signalFormatCombo.Margin = new System.Windows.Forms.Padding(2);
            this.signalFormatCombo.Name = "signalFormatCombo";
            this.signalFormatCombo.Size = new System.Drawing.Size(121, 21);
            this.signalFormatCombo.TabIndex = 1;
            this.signalFormatCombo.SelectedIndexChanged += new System.EventHandler(this.signalFormatCombo_SelectedIndexChanged);
            // 
            // jesdParamGroupBox
            // 
            this.jesdParamGroupBox.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.jesdParamGroupBox.Controls.Add(this.mparam_textBox);
            this.jesdParamGroupBox.Controls.Add(this.mparam_label);
            this.jesdParamGroupBox.Controls.Add(this.fparam_textBox);
            this.jesdParamGroupBox.Controls.Add(this.lparam_textBox);
            this.jesdParamGroupBox.Controls.Add(this.kparam_textBox);
            this.jesdParamGroupBox.Controls.Add(this.fparam_label);
            this.jesdParamGroupBox.Controls.Add(this.jesdscramble_checkbox);
            this.jesdParamGroupBox.Controls.Add(this.lparam_label);
            this.jesdParamGroupBox.Controls.Add(this.kparam_label);
            this.jesdParamGroupBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.jesdParamGroupBox.Location = new System.Drawing.Point(4, 28);
            this.jesdParamGroupBox.Name = "jesdParamGroupBox";
            this.jesdParamGroupBox.Size = new System.Drawing.Size(454, 37);
            this.jesdParamGroupBox.TabIndex = 2;
            this.jesdParamGroupBox.TabStop = false;
            this.jesdParamGroupBox.Text = "JESD Parameters";
            // 
            // mparam_textBox
            // 
            this.mparam_textBox.Location = new System.Drawing.Point(145, 16);
            this.mparam_textBox.Name = "mparam_textBox";
            this.mparam_textBox.Size = new System.Drawing.Size(34, 20);
            this.mparam_textBox.TabIndex = 11;
            this.mparam_textBox.TextChanged += new System.EventHandler(this.mparam_textBox_TextChanged);
            // 
            // mparam_label
            // 
            this.mparam_label.AutoSize = true;
            this.mparam_label.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.mparam_label.Location = new System.Drawing.Point(123, 18);
            this.mparam_label.Name = "mparam_label";
            this.mparam_label.Size = new System.Drawing.Size(16, 13);
            this.mparam_label.TabIndex = 10;
            this.mparam_label.Text = "M";
            // 
            // fparam_textBox
            // 
            this.fparam_textBox.Location = new System.Drawing.Point(204, 15);
            this.fparam_textBox.Name = "fparam_textBox";
            this.fparam_textBox.Size = new System.Drawing.Size(34, 20);
            this.fparam_textBox.TabIndex = 9;
            this.fparam_textBox.TextChanged += new System.EventHandler(this.fparam_textBox_TextChanged);
            // 
            // lparam_textBox
            // 
            this.lparam_textBox.Location = new System.Drawing.Point(83, 17);
            this.lparam_textBox.Name = "lparam_textBox";
            this.lparam_textBox.Size = new System.Drawing.Size(34, 20);
            this.lparam_textBox.TabIndex = 8;
            this.lparam_textBox.TextChanged += new System.EventHandler(this.lparam_textBox_TextChanged);
            // 
            // kparam_textBox
            // 
            this.kparam_textBox.Location = new System.Drawing.Point(23, 16);
            this.kparam_textBox.Name = "kparam_textBox";
            this.kparam_textBox.Size = new System.Drawing.Size(34, 20);
            this.kparam_textBox.TabIndex = 7;
            this.kparam_textBox.TextChanged += new System.EventHandler(this.kparam_textBox_TextChanged);
            // 
            // fparam_label
            // 
            this.fparam_label.AutoSize = true;
            this.fparam_label.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.fparam_label.Location = new System.Drawing.Point(185, 18);
            this.fparam_label.Name = "fparam_label";
            this.fparam_label.Size = new System.Drawing.Size(13, 13);
            this.fparam_label.TabIndex = 4;
            this.fparam_label.Text = "F";
            // 
            // jesdscramble_checkbox
            // 
            this.jesdscramble_checkbox.AutoSize = true;
            this.jesdscramble_checkbox.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.jesdscramble_checkbox.Location = new System.Drawing.Point(286, 17);
            this.jesdscramble_checkbox.Name = "jesdscramble_checkbox";
            this.jesdscramble_checkbox.Size = new System.Drawing.Size(136, 17);
            this.jesdscramble_checkbox.TabIndex = 6;
            this.jesdscramble_checkbox.Text = "Enable JESD Scramble";
            this.jesdscramble_checkbox.UseVisualStyleBackColor = true;
            this.jesdscramble_checkbox.CheckedChanged += new System.EventHandler(this.jesdscramble_checkbox_CheckedChanged);
            // 
            // lparam_label
            // 
            this.lparam_label.AutoSize = true;
            this.lparam_label.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lparam_label.Location = new System.Drawing.Point(67, 18);
            this.lparam_label.Name = "lparam_label";
            this.lparam_label.Size = new System.Drawing.Size(13, 13);
            this.lparam_label.TabIndex = 2;
            this.lparam_label.Text = "L";
            // 
            // kparam_label
            // 
            this.kparam_label.AutoSize = true;
            this.kparam_label.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.kparam_label.Location = new System.Drawing.Point(3, 18);
            this.kparam_label.Name = "kparam_label";
            this.kparam_label.Size = new System.Drawing.Size(14, 13);
            this.kparam_label.TabIndex = 0;
            this.kparam_label.Text = "K";
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(242, 5);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(60, 13);
            this.label1.TabIndex = 3;
            this.label1.Text = "Data Type:";
            // 
            // dataFormatCombo
            // 
            this.dataFormatCombo.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.dataFormatCombo.FormattingEnabled = true;
            this.dataFormatCombo.Location = new System.Drawing.Point(308, 2);
            this.dataFormatCombo.Name = "dataFormatCombo";
            this.dataFormatCombo.Size = new System.Drawing.Size(146, 21);
            this.dataFormatCombo.TabIndex = 4;
            this.dataFormatCombo.SelectedIndexChanged += new System.EventHandler(this.dataFormatCombo_SelectedIndexChanged);
            // 
            // StandardInterleavedADCControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoSize = true;
            this.DataCaptureControls = RALDAREN.ADC.Device.Settings.ADCStandardFPGAControl.DataCaptureControlsType.HADv6Internal;
            this.IsAltRefClkControlEnabled = true;
            this.IsGtxRxEqualizationControlEnabled = true;
            this.Margin = new System.Windows.Forms.Padding(2);
            this.Name = "StandardInterleavedADCControl";
            this.Size = new System.Drawing.Size(461, 289);
            this.panelAdditionalControls.ResumeLayout(false);
            this.panelAdditionalControls.PerformLayout();
            this.jesdParamGroupBox.ResumeLayout(false);
            this.jesdParamGroupBox.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Label SignalFormat;
        private System.Windows.Forms.ComboBox signalFormatCombo;
        private GroupBox jesdParamGroupBox;
        private Label lparam_label;
        private Label kparam_label;
        private Label fparam_label;
        private CheckBox jesdscramble_checkbox;
        private TextBox fparam_textBox;
        private TextBox lparam_textBox;
        private TextBox kparam_textBox;
        private TextBox mparam_textBox;
        private Label mparam_label;
        private ComboBox dataFormatCombo;
        private Label label1;
    }
}
