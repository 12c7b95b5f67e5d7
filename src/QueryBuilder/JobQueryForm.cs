using System;
using System.Windows.Forms;
using ESRI.ArcGIS.JTX;

namespace ESRI.ArcGIS.JTXUI.QueryBuilder
{
	/// <summary>
	/// Shows or edits a job query: its name, the job fields it lists, the where clause that picks
	/// the jobs and the order clause. OK stores the query in its folder; viewing is read-only.
	/// </summary>
	public class JobQueryForm : Form
	{
		private readonly IJTXJobQueryContainer m_ipParent;
		private IJTXJobQuery m_ipJobQuery;
		private readonly TextBox m_name = new TextBox();
		private readonly TextBox m_fields = new TextBox();
		private readonly TextBox m_where = new TextBox();
		private readonly TextBox m_order = new TextBox();
		private readonly Button m_ok = new Button();
		private readonly Button m_cancel = new Button();

		/// <summary>
		/// Views a query, read-only.
		/// </summary>
		public JobQueryForm(IJTXDatabase ipDatabase, IJTXJobQuery ipJobQuery) : this(ipDatabase, null, ipJobQuery)
		{
			foreach (TextBox box in new TextBox[] { m_name, m_fields, m_where, m_order })
				box.ReadOnly = true;
			m_ok.Visible = false;
			m_cancel.Text = Properties.Resources.Close;
		}

		/// <summary>
		/// A new query in the parent folder.
		/// </summary>
		public JobQueryForm(IJTXDatabase ipDatabase, IJTXJobQueryContainer ipParent) : this(ipDatabase, ipParent, null)
		{
		}

		/// <summary>
		/// Edits a query of the parent folder.
		/// </summary>
		public JobQueryForm(IJTXDatabase ipDatabase, IJTXJobQueryContainer ipParent, IJTXJobQuery ipJobQuery)
		{
			m_ipParent = ipParent;
			InitializeComponent();
			JobQuery = ipJobQuery;
		}

		public IJTXJobQuery JobQuery
		{
			get { return m_ipJobQuery; }
			set
			{
				m_ipJobQuery = value;
				if (value != null)
				{
					m_name.Text = value.Name;
					m_fields.Text = value.Fields;
					m_where.Text = value.WhereClause;
					m_order.Text = value.OrderClause;
				}
			}
		}

		private void InitializeComponent()
		{
			TableLayoutPanel table = new TableLayoutPanel();
			table.Dock = DockStyle.Fill;
			table.ColumnCount = 2;
			table.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
			table.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100f));
			AddRow(table, Properties.Resources.QueryName, m_name);
			AddRow(table, Properties.Resources.QueryFields, m_fields);
			AddRow(table, Properties.Resources.QueryWhereClause, m_where);
			AddRow(table, Properties.Resources.QueryOrderClause, m_order);
			m_where.Multiline = true;
			m_where.Height = 80;

			FlowLayoutPanel buttons = new FlowLayoutPanel();
			buttons.Dock = DockStyle.Bottom;
			buttons.FlowDirection = FlowDirection.RightToLeft;
			buttons.AutoSize = true;
			m_cancel.Text = Properties.Resources.Cancel;
			m_cancel.DialogResult = DialogResult.Cancel;
			m_ok.Text = Properties.Resources.OK;
			m_ok.Click += new EventHandler(m_ok_Click);
			buttons.Controls.Add(m_cancel);
			buttons.Controls.Add(m_ok);

			Controls.Add(table);
			Controls.Add(buttons);
			AcceptButton = m_ok;
			CancelButton = m_cancel;
			Text = Properties.Resources.JobQuery;
			ClientSize = new System.Drawing.Size(460, 240);
			StartPosition = FormStartPosition.CenterParent;
		}

		private static void AddRow(TableLayoutPanel table, string strLabel, TextBox box)
		{
			Label label = new Label();
			label.Text = strLabel;
			label.AutoSize = true;
			box.Dock = DockStyle.Fill;
			table.Controls.Add(label);
			table.Controls.Add(box);
		}

		/// <summary>
		/// A new query is created in the parent folder only now, so Cancel leaves no query behind.
		/// A failed store takes a new query out again and puts an edited one back as it was.
		/// </summary>
		private void m_ok_Click(object sender, EventArgs e)
		{
			if (m_name.Text.Trim().Length == 0)
			{
				MessageBox.Show(this, Properties.Resources.QueryNameRequired, Properties.Resources.Error, MessageBoxButtons.OK, MessageBoxIcon.Warning);
				return;
			}
			IJTXJobQuery ipJobQuery = m_ipJobQuery ?? m_ipParent.CreateQuery();
			string[] old = { ipJobQuery.Name, ipJobQuery.Fields, ipJobQuery.WhereClause, ipJobQuery.OrderClause };
			try
			{
				SetValues(ipJobQuery, m_name.Text.Trim(), m_fields.Text, m_where.Text, m_order.Text);
				ipJobQuery.Store();
				m_ipJobQuery = ipJobQuery;
				DialogResult = DialogResult.OK;
				Close();
			}
			catch (Exception exc)
			{
				if (m_ipJobQuery == null)
					m_ipParent.DeleteJobQuery(ipJobQuery);
				else
					SetValues(ipJobQuery, old[0], old[1], old[2], old[3]);
				MessageBox.Show(this, exc.Message, Properties.Resources.Error, MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
		}

		private static void SetValues(IJTXJobQuery ipJobQuery, string strName, string strFields, string strWhere, string strOrder)
		{
			ipJobQuery.Name = strName;
			ipJobQuery.Fields = strFields;
			ipJobQuery.WhereClause = strWhere;
			ipJobQuery.OrderClause = strOrder;
		}
	}
}
