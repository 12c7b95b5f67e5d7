namespace ESRI.ArcGIS.JTXUI.Controls
{
  partial class CtrlTextProperty
  {
    private System.ComponentModel.IContainer components;
    private System.Windows.Forms.TextBox txtBoxValue;
    private System.Windows.Forms.Label lblPropertyName;

    protected override void Dispose(bool disposing)
    {
      if (disposing && components != null)
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    #region Component Designer generated code

    private void InitializeComponent()
    {
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CtrlTextProperty));
      this.txtBoxValue = new System.Windows.Forms.TextBox();
      this.lblPropertyName = new System.Windows.Forms.Label();
      this.SuspendLayout();
      // 
      // txtBoxValue
      // 
      resources.ApplyResources(this.txtBoxValue, "txtBoxValue");
      this.txtBoxValue.HideSelection = false;
      this.txtBoxValue.Name = "txtBoxValue";
      this.txtBoxValue.TextChanged += new System.EventHandler(this.txtBoxValue_TextChanged);
      // 
      // lblPropertyName
      // 
      resources.ApplyResources(this.lblPropertyName, "lblPropertyName");
      this.lblPropertyName.FlatStyle = System.Windows.Forms.FlatStyle.System;
      this.lblPropertyName.Name = "lblPropertyName";
      // 
      // CtrlTextProperty
      // 
      resources.ApplyResources(this, "$this");
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.Controls.Add(this.lblPropertyName);
      this.Controls.Add(this.txtBoxValue);
      this.Name = "CtrlTextProperty";
      this.ResumeLayout(false);
      this.PerformLayout();
    }

    #endregion
  }
}
