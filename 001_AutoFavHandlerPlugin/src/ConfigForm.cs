/*
 * Modal dialog for choosing the interval from a fixed list of time strings. It reads and writes
 * the owning AutoFavConfig through ConfigSetting. It sets DialogResult to OK only when the chosen
 * value differs from the stored one, which lets AutoFavConfig.Config tell whether anything
 * changed.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace AutoFavHandlerPlugin
{
    public class ConfigForm : Form
    {
        readonly AutoFavConfig _config;
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.DomainUpDown intervalUpDown;
        private System.Windows.Forms.Button buttonConfirm;
        private System.Windows.Forms.Button buttonCancel;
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
            this.intervalUpDown = new System.Windows.Forms.DomainUpDown();
            this.buttonConfirm = new System.Windows.Forms.Button();
            this.buttonCancel = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // intervalUpDown
            // 
            this.intervalUpDown.Items.Add("00:05:30");
            this.intervalUpDown.Items.Add("00:05:00");
            this.intervalUpDown.Items.Add("00:04:30");
            this.intervalUpDown.Items.Add("00:04:00");
            this.intervalUpDown.Items.Add("00:03:30");
            this.intervalUpDown.Items.Add("00:03:00");
            this.intervalUpDown.Items.Add("00:02:30");
            this.intervalUpDown.Items.Add("00:02:00");
            this.intervalUpDown.Items.Add("00:01:30");
            this.intervalUpDown.Items.Add("00:01:00");
            this.intervalUpDown.Items.Add("00:00:30");
            this.intervalUpDown.Items.Add("00:00:10");
            this.intervalUpDown.Location = new System.Drawing.Point(12, 12);
            this.intervalUpDown.Name = "intervalUpDown";
            this.intervalUpDown.ReadOnly = true;
            this.intervalUpDown.Size = new System.Drawing.Size(155, 21);
            this.intervalUpDown.TabIndex = 0;
            this.intervalUpDown.Text = "选择间隔时间";
            // 
            // buttonConfirm
            // 
            this.buttonConfirm.Location = new System.Drawing.Point(12, 57);
            this.buttonConfirm.Name = "buttonConfirm";
            this.buttonConfirm.Size = new System.Drawing.Size(75, 23);
            this.buttonConfirm.TabIndex = 1;
            this.buttonConfirm.Text = "确定";
            this.buttonConfirm.UseVisualStyleBackColor = true;
            this.buttonConfirm.Click += new System.EventHandler(this.buttonConfirm_Click);
            // 
            // buttonCancel
            // 
            this.buttonCancel.Location = new System.Drawing.Point(93, 57);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = new System.Drawing.Size(75, 23);
            this.buttonCancel.TabIndex = 2;
            this.buttonCancel.Text = "取消";
            this.buttonCancel.UseVisualStyleBackColor = true;
            this.buttonCancel.Click += new System.EventHandler(this.buttonCancel_Click);
            // 
            // ConfigForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(184, 92);
            this.Controls.Add(this.buttonCancel);
            this.Controls.Add(this.buttonConfirm);
            this.Controls.Add(this.intervalUpDown);
            this.Name = "ConfigForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.Text = "设置时间间隔";
            this.TopMost = true;
            this.ResumeLayout(false);

        }

        #endregion

        public ConfigForm(AutoFavConfig config)
        {
            _config = config;
            InitializeComponent();
            // ConfigSetting returns the TimeSpan's string form, such as 00:03:00, so it selects
            // the matching list entry. A value like 00:00:45 matches no entry and leaves
            // SelectedItem null.
            intervalUpDown.SelectedItem = config.ConfigSetting;
            if (intervalUpDown.SelectedItem == null)
            {
                // Shows the stored value even though it is not in the list.
                intervalUpDown.Text = config.ConfigSetting.ToString();
            }
        }

        private void buttonConfirm_Click(object sender, EventArgs e)
        {
            // If the selected entry equals the stored value, the check falls through. The method
            // then ends in Cancel if the text matches as well.
            if (intervalUpDown.SelectedItem != null && _config.ConfigSetting.ToString() != intervalUpDown.SelectedItem.ToString())
            {
                _config.ConfigSetting = intervalUpDown.SelectedItem.ToString();
                DialogResult = DialogResult.OK;
                return;
            }
            if (intervalUpDown.Text != _config.ConfigSetting.ToString())
            {
                TimeSpan timeSpan;
                TimeSpan.TryParse(_config.ConfigSetting.ToString(), out timeSpan);
                TimeSpan.TryParse(intervalUpDown.Text, out timeSpan);
                _config.ConfigSetting = timeSpan.ToString();
                DialogResult = DialogResult.OK;
                return;
            }
            DialogResult = DialogResult.Cancel;
        }

        private void buttonCancel_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
        }
    }
}
