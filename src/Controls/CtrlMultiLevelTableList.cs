/*
 * Shows one extended job property as a chain of dropdowns, one per comma-separated display field
 * of a table list, where each level narrows the next and the last level supplies the stored value.
 * SetPropertyValue must run first. It records the workspace, aux record and index, builds the
 * dropdowns through PopulateControls, fills the first level with distinct values and restores any
 * saved value through SelectExisting. Choosing a value in an upper level runs
 * cboItems_SelectedIndexChanged, which queries the next level filtered by every choice above it.
 * Choosing in the last level runs lastDropdown_ItemsSelectedIndexChanged, which takes the store
 * value, writes it to the aux record unless NoUpdate is set, and raises PropertyUpdated.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.JTX;

namespace ESRI.ArcGIS.JTXUI.Controls
{
    /// <summary>
    /// Implements IExtendedPropertyControl so a host can read Data, PropertyValueIsDefined and
    /// IsRequired and listen to PropertyUpdated.
    /// </summary>
    public class CtrlMultiLevelTableList : UserControl, IExtendedPropertyControl
    {
        private IWorkspace m_pWorkspace;
        private IJTXAuxRecord m_pAuxRecord;
        /// <summary>
        /// Position of the property in m_pAuxRecord; every aux record call in this class passes it.
        /// </summary>
        private int m_iIndex;
        private string m_strAlias;
        /// <summary>
        /// Current store value: the aux record's value after SetPropertyValue, then the Store part
        /// of the last-level selection; it may be DBNull.Value.
        /// </summary>
        private object m_data;
        /// <summary>
        /// When true, last-level choices still update m_data and the caption but are not written to
        /// the aux record and do not raise PropertyUpdated.
        /// </summary>
        private bool m_bNoUpdate;

        /// <summary>
        /// One dropdown per display field in level order; a dropdown's Index is its position here
        /// and its Tag holds its field name, and the query code relies on both.
        /// </summary>
        private List<CtrlDropdownBase> m_pDropdowns;
        /// <summary>
        /// Table, comma-separated display fields and store field, read from the aux record in
        /// SetPropertyValue.
        /// </summary>
        private TableListQuery m_pTableListQuery;

        private System.ComponentModel.IContainer components = null;
        private CtrlDropdownBase ctrlDropdownBase1;
        private System.Windows.Forms.GroupBox grpMultilevel;
        private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel1;

        #region Constructors
        /// <summary>
        /// Only the height depends on levels; the dropdowns themselves are built later from the
        /// display fields. Each level adds the designer dropdown's height plus its vertical
        /// margins, on top of the padding and 20 extra pixels. For example, vertical padding 10,
        /// dropdown height 40 and margin 6 with three levels give 10 + 20 + 46 * 3 = 168.
        /// </summary>
        public CtrlMultiLevelTableList(int levels)
        {
            InitializeComponent();
            m_pDropdowns = new List<CtrlDropdownBase>();
            grpMultilevel.Height = grpMultilevel.Padding.Vertical + 20 + (ctrlDropdownBase1.Height + ctrlDropdownBase1.Margin.Vertical) * levels;
            this.Height = grpMultilevel.Height + grpMultilevel.Margin.Vertical;
        }
        #endregion

        #region IExtendedPropertyControl Member
        public void SetPropertyValue(IWorkspace pWorkspace, IJTXAuxRecord pAuxRecord, int index)
        {
            this.Cursor = Cursors.WaitCursor;
            try {
                m_pWorkspace = pWorkspace;
                m_pAuxRecord = pAuxRecord;
                m_iIndex = index;

                //Initialize aux values if not yet initialzied
                //We need to set the values first or the joined values script wont be set either
                pAuxRecord.get_Data(index);

                IJTXAuxRecord2 pAuxRecord2 = (IJTXAuxRecord2)pAuxRecord;
                // The store field is the column whose value is saved; the display fields name the
                // levels, from top to bottom.
                m_pTableListQuery = new TableListQuery(pAuxRecord2.get_TableListClass(index), pAuxRecord2.get_TableListDisplayField(index), pAuxRecord2.get_TableListStoreField(index));

                //parse display fields
                string[] displayFields = m_pTableListQuery.DisplayField.Split(',');
                PopulateControls(displayFields);

                //pull initial results
                IQueryDef2 queryDef = ((IFeatureWorkspace)pWorkspace).CreateQueryDef() as IQueryDef2;
                // Only the first level is loaded here; lower levels are filled when the level
                // above is chosen.
                queryDef.Tables = m_pTableListQuery.Table;
                queryDef.SubFields = displayFields[0];
                // A single list is also the last one, so its items are display/store pairs.
                if (displayFields.Length == 1) queryDef.SubFields += "," + m_pTableListQuery.StoreField;
                // DISTINCT keeps each first-level value once even when many rows share it.
                queryDef.PrefixClause = "DISTINCT";
                ICursor cursor = queryDef.Evaluate();
                int displayFieldIdx = cursor.FindField(displayFields[0]);
                IRow row;
                string value;
                while ((row = cursor.NextRow()) != null) {
                    value = row.get_Value(displayFieldIdx) as string;
                    // With one level, the store value is read from column 1, the position of
                    // StoreField in SubFields. With more levels, only the display text is kept,
                    // because pairs are needed only in the last level.
                    m_pDropdowns[0].cboItems.Items.Add(displayFields.Length == 1 ? (object)new FieldPair(value, row.get_Value(1)) : value);
                }
                // Runs after the first level is filled, because SelectExisting selects among
                // existing items.
                SelectExisting();

                //grpMultilevel house all drop downs so we evaluate the visibility of this
                //single group box per this control instead of individually
                bool bCanUpdate = pAuxRecord.get_CanUpdate(index);
                grpMultilevel.Enabled = bCanUpdate;

                //set prop alias
                string star = "";
                if (pAuxRecord.get_Required(index)) {
                    star = "*";
                    grpMultilevel.ForeColor = Color.Blue;
                    grpMultilevel.Font = new Font(grpMultilevel.Font, grpMultilevel.Font.Style | FontStyle.Bold);
                }
                m_strAlias = star + pAuxRecord.get_PropAlias(index);
                // A DBNull value shows as an empty store value in the caption.
                string sData = pAuxRecord2.get_Data(index) == System.DBNull.Value ? "" : pAuxRecord2.get_Data(index).ToString();
                grpMultilevel.Text = string.Format("{0} ({1}: {2})", m_strAlias, pAuxRecord2.get_TableListStoreField(index), sData);

                //save data
                this.m_data = pAuxRecord2.get_Data(index);
            }
            finally {
                this.Cursor = Cursors.Default;
            }
        }

        /// <summary>
        /// True only when the last level has a selection; choices in upper levels alone do not
        /// define the value.
        /// </summary>
        public bool PropertyValueIsDefined
        {
            get {
                return m_pDropdowns != null &&
                    m_pDropdowns[m_pDropdowns.Count - 1] != null &&
                    m_pDropdowns[m_pDropdowns.Count - 1].cboItems.SelectedItem != null;
            }
        }

        public bool IsRequired
        {
            get { return m_pAuxRecord.get_Required(m_iIndex); }
        }

        /// <summary>
        /// Backing delegate for PropertyUpdated, invoked from the last-level handler.
        /// </summary>
        private ExtPropUpdatedEventHandler m_propertyUpdated;

        public event ExtPropUpdatedEventHandler PropertyUpdated
        {
            add
            {
                m_propertyUpdated += value;
            }
            remove
            {
                m_propertyUpdated -= value;
            }
        }

        public bool NoUpdate
        {
            get { return m_bNoUpdate; }
            set { m_bNoUpdate = value; }
        }

        public object Data
        {
            get { return m_data; }
        }
        #endregion

        #region Events
        /// <summary>
        /// Handles the last level only. Its items are FieldPairs, added by SetPropertyValue for one
        /// level or by cboItems_SelectedIndexChanged otherwise, so the selected item's Store is the
        /// value to save. Nothing changes when the record is unset, cannot be updated, or nothing
        /// is selected.
        /// </summary>
        private void lastDropdown_ItemsSelectedIndexChanged(object sender, EventArgs e)
        {
            // The sender is taken to be the dropdown control itself, not its inner combo box.
            CtrlDropdownBase pControl = sender as CtrlDropdownBase;
            ComboBox cbo = pControl.cboItems;

            if (m_pAuxRecord == null || !m_pAuxRecord.get_CanUpdate(this.m_iIndex) || cbo.SelectedIndex < 0) return;

            IJTXAuxRecord2 pAuxRecord2 = (IJTXAuxRecord2)m_pAuxRecord;

            //update Data
            this.m_data = ((FieldPair)cbo.SelectedItem).Store;

            //update group box with store field value
            string sData = m_data == System.DBNull.Value ? "" : m_data.ToString();
            grpMultilevel.Text = string.Format("{0} ({1}: {2})", m_strAlias, pAuxRecord2.get_TableListStoreField(m_iIndex), sData);

            // The caption is updated before this check, so it reflects the choice even when
            // NoUpdate is set.
            if (!this.NoUpdate) {
                //set updated value
                m_pAuxRecord.set_Data(m_iIndex, m_data);

                //fire propUpdated if supplied
                if (m_propertyUpdated != null) {
                    m_propertyUpdated(this, new ExtPropChangedArgs(cbo.SelectedItem == null));
                }
            }
        }

        /// <summary>
        /// Handles every level except the last: it refills the next level with the distinct values
        /// that match all choices from level 0 down to the one that changed.
        /// </summary>
        private void cboItems_SelectedIndexChanged(object sender, EventArgs e)
        {
            this.Cursor = Cursors.WaitCursor;

            try {
                CtrlDropdownBase pControl = sender as CtrlDropdownBase;
                if (pControl.cboItems.SelectedIndex < 0) return;
                // This handler is never attached to the last dropdown, so Index + 1 is in range.
                CtrlDropdownBase nextDD = m_pDropdowns[pControl.Index + 1];

                //build where clause going back up the ladder
                StringBuilder where = new StringBuilder();
                // Example: choices "Ohio" at level 0 and "Lake" at level 1 on fields STATE and
                // COUNTY give UPPER(STATE) = 'OHIO' AND UPPER(COUNTY) = 'LAKE'. The comparison
                // ignores case, and single quotes in values are doubled.
                for (int i = 0; i <= pControl.Index; i++) {
                    string value = m_pDropdowns[i].cboItems.SelectedItem.ToString().ToUpper();
                    // A null database value was added as DBNull's string, which is empty, so it is
                    // matched as either NULL or an empty string.
                    if (string.IsNullOrEmpty(value))
                        where.AppendFormat("({0} IS NULL OR {0} = '') AND ", m_pDropdowns[i].Tag.ToString());
                    else
                        where.AppendFormat("UPPER({0}) = '{1}' AND ", m_pDropdowns[i].Tag.ToString(), value.Replace("'", "''"));
                }
                //remove AND at end
                where.Remove(where.Length - 5, 5);

                IQueryDef2 queryDef = ((IFeatureWorkspace)m_pWorkspace).CreateQueryDef() as IQueryDef2;
                queryDef.Tables = m_pTableListQuery.Table;
                queryDef.PrefixClause = "DISTINCT";
                queryDef.SubFields = nextDD.Tag as string;
                queryDef.WhereClause = where.ToString();
                // The last level also needs the store field, so its items can be built as
                // FieldPairs.
                if (nextDD.Index == m_pDropdowns.Count - 1)
                    queryDef.SubFields += "," + m_pTableListQuery.StoreField;

                ICursor cursor = queryDef.Evaluate();
                IRow row;
                ComboBox.ObjectCollection items = nextDD.cboItems.Items;
                // Items left from an earlier choice are dropped before the refill.
                items.Clear();
                while ((row = cursor.NextRow()) != null) {
                    if (nextDD.Index == m_pDropdowns.Count - 1) {
                        items.Add(new FieldPair(row.get_Value(0), row.get_Value(1)));
                    }
                    else
                        items.Add(row.get_Value(0).ToString());
                }

                // A single match is selected at once. Otherwise, the levels below the next one are
                // emptied, since their items came from the previous choice.
                if (items.Count == 1)
                    nextDD.cboItems.SelectedIndex = 0;
                else {
                    //clear out all further dropdowns
                    for (int i = nextDD.Index + 1; i < m_pDropdowns.Count; i++) {
                        m_pDropdowns[i].cboItems.Items.Clear();
                    }
                }
            }
            finally {
                this.Cursor = Cursors.Default;
            }
        }
        #endregion

        #region Helper Methods
        /// <summary>
        /// Builds one dropdown per display field. The designer's dropdown becomes level 0, and the
        /// rest are created at the same size and added to the flow panel. Each gets the cascade
        /// handler except the last, which gets the handler that saves the value; with one field,
        /// the first dropdown is also the last.
        /// </summary>
        private void PopulateControls(string[] displayFields)
        {
            grpMultilevel.SuspendLayout();
            try {
                //Add first Dropdown not in loop
                //(we dont have an existing dropdown to duplicate)
                ctrlDropdownBase1.lblPropertyName.Text = displayFields[0];
                ctrlDropdownBase1.Tag = displayFields[0];
                if (displayFields.Length == 1) {
                    ctrlDropdownBase1.ItemsSelectedIndexChanged += new EventHandler(lastDropdown_ItemsSelectedIndexChanged);
                }
                else {
                    ctrlDropdownBase1.ItemsSelectedIndexChanged += new EventHandler(cboItems_SelectedIndexChanged);
                }
                m_pDropdowns.Add(ctrlDropdownBase1);

                //Add rest of dropdowns
                for (int i = 1; i < displayFields.Length; i++) {
                    //Create a new dropdown
                    CtrlDropdownBase ddb = new CtrlDropdownBase();

                    //set select handler
                    if (i == displayFields.Length - 1) {
                        ddb.ItemsSelectedIndexChanged += new EventHandler(lastDropdown_ItemsSelectedIndexChanged);
                    }
                    else {
                        ddb.ItemsSelectedIndexChanged += new EventHandler(cboItems_SelectedIndexChanged);
                    }
                    //set name/desc
                    ddb.lblPropertyName.Text = displayFields[i];
                    ddb.Tag = displayFields[i];
                    ddb.Size = ctrlDropdownBase1.Size;
                    // Index ties the dropdown to its position in m_pDropdowns, which the handlers
                    // use to find the next level.
                    ddb.Index = i;
                    flowLayoutPanel1.Controls.Add(ddb);

                    m_pDropdowns.Add(ddb);
                }
            }
            finally {
                // Layout was suspended so that adding the dropdowns causes a single layout pass
                // here.
                grpMultilevel.ResumeLayout(true);
            }
        }

        /// <summary>
        /// Restores the saved store value into the dropdowns. It reads the first row whose store
        /// field matches the value, ignoring case, and fetches all display fields in level order so
        /// that column i belongs to dropdown i.
        /// </summary>
        private void SelectExisting()
        {
            object data = m_pAuxRecord.get_Data(m_iIndex);
            if (data != DBNull.Value) {
                //build where clause
                string where = string.Format("UPPER({0}) = '{1}'", m_pTableListQuery.StoreField, data.ToString().ToUpper().Replace("'", "''"));

                //build sub fields
                StringBuilder sb = new StringBuilder();
                for (int i = 0; i < m_pDropdowns.Count; i++) {
                    sb.AppendFormat("{0},", m_pDropdowns[i].Tag.ToString());
                }
                //remove comma at end
                sb.Remove(sb.Length - 1, 1);

                //execute query
                IQueryDef queryDef = ((IFeatureWorkspace)m_pWorkspace).CreateQueryDef();
                queryDef.Tables = m_pTableListQuery.Table;
                queryDef.SubFields = sb.ToString();
                queryDef.WhereClause = where;
                ICursor cursor = queryDef.Evaluate();

                IRow row = cursor.NextRow();
                // No matching row leaves every dropdown unselected.
                if (row == null) return;

                //update dropdowns
                for (int i = 0; i < m_pDropdowns.Count - 1; i++) {
                    // Upper levels hold plain strings, so each is selected by its text. Level i +
                    // 1 has items to select only after level i's selection has refilled it through
                    // cboItems_SelectedIndexChanged.
                    m_pDropdowns[i].cboItems.SelectedItem = row.get_Value(i).ToString();
                }

                // The last level holds FieldPairs and is matched by exact string comparison of
                // Store, unlike the case-insensitive query above.
                foreach (FieldPair itm in m_pDropdowns[m_pDropdowns.Count - 1].cboItems.Items) {
                    if (itm == null) continue;
                    if (itm.Store.ToString() == data.ToString()) {
                        m_pDropdowns[m_pDropdowns.Count - 1].cboItems.SelectedItem = itm;
                        break;
                    }
                }
            }
        }
        #endregion

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout: the group box holds a flow panel, which holds the first dropdown, with
        /// sizes and texts taken from the resources.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CtrlMultiLevelTableList));
            this.grpMultilevel = new System.Windows.Forms.GroupBox();
            this.flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
            this.ctrlDropdownBase1 = new CtrlDropdownBase();
            this.grpMultilevel.SuspendLayout();
            this.flowLayoutPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // grpMultilevel
            // 
            this.grpMultilevel.Controls.Add(this.flowLayoutPanel1);
            resources.ApplyResources(this.grpMultilevel, "grpMultilevel");
            this.grpMultilevel.Name = "grpMultilevel";
            this.grpMultilevel.TabStop = false;
            // 
            // flowLayoutPanel1
            // 
            this.flowLayoutPanel1.Controls.Add(this.ctrlDropdownBase1);
            resources.ApplyResources(this.flowLayoutPanel1, "flowLayoutPanel1");
            this.flowLayoutPanel1.Name = "flowLayoutPanel1";
            // 
            // ctrlDropdownBase1
            // 
            this.ctrlDropdownBase1.Index = 0;
            resources.ApplyResources(this.ctrlDropdownBase1, "ctrlDropdownBase1");
            this.ctrlDropdownBase1.Name = "ctrlDropdownBase1";
            // 
            // CtrlMultiLevelTableList
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.grpMultilevel);
            this.Name = "CtrlMultiLevelTableList";
            this.grpMultilevel.ResumeLayout(false);
            this.flowLayoutPanel1.ResumeLayout(false);
            this.ResumeLayout(false);

        }
    }
}
