/*
 * Lays out a two-column table of read-only text boxes, with captions on the left and values on the
 * right, and fills it from a connection's property set. SetProperties reads each named property
 * through ReadProperty into the matching property, which writes its text box. The password is kept
 * only in a field. The two Show flags hide or show the user-name and version rows together with
 * their captions.
 */
using System;
using System.Windows.Forms;
using ESRI.ArcGIS.esriSystem;

namespace ESRI.ArcGIS.JTXUI.Forms
{
	/// <summary>
	/// Read-only view of a database connection: service, database, and, when shown, the user name
	/// and the version.
	/// </summary>
	public class ConnectionProperties : UserControl
	{
		private readonly TableLayoutPanel m_table = new TableLayoutPanel();
		private readonly TextBox m_service = new TextBox();
		private readonly TextBox m_database = new TextBox();
		private readonly TextBox m_userName = new TextBox();
		private readonly TextBox m_version = new TextBox();
		private readonly Label m_userNameLabel = new Label();
		private readonly Label m_versionLabel = new Label();
		private string m_password;
		private bool m_bShowAuthentication = true;
		private bool m_bShowVersion = true;

		public ConnectionProperties()
		{
			m_table.Dock = DockStyle.Fill;
			m_table.ColumnCount = 2;
			// The caption column sizes to its widest label, and the value column takes all the
			// remaining width.
			m_table.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
			m_table.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100f));
			// With two columns the table fills row by row, so each AddRow call, caption then
			// value, makes one row, in this order.
			AddRow(new Label(), Properties.Resources.ConnectionService, m_service);
			AddRow(new Label(), Properties.Resources.ConnectionDatabase, m_database);
			// These captions are fields, unlike the first two, so the Show properties can hide
			// them.
			AddRow(m_userNameLabel, Properties.Resources.ConnectionUserName, m_userName);
			AddRow(m_versionLabel, Properties.Resources.ConnectionVersion, m_version);
			Controls.Add(m_table);
		}

		private void AddRow(Label label, string text, TextBox value)
		{
			label.Text = text;
			label.AutoSize = true;
			label.Anchor = AnchorStyles.Left;
			value.ReadOnly = true;
			value.Dock = DockStyle.Fill;
			m_table.Controls.Add(label);
			m_table.Controls.Add(value);
		}

		public string Service
		{
			get { return m_service.Text; }
			set { m_service.Text = value; }
		}

		public string Database
		{
			get { return m_database.Text; }
			set { m_database.Text = value; }
		}

		public string UserName
		{
			get { return m_userName.Text; }
			set { m_userName.Text = value; }
		}

		/// <summary>
		/// Kept, never shown.
		/// </summary>
		public string Password
		{
			get { return m_password; }
			set { m_password = value; }
		}

		public string Version
		{
			get { return m_version.Text; }
			set { m_version.Text = value; }
		}

		public bool ShowAuthentication
		{
			get { return m_bShowAuthentication; }
			// A chained assignment: the flag field, the caption and the text box all take the same
			// value.
			set { m_bShowAuthentication = m_userNameLabel.Visible = m_userName.Visible = value; }
		}

		public bool ShowVersion
		{
			get { return m_bShowVersion; }
			set { m_bShowVersion = m_versionLabel.Visible = m_version.Visible = value; }
		}

		/// <summary>
		/// Shows the connection's INSTANCE, DATABASE, USER, PASSWORD and VERSION properties.
		/// </summary>
		public void SetProperties(IPropertySet ipPropertySet)
		{
			Service = ReadProperty(ipPropertySet, "INSTANCE");
			Database = ReadProperty(ipPropertySet, "DATABASE");
			UserName = ReadProperty(ipPropertySet, "USER");
			Password = ReadProperty(ipPropertySet, "PASSWORD");
			Version = ReadProperty(ipPropertySet, "VERSION");
		}

		private static string ReadProperty(IPropertySet ipPropertySet, string strName)
		{
			object value = ipPropertySet.GetProperty(strName);
			// A null value shows as an empty text box instead of failing at ToString.
			return value == null ? "" : value.ToString();
		}
	}
}
