using System;
using System.Collections.Generic;
using System.Windows.Forms;
using ESRI.ArcGIS.JTX;
using ESRI.ArcGIS.JTXUI.Properties;

namespace ESRI.ArcGIS.JTXUI.Controls
{
    /// <summary>
    /// Shows extended-property records, one group per record with one editor per property, chosen
    /// by the property's display type. Editors write their values into the records; Store saves
    /// the records.
    /// </summary>
    internal class CtrlExtendedPropertyPanel : UserControl
    {
        private readonly List<AuxRecordObject> m_auxRecords = new List<AuxRecordObject>();
        private readonly List<IExtendedPropertyControl> m_controls = new List<IExtendedPropertyControl>();
        private readonly List<string> m_aliases = new List<string>();
        private IJTXDatabase m_pDatabase;
        private bool m_bCanUpdate = false;
        private bool m_bIsDirty = false;

        public CtrlExtendedPropertyPanel()
        {
            this.AutoScroll = true;
        }

        /// <summary>
        /// Editors built after this is set are read-only when it is false.
        /// </summary>
        public bool CanUpdate
        {
            set { m_bCanUpdate = value; }
        }

        /// <summary>
        /// True once an editor reports a change, until the controls are rebuilt or stored.
        /// </summary>
        public bool IsDirty
        {
            get { return m_bIsDirty; }
        }

        public bool CanSave
        {
            get { return m_bIsDirty && m_bCanUpdate; }
        }

        /// <summary>
        /// The database whose system workspace holds the lookup tables of table-list properties.
        /// </summary>
        public void SetDatabase(IJTXDatabase pDatabase)
        {
            m_pDatabase = pDatabase;
        }

        public void AddAuxRecord(AuxRecordObject pAuxRecord)
        {
            m_auxRecords.Add(pAuxRecord);
        }

        public void ClearAuxRecords()
        {
            m_auxRecords.Clear();
        }

        /// <summary>
        /// Removes the groups and editors; the records stay.
        /// </summary>
        public void Clear()
        {
            this.SuspendLayout();
            while (this.Controls.Count > 0)
            {
                this.Controls[0].Dispose();
            }
            this.ResumeLayout();
            m_controls.Clear();
            m_aliases.Clear();
            m_bIsDirty = false;
        }

        /// <summary>
        /// Builds one group per record, in the order added.
        /// </summary>
        public void PopulateControls()
        {
            Clear();
            this.SuspendLayout();
            foreach (AuxRecordObject auxRecord in m_auxRecords)
            {
                IJTXAuxRecord2 pRecord = auxRecord.Record;
                GroupBox group = new GroupBox();
                group.Text = auxRecord.TableAlias;
                group.Dock = DockStyle.Top;
                group.SuspendLayout();
                int height = group.Padding.Vertical + 20;
                for (int i = 0; i < pRecord.Count; i++)
                {
                    Control ctrl = CreateEditor(pRecord, i);
                    IExtendedPropertyControl editor = (IExtendedPropertyControl)ctrl;
                    // Set before the handler is added, so loading the value does not count as an edit.
                    editor.SetPropertyValue(m_pDatabase.JTXWorkspace, pRecord, i);
                    editor.PropertyUpdated += new ExtPropUpdatedEventHandler(editor_PropertyUpdated);
                    ctrl.Enabled = m_bCanUpdate;
                    ctrl.Dock = DockStyle.Top;
                    group.Controls.Add(ctrl);
                    // Docked controls stack from the last added, so each new one goes to the bottom.
                    ctrl.BringToFront();
                    height += ctrl.Height;
                    m_controls.Add(editor);
                    m_aliases.Add(pRecord.get_PropAlias(i));
                }
                group.Height = height;
                group.ResumeLayout();
                this.Controls.Add(group);
                group.BringToFront();
            }
            this.ResumeLayout();
            m_bIsDirty = false;
        }

        private static Control CreateEditor(IJTXAuxRecord2 pRecord, int index)
        {
            switch (pRecord.get_DisplayType(index))
            {
                case jtxPropertyDisplayType.jtxPropertyDisplayTypeFileBrowser:
                    return new CtrlFileProperty();
                case jtxPropertyDisplayType.jtxPropertyDisplayTypeFolderBrowser:
                    return new CtrlFolderProperty();
                case jtxPropertyDisplayType.jtxPropertyDisplayTypeMultiLevelTableList:
                    return new CtrlMultiLevelTableList(pRecord.get_TableListDisplayField(index).Split(',').Length);
                default:
                    return new CtrlTextProperty();
            }
        }

        private void editor_PropertyUpdated(object sender, ExtPropChangedArgs e)
        {
            m_bIsDirty = true;
        }

        /// <summary>
        /// Stores every record. Refuses, and says which, while a required property has no value.
        /// </summary>
        /// <returns>true when the records were stored.</returns>
        public bool Store()
        {
            List<string> missing = new List<string>();
            for (int i = 0; i < m_controls.Count; i++)
            {
                if (m_controls[i].IsRequired && !m_controls[i].PropertyValueIsDefined)
                {
                    missing.Add(m_aliases[i]);
                }
            }
            if (missing.Count > 0)
            {
                MessageBox.Show(string.Format(Resources.RequiredPropertiesMissing, string.Join(", ", missing.ToArray())), Resources.InputNotice, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return false;
            }
            foreach (AuxRecordObject auxRecord in m_auxRecords)
            {
                auxRecord.Record.Store();
            }
            m_bIsDirty = false;
            return true;
        }
    }
}
