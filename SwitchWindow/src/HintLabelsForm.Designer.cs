namespace SwitchWindow
{
  partial class HintLabelsForm
  {
    private System.ComponentModel.IContainer components = null;

    protected override void Dispose(bool disposing)
    {
      if (disposing && (components != null))
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    #region Windows フォーム デザイナで生成されたコード

    private void InitializeComponent()
    {
      this.SuspendLayout();
      // 
      // HintLabelsForm
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.BackColor = System.Drawing.Color.FromArgb(1, 1, 1);
      this.ClientSize = new System.Drawing.Size(218, 133);
      this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
      this.Name = "HintLabelsForm";
      this.ShowInTaskbar = false;
      this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
      this.Text = "SvitchHintLabels";
      this.TopMost = true;
      this.TransparencyKey = System.Drawing.Color.FromArgb(1, 1, 1);
      this.ResumeLayout(false);
    }

    #endregion
  }
}
