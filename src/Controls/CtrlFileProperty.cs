/*
 * Edits a file-path value held in one field of an auxiliary record, using a label, a text box and
 * a browse button. SetPropertyValue fills the controls from the record and only then keeps the
 * record and field index. After that, every text change, whether typed or picked in the file
 * dialog, is written back to that field and raised as PropertyUpdated.
 */
using System;
using System.Windows.Forms;
using Drawing = System.Drawing;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.JTX;
namespace ESRI.ArcGIS.JTXUI.Controls
{
  internal partial class CtrlFileProperty : UserControl, IExtendedPropertyControl
  {
    IWorkspace m_pWorkspace;
    IJTXAuxRecord2 m_pAuxRecord;
    int m_iIndex;
    /// <summary>
    /// Static so every instance shares one bitmap, loaded and made transparent only once.
    /// </summary>
    static Drawing.Bitmap m_pBrowseIcon;

    public CtrlFileProperty()
    {
      InitializeComponent();
      if (m_pBrowseIcon == null)
      {
        m_pBrowseIcon = JTXUI.Properties.Resources.OpenFolderBitmap;
        // The color of the top-left pixel is taken as the background to make transparent.
        m_pBrowseIcon.MakeTransparent(m_pBrowseIcon.GetPixel(0, 0));
      }

      cmdBrowse.Image = m_pBrowseIcon;
    }

    #region IExtendedPropertyControl Members

    public void SetPropertyValue(IWorkspace pWorkspace, IJTXAuxRecord pAuxRecord, int index)
    {
      object val = pAuxRecord.get_Data(index);

      // DBNull and an empty string both give an empty text box.
      if (val != System.DBNull.Value && (string)val != "")
        txtBoxValue.Text = (string)val;
      else
        txtBoxValue.Text = "";

      bool bCanUpdate = pAuxRecord.get_CanUpdate(index);
      txtBoxValue.Enabled = bCanUpdate;
      cmdBrowse.Enabled = bCanUpdate;
      string reqCode = "";
      if (pAuxRecord.get_Required(index))
      {
        reqCode = "*";
        lblPropertyName.ForeColor = Drawing.Color.Blue;
        lblPropertyName.Font = new Drawing.Font(lblPropertyName.Font, lblPropertyName.Font.Style | Drawing.FontStyle.Bold);
      }
      lblPropertyName.Text = reqCode + pAuxRecord.get_PropAlias(index);

      // Stored after the text is set, so on the first call TextChanged finds no record and the
      // initial fill is neither written back nor reported.
      m_pWorkspace = pWorkspace;
      m_pAuxRecord = (IJTXAuxRecord2)pAuxRecord;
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

    public event ExtPropUpdatedEventHandler PropertyUpdated;

    #endregion

    #region Control handlers
    private void txtBoxValue_TextChanged(object sender, EventArgs e)
    {
      // Writes only once a record is bound and its field is updatable.
      if (m_pAuxRecord != null && m_pAuxRecord.get_CanUpdate(m_iIndex))
      {
        m_pAuxRecord.set_Data(m_iIndex, txtBoxValue.Text);
        if (PropertyUpdated != null) PropertyUpdated(this, new ExtPropChangedArgs(String.IsNullOrEmpty(txtBoxValue.Text)));
      }
    }

    private void cmdBrowse_Click(object sender, EventArgs e)
    {
      OpenFileDialog openFileDialog = new OpenFileDialog();
      openFileDialog.Filter = m_pAuxRecord.get_Filter(m_iIndex);
      openFileDialog.RestoreDirectory = true;

      if (openFileDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
      {      
        // Setting the text raises TextChanged, which stores the chosen path in the record.
        txtBoxValue.Text = openFileDialog.FileName;

      }
    }
    #endregion
  }
}
