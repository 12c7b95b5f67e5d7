/*
 * Edits one field of an auxiliary record as free text beside a label. SetPropertyValue shows the
 * value, fits the box to the field's type and length, and marks required fields. Only then does it
 * keep the record and index, so later text changes are written back to that field and raised as
 * PropertyUpdated.
 */
using System;
using System.Windows.Forms;
using Drawing = System.Drawing;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.JTX;
using System.ComponentModel;
namespace ESRI.ArcGIS.JTXUI.Controls
{
  internal partial class CtrlTextProperty : UserControl, IExtendedPropertyControl
  {
    IWorkspace m_pWorkspace;
    IJTXAuxRecord m_pAuxRecord;
    int m_iIndex;

    public CtrlTextProperty()
    {
      InitializeComponent();           
    }

    #region IExtendedPropertyControl Members

    public event ExtPropUpdatedEventHandler PropertyUpdated;

    public void SetPropertyValue(IWorkspace pWorkspace, ESRI.ArcGIS.JTX.IJTXAuxRecord pAuxRecord, int index)
    {
      object val = pAuxRecord.get_Data(index);
      // Blob fields cannot be shown as text, so a read-only placeholder is shown instead.
      if (pAuxRecord.get_DataType(index) == esriFieldType.esriFieldTypeBlob)
      {
        txtBoxValue.Text = "[BLOB]";
        txtBoxValue.ReadOnly = true;
      }
      else if (val != System.DBNull.Value && val.ToString() != "")
        txtBoxValue.Text = val.ToString();
      else
        txtBoxValue.Text = "";

      bool bCanUpdate = pAuxRecord.get_CanUpdate(index);

      // A field longer than 100 gets a multiline box 50 high. The control becomes 55 high so the
      // taller box fits.
      if (pAuxRecord.get_Length(index) > 100)
      {
        txtBoxValue.Multiline = true;
        txtBoxValue.Height = 50;                
        this.Height = txtBoxValue.Height + 5;   //need to set custom control height
      }

      txtBoxValue.Enabled = bCanUpdate;

      string reqCode = "";
      // Required fields get a leading asterisk and a bold blue label, so an alias Owner is shown
      // as *Owner.
      if (pAuxRecord.get_Required(index))
      {
        reqCode = "*";
        lblPropertyName.ForeColor = Drawing.Color.Blue;
        lblPropertyName.Font = new Drawing.Font(lblPropertyName.Font, lblPropertyName.Font.Style | Drawing.FontStyle.Bold);
      }
      lblPropertyName.Text = reqCode + pAuxRecord.get_PropAlias(index);
      // Assigned last, so the text set above is not written back on the first call, while
      // m_pAuxRecord is still null.
      m_pWorkspace = pWorkspace;
      m_pAuxRecord = pAuxRecord;
      m_iIndex = index;
    }

    public bool PropertyValueIsDefined
    {
      get
      {
        return (!String.IsNullOrEmpty(txtBoxValue.Text));
      }
    }

    public bool IsRequired
    {
      get { return m_pAuxRecord.get_Required(m_iIndex); }
    }

    #endregion

    #region Control handlers
    private void txtBoxValue_TextChanged(object sender, EventArgs e)
    {
      if (m_pAuxRecord != null && m_pAuxRecord.get_CanUpdate(m_iIndex))
      {
        m_pAuxRecord.set_Data(m_iIndex, txtBoxValue.Text);
        // The event argument tells listeners whether the field is now empty.
        if (PropertyUpdated != null) PropertyUpdated(this, new ExtPropChangedArgs(String.IsNullOrEmpty(txtBoxValue.Text)));
      }
    }
    #endregion
  }
}
