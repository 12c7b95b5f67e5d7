/*
 * Shows a tree of job queries: the public query container, the current user's container and a
 * search folder of temporary queries that callers add. Attach stores the application and calls
 * LoadJobQueries, which rebuilds the tree and the two ID lookups that mark user-owned containers
 * and queries. Each mouse click hit-tests the tree and records the node it lands on in
 * m_pseudoSelectedNode. A left click runs that node's query and raises OnJobQueryChanged with the
 * results; a right click shows a context menu whose items depend on the node kind and ownership.
 * The menu handlers all act on the recorded node, so a click must come before them, and edit, new
 * and delete also check the manage-query privilege.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using System.Drawing;

using ESRI.ArcGIS.JTX;
using ESRI.ArcGIS.JTXUI.QueryBuilder;
using ESRI.ArcGIS.JTXUI.JTXShared;
using ESRI.ArcGIS.JTXUI.JTXUIFoundation;
using ESRI.ArcGIS.JTX.Utilities;

using System.Xml.Xsl;
using System.Xml;
using System.Xml.XPath;
using System.Xml.Schema;
using System.IO;

using Infragistics.Win.Misc;
using Infragistics.Win.UltraWinTree;

namespace ESRI.ArcGIS.JTXUI
{
  /// <summary>
  /// Summary description for panelContents.
  /// </summary>
  public class panelContents : System.Windows.Forms.UserControl, IJTXContentsPanel, IJTXJobContentsPanel
  {
    // Queries
    private OnJobQueryChangedEventHandler m_onJobQueryChanged = null;

    // Local members
    private IJTXApplication m_ipApplication = null;
    private IJTXView m_ipParentView = null;

    /// <summary>
    /// The folder and query icons come from resources in the constructor. Containers and the search
    /// folder swap between the open and closed icons as they expand and collapse.
    /// </summary>
    private Bitmap m_iconClosedFolder = null;
    private Bitmap m_iconOpenFolder = null;
    private Bitmap m_iconQuery = null;

    /// <summary>
    /// IDs of the user container and every container below it, plus containers created through the
    /// menu. The right-click menu shows New, Edit and Delete only for containers whose ID is listed
    /// here.
    /// </summary>
    private List<int> m_userQueryContainerLookup = null;
    /// <summary>
    /// IDs of queries loaded under the user container or created through the menu. A job query not
    /// listed here gets only View and Export in its context menu.
    /// </summary>
    private List<int> m_userQueryLookup = null;

    /// <summary>
    /// The node last hit by a left or right mouse click, tracked apart from the tree's own
    /// selection. It is set only in CheckClick and set to null after a delete; the menu handlers
    /// read it.
    /// </summary>
    private UltraTreeNode m_pseudoSelectedNode = null;
    /// <summary>
    /// The search folder node. LoadJobQueries clears the tree's roots but re-adds this same node
    /// object, so temporary queries added to it survive a reload.
    /// </summary>
    private UltraTreeNode m_searchTreeNode = null;
    /// <summary>
    /// The last job query whose results were built without an exception on a left click.
    /// RunLastJobQuery reruns it, and CSV export reuses the view's current results when the chosen
    /// query has the same ID.
    /// </summary>
    private IJTXJobQuery m_ipLastQueryExecuted = null;

    #region Construction and Destruction

    public panelContents()
    {
      InitializeComponent();

      m_iconClosedFolder = Properties.Resources.CloseFolderBitmap;
      m_iconOpenFolder = Properties.Resources.OpenFolderBitmap;
      m_iconQuery = Properties.Resources.QueryBitmap;

      // The top-left pixel's colour is taken as the background and made transparent in each
      // bitmap.
      m_iconClosedFolder.MakeTransparent(m_iconClosedFolder.GetPixel(0, 0));
      m_iconOpenFolder.MakeTransparent(m_iconOpenFolder.GetPixel(0, 0));
      m_iconQuery.MakeTransparent(m_iconQuery.GetPixel(0, 0));
    }
    #endregion

    #region Local Methods
    /// <summary>
    /// Rebuilds the tree from the current database: the public container, then the user's
    /// container, each walked recursively, then the search folder re-added last. It does nothing to
    /// the tree until an application is attached. Listeners are always notified at the end.
    /// </summary>
    private void LoadJobQueries()
    {
      if(m_ipApplication != null)
      {
        IJTXDatabase database = m_ipApplication.CurrentDatabase;
        if(database != null)
        {
          IJTXConfiguration config = database.ConfigurationManager;

          // Get the query containers - public one is reserved for no users
          IJTXJobQueryContainer publicQueryContainer = config.GetPublicQueryContainer();
          // The user container is looked up by the Windows login name of the current process.
          IJTXJobQueryContainer userQueryContainer = config.GetUserQueryContainer(System.Environment.UserName);

          // Clear any cached query information
          if(m_userQueryContainerLookup == null) 
            m_userQueryContainerLookup = new List<int>();
          else
            m_userQueryContainerLookup.Clear();

          // The lookups are emptied before the reload, so IDs from an earlier load or from earlier
          // menu actions don't carry over.
          if(m_userQueryLookup == null) 
            m_userQueryLookup = new List<int>();
          else
            m_userQueryLookup.Clear();

          // Initialize query container names if they're not already named
          if(publicQueryContainer.Name.Length == 0)
          {
            // A container with an empty name gets a default label from resources and is stored
            // back to the database. This happens only when the name is empty, so existing names
            // are never overwritten.
            publicQueryContainer.Name = Properties.Resources.LabelPublicQueries;
            publicQueryContainer.Store();
          }

          if(userQueryContainer.Name.Length == 0)
          {
            userQueryContainer.Name = Properties.Resources.LabelUserQueries;
            userQueryContainer.Store();
          }
          
          // Load the public query containers first.  This will recursively load their data as well
          m_tree.Nodes.Clear();

          // The public tree is loaded with bUserQuery false, so none of its IDs enter the lookups.
          // The user tree is loaded second with true. This gives the root order public, user,
          // search.
          ExpandQueryContainerNode(null, publicQueryContainer, false);
          ExpandQueryContainerNode(null, userQueryContainer, true);
        }
        // The existing search node is passed back in, so its temporary queries stay. On the first
        // load it is null and a fresh node is created.
        m_searchTreeNode = AddSearchNodeToTree(m_searchTreeNode);
      }

      // Notify listeners that the query changed
      if (m_onJobQueryChanged != null)
      {
        // The event is raised with null arguments to tell listeners that any earlier results no
        // longer match the tree.
        m_onJobQueryChanged(this, null);
      }
    }

    /// <summary>
    /// Depth-first recursion. It adds this container's node, then the nodes of all subcontainers,
    /// then this container's queries, and passes bUserQuery down unchanged to every level. Each
    /// container node is left expanded, and the node is returned so the children can attach to it.
    /// </summary>
    private UltraTreeNode ExpandQueryContainerNode(UltraTreeNode parentNode, IJTXJobQueryContainer ipContainer, bool bUserQuery)
    {
      // Build the current node
      UltraTreeNode node = AddContainerQueryNodeToTree(parentNode, ipContainer);
      if(bUserQuery)
        m_userQueryContainerLookup.Add(ipContainer.ID);

      // Proceed to enumerate subcontainers
      IJTXJobQueryContainerSet subContainers = ipContainer.SubContainers;
      int iContainerCount = subContainers.Count;
      for(int i = 0; i < iContainerCount; i++)
      {
        IJTXJobQueryContainer subContainer = subContainers[i];
        ExpandQueryContainerNode(node, subContainer, bUserQuery);
      }

      // Process the queries
      IJTXJobQuerySet queries = ipContainer.Queries;
      int iQueryCount = queries.Count;

      for(int j = 0; j < iQueryCount; j++)
      {
        IJTXJobQuery query = queries[j];
        AddJobQueryNodeToTree(node,query);
        if(bUserQuery)
          m_userQueryLookup.Add(query.ID);
      }

      // Go ahead and expand the current container node
      node.Expanded = true;

      return node;
    }

    /// <summary>
    /// Creates a node whose Tag is the container, so click hit-testing can recover the container
    /// later. Its children are sorted ascending, case-insensitively, under the current culture. A
    /// null parent puts the node at the tree root. A null container returns null and adds nothing.
    /// </summary>
    private UltraTreeNode AddContainerQueryNodeToTree(UltraTreeNode parentNode, IJTXJobQueryContainer ipContainer)
    {
      if (ipContainer != null)
      {
        // Build the node to represent the view and put it in the tree       
        UltraTreeNode node = new UltraTreeNode();
        node.Text = ipContainer.Name;
        node.Tag = ipContainer;
        // The node starts with the open-folder icon because ExpandQueryContainerNode expands every
        // container node.
        node.LeftImages.Add(m_iconOpenFolder);

        // Setup sorting
        node.Nodes.Override.Sort = Infragistics.Win.UltraWinTree.SortType.Ascending;
        node.Nodes.Override.SortComparer = StringComparer.CurrentCultureIgnoreCase;

        if (parentNode != null)
        {
          parentNode.Nodes.Add(node);
        }
        else
        {
          m_tree.Nodes.Add(node);
        }
        return node;
      }
      return null;
    }

    private UltraTreeNode AddJobQueryNodeToTree(UltraTreeNode parentNode, IJTXJobQuery ipQuery)
    {
      // Saved job queries are labelled with their own name.
      return AddObjectNodeToTree(parentNode, ipQuery, ipQuery.Name);
    }

    private UltraTreeNode AddQueryNodeToTree(UltraTreeNode parentNode, IJTXTempJobQuery ipQuery, string strName)
    {
      // Temporary queries take a caller-supplied label, which AddSearchQuery also writes into the
      // query's name.
      return AddObjectNodeToTree(parentNode, ipQuery, strName);
    }

    /// <summary>
    /// Adds a query-icon leaf tagged with obj under parentNode. Unlike container nodes there is no
    /// root case, so parentNode must not be null. A null obj returns null.
    /// </summary>
    private UltraTreeNode AddObjectNodeToTree(UltraTreeNode parentNode, object obj, string strNodeText)
    {
      if (obj != null)
      {
        // Build the node to represent the view and put it in the tree       
        UltraTreeNode node = new UltraTreeNode();
        node.Text = strNodeText;
        node.Tag = obj;
        node.LeftImages.Add(m_iconQuery);

        parentNode.Nodes.Add(node);
        return node;
      }
      return null;
    }

    /// <summary>
    /// The first call creates a root node labelled from resources. Later calls append the kept node
    /// again after the roots were cleared and reset its icon, so its children remain. Its Tag is
    /// set to null, so clicks on it match none of the query or container types.
    /// </summary>
    private UltraTreeNode AddSearchNodeToTree(UltraTreeNode defaultNode)
    {
      UltraTreeNode searchNode = null;
      if (defaultNode == null)
      {
        searchNode = m_tree.Nodes.Add(Properties.Resources.SearchesQuery);
      }
      else
      {
        m_tree.Nodes.Add(defaultNode);
        searchNode = defaultNode;
        searchNode.LeftImages.Clear();
      }
      searchNode.LeftImages.Add(m_iconOpenFolder);
      searchNode.Tag = null;
      searchNode.Expanded = true;
      return searchNode;
    }

    /// <summary>
    /// Pre-order search over the given nodes. A node is tested before its children, and the first
    /// node whose Tag is an IJTXJobQuery is returned. It returns null when no node matches.
    /// </summary>
    private UltraTreeNode FindFirstQueryNode(TreeNodesCollection nodes)
    {
      int nodeCount = nodes.Count;
      for (int i = 0; i < nodeCount; i++)
      {
        UltraTreeNode node = nodes[i];

        if (node.Tag is IJTXJobQuery)
        {
          return node;
        }

        if (node.Nodes.Count > 0)
        {
          UltraTreeNode foundNode = FindFirstQueryNode(node.Nodes);
          if (foundNode != null)
          {
            return foundNode;
          }
        }
      }
      return null;
    }

    /// <summary>
    /// Hit-tests at the point and returns the node's tag only if it is a job query, otherwise null.
    /// Like the two methods below, it re-runs CheckClick, which updates m_pseudoSelectedNode on
    /// every call.
    /// </summary>
    private IJTXJobQuery CheckIfClickedJobQuery(int x, int y)
    {
      object obj = CheckClick(x, y);
      if (obj != null)
      {
        return obj as IJTXJobQuery;
      }
      return null;
    }

    private IJTXJobQueryContainer CheckIfClickedQueryContainer(int x, int y)
    {
      object obj = CheckClick(x, y);
      if (obj != null)
      {
        return obj as IJTXJobQueryContainer;
      }
      return null;
    }

    private IJTXTempJobQuery CheckIfClickedQuery(int x, int y)
    {
      object obj = CheckClick(x, y);
      if (obj != null)
      {
        return obj as IJTXTempJobQuery;
      }
      return null;
    }

    /// <summary>
    /// Finds the UI element under the point and asks it for its owning tree node. Clicks on blank
    /// space find no node and leave m_pseudoSelectedNode unchanged. The returned Tag is null for
    /// the search folder.
    /// </summary>
    private object CheckClick(int x, int y)
    {
      Infragistics.Win.UIElement elem = m_tree.UIElement.ElementFromPoint(new Point(x, y));
      if (elem != null)
      {
        UltraTreeNode selectedNode = elem.GetContext(typeof(UltraTreeNode)) as UltraTreeNode;
        if (selectedNode != null)
        {
          // Save the pseudo-selected node so we can use that to launch different views
          m_pseudoSelectedNode = selectedNode;
          return selectedNode.Tag;
        }
      }
      return null;
    }

    /// <summary>
    /// Handles left and right clicks only. It tries a job query first, then (right click only) a
    /// container, then a temporary query. Each check re-hit-tests the same point.
    /// </summary>
    private void Tree_MouseClick(object sender, MouseEventArgs e)
    {
      if ((e.Button == System.Windows.Forms.MouseButtons.Left) || (e.Button == System.Windows.Forms.MouseButtons.Right))
      {
        // Check if clicked on job query node element
        IJTXJobQuery jobQuery = null;
        IJTXJobQueryContainer jobQueryContainer = null;
        IJTXTempJobQuery tempQuery = null;

        if ( (jobQuery = CheckIfClickedJobQuery(e.X, e.Y)) != null )
        {
          IJTXQueryResults ipResults;

          if(e.Button == System.Windows.Forms.MouseButtons.Left)
          {
            // If on, fire the onJobQueryChanged event
            if(m_onJobQueryChanged != null)
            {
              ipResults = null;
              try
              {
                ipResults = new JTXQueryResults(m_ipApplication, jobQuery);
                // Recorded only if building the results did not throw.
                m_ipLastQueryExecuted = jobQuery;
              }
              catch(System.Exception exc)
              {
                System.Windows.Forms.MessageBox.Show(this, exc.Message);
                ipResults = null;
              }

              // The event fires even when building the results failed, with null results, so
              // listeners drop stale jobs.
              m_onJobQueryChanged(this, new JobQueryChangedArgs(ipResults));
            }
          }
          else if(e.Button == System.Windows.Forms.MouseButtons.Right)
          {
            // Check if this node is a user query node - - this will dictate context menu buttons
            bool bIsUser = m_userQueryLookup.Contains(jobQuery.ID);
            menuItem_view.Visible = true;
            menuItem_new.Visible = false;
            menuItem_edit.Visible = bIsUser;
            menuItem_delete.Visible = bIsUser;
            menuItem_store.Visible = false;
            toolStripSeparator1.Visible = menuItem_exportToCSV.Visible = true;

            contextMenu_jobQuery.Show(m_tree, new Point(e.X, e.Y));
          }
        }
        else
        {

          if(e.Button == System.Windows.Forms.MouseButtons.Right)
          {
            if ((jobQueryContainer = CheckIfClickedQueryContainer(e.X, e.Y)) != null )
            {
              // For a container, root containers have no parent, so View, Edit and Delete are
              // hidden for them. New appears only for user containers. For example, the user root
              // shows only New, a user subfolder shows View, New, Edit and Delete, a public
              // subfolder shows View only, and the public root shows nothing.
              bool bIsUser = m_userQueryContainerLookup.Contains(jobQueryContainer.ID);
              bool bHasParent = jobQueryContainer.Parent != null;

              // Check if this node is a user query conatainer node - - this will dictate context menu buttons
              menuItem_view.Visible = bHasParent;
              menuItem_new.Visible = bIsUser;
              menuItem_edit.Visible = bHasParent && bIsUser;
              menuItem_delete.Visible = bHasParent && bIsUser;
              menuItem_store.Visible = false;
              toolStripSeparator1.Visible = menuItem_exportToCSV.Visible = false;

              contextMenu_jobQuery.Show(m_tree, new Point(e.X, e.Y));
              // Returning here keeps the temporary-query check below from also handling this
              // click.
              return;
            }
          }

          // Check if clicked on temporary query node element
          if((tempQuery = CheckIfClickedQuery(e.X, e.Y)) != null)
          {
            if(e.Button == System.Windows.Forms.MouseButtons.Left)
            {
              // If on, fire the onJobQueryChanged event
              if(m_onJobQueryChanged != null)
              {
                // Temporary query results are built from XML the query evaluates. The event is
                // raised only when the XML is not empty, so a failed evaluation leaves listeners'
                // current results in place, unlike a failed job query. m_ipLastQueryExecuted is
                // not updated for temporary queries.
                IJTXQueryResults ipResults = new JTXQueryResults(m_ipApplication);
                try
                {
                  ipResults.XML = tempQuery.JobQuery.EvaluateXML();
                }
                catch (Exception)
                {
                  MessageBox.Show(this, Properties.Resources.InvalidQuery, Properties.Resources.InvalidQueryCaption, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                  ipResults.XML = null;
                }
                  
                if (!string.IsNullOrEmpty(ipResults.XML))
                {
                  m_onJobQueryChanged(this, new JobQueryChangedArgs(ipResults));
                }
              }
            }
            else if(e.Button == System.Windows.Forms.MouseButtons.Right)
            {
              // Temporary queries can be deleted or stored only by users with the manage-query
              // privilege; Export is always offered.
              bool blnCanManageQuery = ConfigurationCache.GetPrivileges().Contains(Constants.PRIV_MANAGE_QUERY);

              menuItem_view.Visible = false;
              menuItem_new.Visible = false;
              menuItem_edit.Visible = false;
              menuItem_delete.Visible = blnCanManageQuery;
              menuItem_store.Visible = blnCanManageQuery;
              toolStripSeparator1.Visible = menuItem_exportToCSV.Visible = true;

              contextMenu_jobQuery.Show(m_tree, new Point(e.X, e.Y));
            }
          }
        }
      }
    }

    /// <summary>
    /// Only container and search-folder nodes swap icons; query leaves keep theirs.
    /// </summary>
    private void Tree_OnAfterExpand(object sender, NodeEventArgs e)
    {
      if (((e.TreeNode.Tag is IJTXJobQuery)|| (e.TreeNode.Tag is IJTXTempJobQuery))== false)
      {
        e.TreeNode.LeftImages.Clear();
        e.TreeNode.LeftImages.Add(m_iconOpenFolder);
      }
    }

    private void Tree_OnAfterCollapse(object sender, NodeEventArgs e)
    {
      if (((e.TreeNode.Tag is IJTXJobQuery) || (e.TreeNode.Tag is IJTXTempJobQuery)) == false)
      {
        e.TreeNode.LeftImages.Clear();
        e.TreeNode.LeftImages.Add(m_iconClosedFolder);
      }
    }

    #endregion
    
    #region IJTXContentsPanel Members

    public Control Panel
    {
      get
      {
        return this;
      }
    }

    #endregion

    #region IJTXJobContentsPanel Implementation

    /// <summary>
    /// m_ipApplication must be set before LoadJobQueries runs, because that method does nothing
    /// without an application. Clearing the search folder's children drops temporary queries left
    /// from an earlier attach.
    /// </summary>
    public void Attach(IJTXApplication ipApplication, IJTXView ipView)
    {
      m_ipApplication = ipApplication;
      m_ipParentView = ipView;

      // Clear cached search queries
      if (m_searchTreeNode != null)
      {
        m_searchTreeNode.Nodes.Clear();
      }

      // Load the job queries from the database
      LoadJobQueries();      
    }

    /// <summary>
    /// Both accessors are synchronized, so adding and removing handlers from different threads
    /// can't interleave.
    /// </summary>
    public event OnJobQueryChangedEventHandler OnJobQueryChanged
    {
      [MethodImpl(MethodImplOptions.Synchronized)]
      add { m_onJobQueryChanged += value; }
      [MethodImpl(MethodImplOptions.Synchronized)]
      remove { m_onJobQueryChanged -= value; }
    }

    #endregion

    #region Component Designer generated code
    /// <summary>
    /// Required designer variable.
    /// </summary>
    private System.Windows.Forms.ToolStripMenuItem menuItem_new;
    private System.Windows.Forms.ToolStripMenuItem menuItem_edit;
    /// <summary>
    /// menuItem_newContainer and menuItem_newQuery sit in menuItem_new's drop-down; menuItem_new
    /// has no click handler of its own.
    /// </summary>
    private System.Windows.Forms.ToolStripMenuItem menuItem_newContainer;
    private System.Windows.Forms.ToolStripMenuItem menuItem_newQuery;
    private System.Windows.Forms.ToolStripMenuItem menuItem_delete;
    private System.Windows.Forms.ToolStripMenuItem menuItem_store;
    private System.ComponentModel.IContainer components;
    private UltraTree m_tree;
    private ContextMenuStrip contextMenu_jobQuery;
    private ToolStripMenuItem menuItem_view;
    private ToolStripSeparator toolStripSeparator1;
    private ToolStripMenuItem menuItem_exportToCSV;

    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
      // components owns the context menu created in InitializeComponent, so disposing it also
      // releases the menu.
      if (disposing && components != null)
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    private void InitializeComponent()
    {
      this.components = new System.ComponentModel.Container();
      Infragistics.Win.UltraWinTree.UltraTreeColumnSet ultraTreeColumnSet1 = new Infragistics.Win.UltraWinTree.UltraTreeColumnSet();

      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(panelContents));
      this.m_tree = new Infragistics.Win.UltraWinTree.UltraTree();
      this.contextMenu_jobQuery = new System.Windows.Forms.ContextMenuStrip(this.components);
      this.menuItem_view = new System.Windows.Forms.ToolStripMenuItem();
      this.menuItem_new = new System.Windows.Forms.ToolStripMenuItem();
      this.menuItem_newContainer = new System.Windows.Forms.ToolStripMenuItem();
      this.menuItem_newQuery = new System.Windows.Forms.ToolStripMenuItem();
      this.menuItem_edit = new System.Windows.Forms.ToolStripMenuItem();
      this.menuItem_delete = new System.Windows.Forms.ToolStripMenuItem();
      this.menuItem_store = new System.Windows.Forms.ToolStripMenuItem();
      this.menuItem_exportToCSV = new System.Windows.Forms.ToolStripMenuItem();
      this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
      ((System.ComponentModel.ISupportInitialize)(this.m_tree)).BeginInit();
      this.contextMenu_jobQuery.SuspendLayout();
      this.SuspendLayout();
      // 
      // m_tree
      // 
      this.m_tree.ColumnSettings.RootColumnSet = ultraTreeColumnSet1;
      resources.ApplyResources(this.m_tree, "m_tree");
      this.m_tree.HideSelection = false;
      this.m_tree.Name = "m_tree";
      this.m_tree.NodeConnectorStyle = Infragistics.Win.UltraWinTree.NodeConnectorStyle.SmallPlusMinus;
      this.m_tree.Scrollable = Infragistics.Win.UltraWinTree.Scrollbar.Vertical;
      this.m_tree.ShowLines = false;
      this.m_tree.MouseClick += new System.Windows.Forms.MouseEventHandler(Tree_MouseClick);
      this.m_tree.AfterCollapse += new Infragistics.Win.UltraWinTree.AfterNodeChangedEventHandler(this.Tree_OnAfterCollapse);
      this.m_tree.AfterExpand += new Infragistics.Win.UltraWinTree.AfterNodeChangedEventHandler(this.Tree_OnAfterExpand);
      // 
      // contextMenu_jobQuery
      // 
      this.contextMenu_jobQuery.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.menuItem_view,
            this.menuItem_new,
            this.menuItem_edit,
            this.menuItem_delete,
            this.menuItem_store,
            this.toolStripSeparator1,
            this.menuItem_exportToCSV});
      this.contextMenu_jobQuery.Name = "contextMenu_jobQuery";
      resources.ApplyResources(this.contextMenu_jobQuery, "contextMenu_jobQuery");
      // 
      // menuItem_view
      // 
      this.menuItem_view.Name = "menuItem_view";
      resources.ApplyResources(this.menuItem_view, "menuItem_view");
      this.menuItem_view.Click += new System.EventHandler(this.menuItem_view_Click);
      // 
      // menuItem_new
      // 
      this.menuItem_new.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.menuItem_newContainer,
            this.menuItem_newQuery});
      this.menuItem_new.Name = "menuItem_new";
      resources.ApplyResources(this.menuItem_new, "menuItem_new");
      // 
      // menuItem_newContainer
      // 
      this.menuItem_newContainer.Name = "menuItem_newContainer";
      resources.ApplyResources(this.menuItem_newContainer, "menuItem_newContainer");
      this.menuItem_newContainer.Click += new System.EventHandler(this.menuItem_newContainer_Click);
      // 
      // menuItem_newQuery
      // 
      this.menuItem_newQuery.Name = "menuItem_newQuery";
      resources.ApplyResources(this.menuItem_newQuery, "menuItem_newQuery");
      this.menuItem_newQuery.Click += new System.EventHandler(this.menuItem_newQuery_Click);
      // 
      // menuItem_edit
      // 
      this.menuItem_edit.Name = "menuItem_edit";
      resources.ApplyResources(this.menuItem_edit, "menuItem_edit");
      this.menuItem_edit.Click += new System.EventHandler(this.menuItem_edit_Click);
      // 
      // menuItem_delete
      // 
      this.menuItem_delete.Name = "menuItem_delete";
      resources.ApplyResources(this.menuItem_delete, "menuItem_delete");
      this.menuItem_delete.Click += new System.EventHandler(this.menuItem_delete_Click);
      // 
      // menuItem_store
      // 
      this.menuItem_store.Name = "menuItem_store";
      resources.ApplyResources(this.menuItem_store, "menuItem_store");
      this.menuItem_store.Click += new System.EventHandler(this.menuItem_store_Click);
      // 
      // menuItem_exportToCSV
      // 
      this.menuItem_exportToCSV.Name = "menuItem_exportToCSV";
      resources.ApplyResources(this.menuItem_exportToCSV, "menuItem_exportToCSV");
      this.menuItem_exportToCSV.Click += new System.EventHandler(this.menuItem_exportToCSV_Click);
      // 
      // toolStripSeparator1
      // 
      this.toolStripSeparator1.Name = "toolStripSeparator1";
      resources.ApplyResources(this.toolStripSeparator1, "toolStripSeparator1");
      // 
      // panelContents
      // 
      resources.ApplyResources(this, "$this");
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.Controls.Add(this.m_tree);
      this.Name = "panelContents";
      ((System.ComponentModel.ISupportInitialize)(this.m_tree)).EndInit();
      this.contextMenu_jobQuery.ResumeLayout(false);
      this.ResumeLayout(false);

    }
    #endregion

    #region Menu Event Handlers
    /// <summary>
    /// Opens a read view of the recorded node. A job query opens JobQueryForm modally, and a
    /// container opens promptQueryContainer's view. Any other tag does nothing. Errors show in a
    /// message box, and the finally block always restores the cursor.
    /// </summary>
    private void menuItem_view_Click(object sender, System.EventArgs e)
    {
      try
      {
        System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;

        if (m_pseudoSelectedNode != null)
        {
          if (m_pseudoSelectedNode.Tag is IJTXJobQuery)
          {
            //open the edit form
            JobQueryForm jobQueryForm = new JobQueryForm(m_ipApplication.CurrentDatabase, m_pseudoSelectedNode.Tag as IJTXJobQuery) { JobQuery = m_pseudoSelectedNode.Tag as IJTXJobQuery };
            jobQueryForm.ShowDialog(this);
          }
          else if (m_pseudoSelectedNode.Tag is IJTXJobQueryContainer)
          {
            promptQueryContainer promptQueryContainerForm = new promptQueryContainer() { QueryContainer = m_pseudoSelectedNode.Tag as IJTXJobQueryContainer };
            promptQueryContainerForm.ViewContainer();
          }
        }
      }
      catch (System.Exception exc)
      {
        System.Windows.Forms.MessageBox.Show(this, exc.Message, Properties.Resources.Error, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
      }
      finally
      {
        System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Default;
      }
    }

    /// <summary>
    /// Creates a subcontainer under the recorded container node after a privilege check. If the
    /// dialog yields a container, its node is added, and its ID goes into the user lookup so its
    /// own menu later offers New, Edit and Delete.
    /// </summary>
    private void menuItem_newContainer_Click(object sender, System.EventArgs e)
    {
      try
      {
        if (ConfigurationCache.GetPrivileges().Contains(Constants.PRIV_MANAGE_QUERY))
        {
          System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;

          // Get the parent node (by this time the user should have selected a parent query container node on the tree view
          if ((m_pseudoSelectedNode.Tag != null) && (m_pseudoSelectedNode.Tag is IJTXJobQueryContainer))
          {
            promptQueryContainer promptQueryContainerForm = new promptQueryContainer();
            promptQueryContainerForm.InitializeQueryContainer(m_pseudoSelectedNode.Tag as IJTXJobQueryContainer);
            promptQueryContainerForm.ShowDialog();

            IJTXJobQueryContainer newQueryContainer = promptQueryContainerForm.QueryContainer;

            if (newQueryContainer != null)
            {
              // Add the container query to the tree view
              AddContainerQueryNodeToTree(m_pseudoSelectedNode, newQueryContainer);
              m_userQueryContainerLookup.Add(newQueryContainer.ID);
            }
          }
        }
        else
        {
          MessageBox.Show(this, Properties.Resources.InsufficientPrivilege, "Privilege Warning", MessageBoxButtons.OK, MessageBoxIcon.Warning);
        }
      }
      catch (System.Exception exc)
      {
        System.Windows.Forms.MessageBox.Show(this, exc.Message, Properties.Resources.Error, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
      }
      finally
      {
        System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Default;
      }
    }

    /// <summary>
    /// Creates a query under the recorded container node. Only an OK dialog result adds the node,
    /// selects it, records its ID as a user query and runs it at once. The event is raised only
    /// when building the results succeeded.
    /// </summary>
    private void menuItem_newQuery_Click(object sender, System.EventArgs e)
    {
      try
      {
        if (ConfigurationCache.GetPrivileges().Contains(Constants.PRIV_MANAGE_QUERY))
        {
          System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;

          // Get the parent node (by this time the user should have selected a parent query node on the tree view)
          if (m_pseudoSelectedNode.Tag is IJTXJobQueryContainer)
          {
            JobQueryForm jqForm = new JobQueryForm(m_ipApplication.CurrentDatabase, m_pseudoSelectedNode.Tag as IJTXJobQueryContainer);
            if (jqForm.ShowDialog(this) == DialogResult.OK)
            {
              IJTXJobQuery jobQuery = jqForm.JobQuery;

              // Add the query to the tree view
              AddJobQueryNodeToTree(m_pseudoSelectedNode, jobQuery).Selected = true;
              m_userQueryLookup.Add(jobQuery.ID);

              // Run the query immediately
              IJTXQueryResults ipResults = null;
              try
              {
                ipResults = new JTXQueryResults(m_ipApplication, jobQuery);
              }
              catch (System.Exception exc)
              {
                System.Windows.Forms.MessageBox.Show(this, exc.Message);
                ipResults = null;
              }

              if (ipResults != null)
              {
                // Fire the onJobQueryChanged event which will query and load new job objects
                m_onJobQueryChanged(this, new JobQueryChangedArgs(ipResults));
              }
            }
          }
        }
        else
        {
          MessageBox.Show(this, Properties.Resources.InsufficientPrivilege, "Privilege Warning", MessageBoxButtons.OK, MessageBoxIcon.Warning);
        }
      }
      catch (System.Exception exc)
      {
        System.Windows.Forms.MessageBox.Show(this, exc.Message, Properties.Resources.Error, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
      }
      finally
      {
        System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Default;
      }
    }

    /// <summary>
    /// Deletes the recorded node after a privilege check. Saved containers and queries are removed
    /// from their parent container, read from the parent node's tag, and then from the tree. Only a
    /// Yes answer deletes; No and Cancel do nothing.
    /// </summary>
    private void menuItem_delete_Click(object sender, System.EventArgs e)
    {
      try
      {
        if (ConfigurationCache.GetPrivileges().Contains(Constants.PRIV_MANAGE_QUERY))
        {
          Cursor.Current = Cursors.WaitCursor;
          //get the parent container
          IJTXJobQueryContainer parentContainer = m_pseudoSelectedNode.Parent.Tag as IJTXJobQueryContainer;

          //is this a container?
          if (m_pseudoSelectedNode.Tag is IJTXJobQueryContainer)
          {
            IJTXJobQueryContainer container = m_pseudoSelectedNode.Tag as IJTXJobQueryContainer;

            string message = string.Format(Properties.Resources.DeleteQueryFolder, container.Name);
            string caption = Properties.Resources.ConfirmDeletion;

            if (MessageBox.Show(this, message, caption, MessageBoxButtons.YesNoCancel) == DialogResult.Yes)
            {
              //delete the sub container
              parentContainer.DeleteSubContainer(container);

              //delete the node
              m_pseudoSelectedNode.Remove();
              m_pseudoSelectedNode = null;
            }
          }
          //is this a job query?
          else if (m_pseudoSelectedNode.Tag is IJTXJobQuery)
          {
            IJTXJobQuery jobQuery = m_pseudoSelectedNode.Tag as IJTXJobQuery;

            string message = string.Format(Properties.Resources.DeleteThing, jobQuery.Name);
            string caption = Properties.Resources.ConfirmDeletion;

            if (MessageBox.Show(this, message, caption, MessageBoxButtons.YesNoCancel) == DialogResult.Yes)
            {
              //delete the job query
              parentContainer.DeleteJobQuery(jobQuery);

              //delete the node
              m_pseudoSelectedNode.Remove();
              // Clearing the recorded node means later menu actions need a fresh click. Listeners
              // are told to drop the deleted query's results.
              m_pseudoSelectedNode = null;

              if (m_onJobQueryChanged != null)
              {
                m_onJobQueryChanged(this, new JobQueryChangedArgs(null));
              }
            }
          }
          // is this a temp job query?
          else if (m_pseudoSelectedNode.Tag is TempJobQuery)
          {
            // Temporary queries live only in the tree, so deleting one just removes its node; the
            // parent container is not touched.
            m_pseudoSelectedNode.Remove();
            m_pseudoSelectedNode = null;

            if (m_onJobQueryChanged != null)
            {
              m_onJobQueryChanged(this, new JobQueryChangedArgs(null));
            }
          }
        }
        else
        {
          MessageBox.Show(this, Properties.Resources.InsufficientPrivilege, "Privilege Warning", MessageBoxButtons.OK, MessageBoxIcon.Warning);
        }
      }
      catch (System.Exception exc)
      {
        System.Windows.Forms.MessageBox.Show(this, exc.Message, Properties.Resources.Error, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
      }
      finally
      {
        System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Default;
      }
    }

    /// <summary>
    /// Edits the recorded node after a privilege check. A container is renamed in the tree from the
    /// dialog's container when the dialog leaves one set. A query is edited with its parent
    /// container and, on OK, relabelled, selected and run immediately.
    /// </summary>
    private void menuItem_edit_Click(object sender, System.EventArgs e)
    {
      try
      {
        if (ConfigurationCache.GetPrivileges().Contains(Constants.PRIV_MANAGE_QUERY))
        {
          System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;

          // Need the parent container in the event that the user has selected to edit a node
          IJTXJobQueryContainer parent = m_pseudoSelectedNode.Parent.Tag as IJTXJobQueryContainer;

          // Is this a container?
          if (m_pseudoSelectedNode.Tag is IJTXJobQueryContainer)
          {
            IJTXJobQueryContainer queryContainer = m_pseudoSelectedNode.Tag as IJTXJobQueryContainer;
            promptQueryContainer queryContainerForm = new promptQueryContainer();
            queryContainerForm.QueryContainer = queryContainer;
            queryContainerForm.ShowDialog();

            if (queryContainerForm.QueryContainer != null)
            {
              m_pseudoSelectedNode.Text = queryContainerForm.QueryContainer.Name;
            }
          }
          // is this a query
          else if (m_pseudoSelectedNode.Tag is IJTXJobQuery)
          {
            IJTXJobQuery jobQuery = m_pseudoSelectedNode.Tag as IJTXJobQuery;
            // The parent container is passed along with the query being edited.
            JobQueryForm jqForm = new JobQueryForm(m_ipApplication.CurrentDatabase, parent, jobQuery);
            if (jqForm.ShowDialog(this) == DialogResult.OK)
            {
              // Update the node tag and text
              jobQuery = jqForm.JobQuery;
              m_pseudoSelectedNode.Text = jobQuery.Name;
              m_pseudoSelectedNode.Selected = true;

              // Run the query immediately
              IJTXQueryResults ipResults = null;
              try
              {
                ipResults = new JTXQueryResults(m_ipApplication, jqForm.JobQuery);
              }
              catch (System.Exception exc)
              {
                System.Windows.Forms.MessageBox.Show(this, exc.Message);
                ipResults = null;
              }

              // Fire the onJobQueryChanged event which will query and load new job objects
              m_onJobQueryChanged(this, new JobQueryChangedArgs(ipResults));
            }
          }
        }
        else
        {
          MessageBox.Show(this, Properties.Resources.InsufficientPrivilege, "Privilege Warning", MessageBoxButtons.OK, MessageBoxIcon.Warning);
        }
      }
      catch (System.Exception exc)
      {
        System.Windows.Forms.MessageBox.Show(this, exc.Message, Properties.Resources.Error, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
      }
      finally
      {
        System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Default;
      }
    }

    /// <summary>
    /// Stores the recorded temporary query into the user's container and then rebuilds the whole
    /// tree, so the new saved query appears with its user ID. The search folder keeps its children
    /// through the reload, so the temporary node stays there too.
    /// </summary>
    private void menuItem_store_Click(object sender, System.EventArgs e)
    {
      try
      {
        System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;

        IJTXTempJobQuery aSearchQuery = m_pseudoSelectedNode.Tag as IJTXTempJobQuery;
        if (aSearchQuery != null)
        {
          // Store the search (which will create a query node)
          aSearchQuery.MakePermanent(m_ipApplication.CurrentDatabase.ConfigurationManager.GetUserQueryContainer(System.Environment.UserName));

          // Reload the tree with it's newly permanent query
          LoadJobQueries();
        }
      }
      catch (System.Exception exc)
      {
        System.Windows.Forms.MessageBox.Show(this, exc.Message, Properties.Resources.Error, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
      }
      finally
      {
        System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Default;
      }
    }

    private void menuItem_exportToCSV_Click(object sender, System.EventArgs e)
    {
      // Export applies only to job or temporary query nodes; clicks on containers or the search
      // folder fall through here.
      if (((m_pseudoSelectedNode.Tag is IJTXJobQuery) || (m_pseudoSelectedNode.Tag is IJTXTempJobQuery)) == false)
      {
        return;
      }

      System.Windows.Forms.SaveFileDialog saveFileDialog = new System.Windows.Forms.SaveFileDialog();
      saveFileDialog.RestoreDirectory = true;
      saveFileDialog.Filter = Properties.Resources.CSVFileFilter;
      saveFileDialog.OverwritePrompt = true;

      if (saveFileDialog.ShowDialog() == DialogResult.OK)
      {
        string strFilename = saveFileDialog.FileName;
        
        string queryXML = null;

        // A query that cannot be evaluated leaves queryXML null, and ExportToCSV reports the failure.
        try
        {
        //Get the query XML - if this is the last query executed, use its results, if not get the result from the query
        if (m_pseudoSelectedNode.Tag is IJTXJobQuery)
        {
          IJTXJobQuery jobQuery = (IJTXJobQuery)m_pseudoSelectedNode.Tag;
          // If the chosen query is the one last run, its XML is taken from the current view's
          // results instead of evaluating the query again. This assumes the current view panel is
          // a job view panel.
          if ((m_ipLastQueryExecuted != null) && 
            (jobQuery.ID == m_ipLastQueryExecuted.ID))
          {
            IJTXView view = m_ipApplication.CurrentView;
            IJTXViewPanel viewPanel = view.ViewPanel;
            IJTXJobViewPanel jobViewPanel = (IJTXJobViewPanel)viewPanel;
            IJTXQueryResults queryResults = jobViewPanel.CurrentResults;
            queryXML = queryResults.XML;
          }
          else
          {
            queryXML = jobQuery.EvaluateXML();
          }
        }
        else
        {
          IJTXTempJobQuery jobQuery = (IJTXTempJobQuery)m_pseudoSelectedNode.Tag;
          queryXML = jobQuery.JobQuery.EvaluateXML();
        }
        }
        catch (System.Exception)
        {
        }
        
        // If evaluation threw, queryXML is still null here. Constructing the StringReader then
        // throws, and ExportToCSV reports the failure and returns false.
        if (ExportToCSV(queryXML, strFilename))
        {
          System.Windows.Forms.MessageBox.Show(string.Format(Properties.Resources.ExportToCSVComplete, strFilename), Properties.Resources.Complete);
        }
      }
    }

    /// <summary>
    /// Converts query-result XML into a CSV file through the stylesheet stored in resources. The
    /// first phase wraps the XML in a reader, and a failure there closes what was opened, warns,
    /// logs and returns false. The second phase compiles the stylesheet and writes the transform
    /// output to the file, overwriting any existing file. It returns true only after that write
    /// completes, and the finally block always closes the reader.
    /// </summary>
    private bool ExportToCSV(string xml, string strFilename)
    {
      XmlReader inDoc = null;

      // Load the current query xml into an XmlReader
      System.IO.StringReader strReader = null;
      try
      {
        strReader = new System.IO.StringReader(xml);
        // XmlReader.Create does not parse content yet, so malformed XML usually surfaces during
        // the transform and is caught by the second handler.
        inDoc = System.Xml.XmlReader.Create(strReader);
      }
      catch (System.Exception exc)
      {
        MessageBox.Show(this, Properties.Resources.ExportToCSVFailed, Properties.Resources.Error, 
          MessageBoxButtons.OK, MessageBoxIcon.Warning);
        m_ipApplication.CurrentDatabase.LogMessage((int)esriJTXMessageLevel.esriJTXDebugMessage, 
          1000, "CSV XML read error: " + exc.Message);

        //close everything
        if (strReader != null)
        {
          strReader.Close();
        }
        if (inDoc != null)
        {
          inDoc.Close();
        }
        return false;
      }      

      try
      {
        // Create a new xslt out of the CSV XSL data
        XslCompiledTransform xslt = new XslCompiledTransform();
        XmlDocument styleData = new XmlDocument();
        styleData.LoadXml(Properties.Resources.CSV_XSL);
        xslt.Load(styleData);

        // Create an argument list that will add in the custom functions
        XsltArgumentList xslArg = new XsltArgumentList();
        // Registers an XsltHelper under this namespace URI so the stylesheet can call its methods
        // as extension functions; the URI must match the one the stylesheet declares.
        xslArg.AddExtensionObject("http://ESRI.ArcGIS.JTXUI", new XsltHelper()); 

        //open the file
        using (TextWriter textWriter = new StreamWriter(strFilename, false))
        {
          // Transform the data and save the output to an file
          xslt.Transform(inDoc, xslArg, textWriter);
          // Removes any temporary files the compiled transform created.
          xslt.TemporaryFiles.Delete();
          textWriter.Close();
        }
      }
      catch (System.Exception exc)
      {
        MessageBox.Show(Properties.Resources.ExportToCSVFailed, 
          Properties.Resources.Error, MessageBoxButtons.OK, MessageBoxIcon.Error);
        m_ipApplication.CurrentDatabase.LogMessage((int)esriJTXMessageLevel.esriJTXDebugMessage, 
          1000, "CSV Transform error: " + exc.Message);
        return false;
      }
      finally
      {
        //close this stream
        if (strReader != null)
        {
          strReader.Close();
        }
        if (inDoc != null)
        {
          inDoc.Close();
        }
      }
      return true;
    }
    #endregion

    #region Public Methods

    /// <summary>
    /// Adds a temporary query under the search folder, which must already exist after a
    /// LoadJobQueries with an attached application. An empty name is replaced by a numbered default
    /// from the current child count; for example, two existing searches give the number 3. The
    /// chosen name is also written into the query itself.
    /// </summary>
    public void AddSearchQuery(IJTXTempJobQuery ipTempJobQuery, string strName)
    {
      // Add it to the query temp container
      string queryName = (string.IsNullOrEmpty(strName))? string.Format(Properties.Resources.SearchResultCount, 
        m_searchTreeNode.Nodes.Count + 1) : strName;
      ipTempJobQuery.JobQuery.Name = queryName;
      
      // Add node to tree view
      AddQueryNodeToTree(m_searchTreeNode, ipTempJobQuery, queryName);
    }

    /// <summary>
    /// Reruns the last job query run by a left click. If building the results throws, the message
    /// is shown and no event is raised; otherwise listeners receive the fresh results.
    /// </summary>
    public void RunLastJobQuery()
    {
      IJTXQueryResults ipResults = null;
      try
      {
        ipResults = new JTXQueryResults(m_ipApplication, m_ipLastQueryExecuted);
      }
      catch (System.Exception exc)
      {
        MessageBox.Show(this, exc.Message);
      }

      if (ipResults != null)
      {
        // Fire off query execution
        m_onJobQueryChanged(this, new JobQueryChangedArgs(ipResults));
      }
    }
    #endregion
  }
}
