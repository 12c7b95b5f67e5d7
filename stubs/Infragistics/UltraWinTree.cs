// Stand-in for the Infragistics control library (namespace Infragistics.Win.UltraWinTree), built on
// plain System.Windows.Forms: the tree is a WinForms TreeView hosted inside the control. Own code,
// written from what the callers use; not the vendor's code.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows.Forms;

namespace Infragistics.Win.UltraWinTree
{
	/// <summary>
	/// A tree of <see cref="UltraTreeNode"/>s shown by a WinForms <see cref="TreeView"/> that fills
	/// the control. Mouse events of the tree view are raised by this control with the same
	/// coordinates.
	/// </summary>
	public class UltraTree : Control, ISupportInitialize
	{
		private readonly TreeView m_view = new TreeView();
		private readonly ImageList m_images = new ImageList();
		private readonly TreeNodesCollection m_nodes;
		private readonly UltraTreeColumnSettings m_columnSettings = new UltraTreeColumnSettings();
		private readonly UIElement m_element;

		public UltraTree()
		{
			m_images.ColorDepth = ColorDepth.Depth32Bit;
			m_view.ImageList = m_images;
			m_view.Dock = DockStyle.Fill;
			m_view.AfterExpand += (s, e) => AfterExpand?.Invoke(this, new NodeEventArgs((UltraTreeNode)e.Node.Tag));
			m_view.AfterCollapse += (s, e) => AfterCollapse?.Invoke(this, new NodeEventArgs((UltraTreeNode)e.Node.Tag));
			m_view.MouseClick += (s, e) => OnMouseClick(e);
			m_view.MouseDoubleClick += (s, e) => OnMouseDoubleClick(e);
			m_view.MouseDown += (s, e) => OnMouseDown(e);
			m_view.MouseUp += (s, e) => OnMouseUp(e);
			m_view.KeyDown += (s, e) => OnKeyDown(e);
			m_nodes = new TreeNodesCollection(m_view.Nodes);
			m_element = new UIElement(this, NodeAt, this);
			Controls.Add(m_view);
		}

		/// <summary>Raised after the user or code expands a node.</summary>
		public event AfterNodeChangedEventHandler AfterExpand;

		/// <summary>Raised after the user or code collapses a node.</summary>
		public event AfterNodeChangedEventHandler AfterCollapse;

		/// <summary>The root nodes.</summary>
		public TreeNodesCollection Nodes
		{
			get { return m_nodes; }
		}

		/// <summary>Column settings (stored only).</summary>
		public UltraTreeColumnSettings ColumnSettings
		{
			get { return m_columnSettings; }
		}

		/// <summary>The element covering the tree, for hit-testing.</summary>
		public UIElement UIElement
		{
			get { return m_element; }
		}

		public bool HideSelection
		{
			get { return m_view.HideSelection; }
			set { m_view.HideSelection = value; }
		}

		public bool ShowLines
		{
			get { return m_view.ShowLines; }
			set { m_view.ShowLines = value; }
		}

		public NodeConnectorStyle NodeConnectorStyle { get; set; }

		public Scrollbar Scrollable { get; set; }

		protected override Size DefaultSize
		{
			get { return new Size(121, 97); }
		}

		protected override void OnGotFocus(EventArgs e)
		{
			base.OnGotFocus(e);
			m_view.Focus();
		}

		void ISupportInitialize.BeginInit()
		{
		}

		void ISupportInitialize.EndInit()
		{
		}

		/// <summary>
		/// Makes the images of a node and its descendants available to the tree view.
		/// </summary>
		internal void AddImages(UltraTreeNode node)
		{
			foreach (Image image in node.LeftImages)
			{
				string key = UltraTreeNodeImages.KeyOf(image);
				if (!m_images.Images.ContainsKey(key))
					m_images.Images.Add(key, image);
			}
			for (int i = 0; i < node.Nodes.Count; i++)
				AddImages(node.Nodes[i]);
		}

		/// <summary>
		/// The node on the row under a point (anywhere along the row), or null.
		/// </summary>
		private object NodeAt(Point point)
		{
			TreeNode found = m_view.GetNodeAt(point);
			for (TreeNode tn = m_view.TopNode; found == null && tn != null && tn.Bounds.Top <= point.Y; tn = tn.NextVisibleNode)
			{
				if (point.Y < tn.Bounds.Bottom)
					found = tn;
			}
			return found == null ? null : found.Tag as UltraTreeNode;
		}
	}

	/// <summary>
	/// A node of an <see cref="UltraTree"/>. It can be built and filled before it is added to a tree.
	/// </summary>
	public class UltraTreeNode
	{
		private readonly TreeNode m_node = new TreeNode();
		private readonly TreeNodesCollection m_nodes;
		private readonly UltraTreeNodeImages m_leftImages;

		public UltraTreeNode()
		{
			m_node.Tag = this;
			m_nodes = new TreeNodesCollection(m_node.Nodes);
			m_leftImages = new UltraTreeNodeImages(this);
		}

		/// <summary>
		/// The label. Changing it moves the node to its place when its collection is sorted.
		/// </summary>
		public string Text
		{
			get { return m_node.Text; }
			set
			{
				m_node.Text = value;
				TreeNodesCollection owner = OwnerCollection;
				if (owner != null)
					owner.Reposition(this);
			}
		}

		public object Tag { get; set; }

		/// <summary>The child nodes.</summary>
		public TreeNodesCollection Nodes
		{
			get { return m_nodes; }
		}

		/// <summary>The parent node; null for a root node or a node not in a tree.</summary>
		public UltraTreeNode Parent
		{
			get { return m_node.Parent == null ? null : (UltraTreeNode)m_node.Parent.Tag; }
		}

		/// <summary>Images shown left of the text; the first one is the node's image.</summary>
		public UltraTreeNodeImages LeftImages
		{
			get { return m_leftImages; }
		}

		public bool Expanded
		{
			get { return m_node.IsExpanded; }
			set
			{
				if (value)
					m_node.Expand();
				else
					m_node.Collapse();
			}
		}

		/// <summary>Whether the node is the tree's selected node; setting it selects the node.</summary>
		public bool Selected
		{
			get { return m_node.TreeView != null && m_node.TreeView.SelectedNode == m_node; }
			set
			{
				if (m_node.TreeView == null)
					return;
				if (value)
					m_node.TreeView.SelectedNode = m_node;
				else if (Selected)
					m_node.TreeView.SelectedNode = null;
			}
		}

		/// <summary>Takes the node (with its children) out of its tree.</summary>
		public void Remove()
		{
			m_node.Remove();
		}

		internal TreeNode TreeNode
		{
			get { return m_node; }
		}

		/// <summary>The tree this node is in, or null.</summary>
		internal UltraTree Tree
		{
			get { return m_node.TreeView == null ? null : m_node.TreeView.Parent as UltraTree; }
		}

		private TreeNodesCollection OwnerCollection
		{
			get
			{
				if (m_node.Parent != null)
					return Parent.Nodes;
				UltraTree tree = Tree;
				return tree == null ? null : tree.Nodes;
			}
		}

		/// <summary>Shows the first left image as the node's image.</summary>
		internal void UpdateImage()
		{
			string key = m_leftImages.Count > 0 ? UltraTreeNodeImages.KeyOf(m_leftImages[0]) : "";
			UltraTree tree = Tree;
			if (tree != null)
				tree.AddImages(this);
			m_node.ImageKey = key;
			m_node.SelectedImageKey = key;
		}
	}

	/// <summary>
	/// Child nodes of a node, or the root nodes of a tree. With <see cref="Override"/>.Sort set to
	/// Ascending the nodes are kept in order of their Text, compared with Override.SortComparer.
	/// </summary>
	public class TreeNodesCollection
	{
		private readonly TreeNodeCollection m_inner;
		private readonly UltraTreeNodesOverride m_override;

		internal TreeNodesCollection(TreeNodeCollection inner)
		{
			m_inner = inner;
			m_override = new UltraTreeNodesOverride(this);
		}

		public int Count
		{
			get { return m_inner.Count; }
		}

		public UltraTreeNode this[int index]
		{
			get { return (UltraTreeNode)m_inner[index].Tag; }
		}

		/// <summary>Sort settings of this collection only.</summary>
		public UltraTreeNodesOverride Override
		{
			get { return m_override; }
		}

		/// <summary>Adds a node: at the end, or at its place when the collection is sorted.</summary>
		public void Add(UltraTreeNode node)
		{
			m_inner.Insert(InsertIndex(node), node.TreeNode);
			UltraTree tree = node.Tree;
			if (tree != null)
				tree.AddImages(node);
		}

		/// <summary>Adds a new node with the given text and returns it.</summary>
		public UltraTreeNode Add(string text)
		{
			UltraTreeNode node = new UltraTreeNode();
			node.Text = text;
			Add(node);
			return node;
		}

		public void Clear()
		{
			m_inner.Clear();
		}

		private bool IsSorted
		{
			get { return m_override.Sort == SortType.Ascending; }
		}

		private int Compare(UltraTreeNode a, UltraTreeNode b)
		{
			return m_override.SortComparer != null
				? m_override.SortComparer.Compare(a.Text, b.Text)
				: string.Compare(a.Text, b.Text, StringComparison.CurrentCulture);
		}

		/// <summary>Index a node goes to: after the nodes that do not sort after it.</summary>
		private int InsertIndex(UltraTreeNode node)
		{
			if (!IsSorted)
				return m_inner.Count;
			int index = 0;
			while (index < m_inner.Count && Compare(this[index], node) <= 0)
				index++;
			return index;
		}

		/// <summary>Moves a node of this collection to its sorted place after its text changed.</summary>
		internal void Reposition(UltraTreeNode node)
		{
			if (!IsSorted)
				return;
			int current = m_inner.IndexOf(node.TreeNode);
			bool fits = (current == 0 || Compare(this[current - 1], node) <= 0)
				&& (current == m_inner.Count - 1 || Compare(node, this[current + 1]) <= 0);
			if (fits)
				return;
			MoveWithState(node.TreeNode, () =>
			{
				node.TreeNode.Remove();
				m_inner.Insert(InsertIndex(node), node.TreeNode);
			});
		}

		/// <summary>Puts all nodes in sorted order (after the sort settings changed).</summary>
		internal void Resort()
		{
			if (!IsSorted)
				return;
			List<UltraTreeNode> sorted = Enumerable.Range(0, Count).Select(i => this[i]).OrderBy(n => n, Comparer<UltraTreeNode>.Create(Compare)).ToList();
			for (int i = 0; i < sorted.Count; i++)
			{
				TreeNode tn = sorted[i].TreeNode;
				if (m_inner[i] != tn)
				{
					int target = i;
					MoveWithState(tn, () =>
					{
						tn.Remove();
						m_inner.Insert(target, tn);
					});
				}
			}
		}

		/// <summary>
		/// Runs a move of a node within its collection, keeping which nodes of its subtree are
		/// expanded and whether the tree's selection is in the subtree.
		/// </summary>
		private static void MoveWithState(TreeNode node, Action move)
		{
			TreeView view = node.TreeView;
			TreeNode selected = view == null ? null : view.SelectedNode;
			List<TreeNode> expanded = new List<TreeNode>();
			CollectExpanded(node, expanded);
			move();
			foreach (TreeNode tn in expanded)
				tn.Expand();
			if (view != null && selected != null && view.SelectedNode != selected)
				view.SelectedNode = selected;
		}

		private static void CollectExpanded(TreeNode node, List<TreeNode> expanded)
		{
			if (node.IsExpanded)
				expanded.Add(node);
			foreach (TreeNode child in node.Nodes)
				CollectExpanded(child, expanded);
		}
	}

	/// <summary>
	/// Sort settings of one <see cref="TreeNodesCollection"/>.
	/// </summary>
	public class UltraTreeNodesOverride
	{
		private readonly TreeNodesCollection m_owner;
		private SortType m_sort;
		private IComparer m_sortComparer;

		internal UltraTreeNodesOverride(TreeNodesCollection owner)
		{
			m_owner = owner;
		}

		/// <summary>Ascending keeps the nodes sorted by Text.</summary>
		public SortType Sort
		{
			get { return m_sort; }
			set
			{
				m_sort = value;
				m_owner.Resort();
			}
		}

		/// <summary>Compares the Text of two nodes; null compares with the current culture.</summary>
		public IComparer SortComparer
		{
			get { return m_sortComparer; }
			set
			{
				m_sortComparer = value;
				m_owner.Resort();
			}
		}
	}

	/// <summary>
	/// Images of a node. The first one is shown as the node's image through the tree's image list.
	/// </summary>
	public class UltraTreeNodeImages : IEnumerable<Image>
	{
		private static readonly ConditionalWeakTable<Image, string> s_keys = new ConditionalWeakTable<Image, string>();
		private static int s_nextKey;

		private readonly UltraTreeNode m_node;
		private readonly List<Image> m_images = new List<Image>();

		internal UltraTreeNodeImages(UltraTreeNode node)
		{
			m_node = node;
		}

		public int Count
		{
			get { return m_images.Count; }
		}

		public Image this[int index]
		{
			get { return m_images[index]; }
		}

		public void Add(Image image)
		{
			m_images.Add(image);
			m_node.UpdateImage();
		}

		public void Clear()
		{
			m_images.Clear();
			m_node.UpdateImage();
		}

		public IEnumerator<Image> GetEnumerator()
		{
			return m_images.GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}

		/// <summary>Image-list key of an image, the same for every tree.</summary>
		internal static string KeyOf(Image image)
		{
			lock (s_keys)
				return s_keys.GetValue(image, i => "image" + (s_nextKey++));
		}
	}

	/// <summary>Column settings of a tree (stored only).</summary>
	public class UltraTreeColumnSettings
	{
		public UltraTreeColumnSet RootColumnSet { get; set; }
	}

	/// <summary>A set of tree columns (stored only).</summary>
	public class UltraTreeColumnSet
	{
	}

	/// <summary>Event data naming a node.</summary>
	public class NodeEventArgs : EventArgs
	{
		internal NodeEventArgs(UltraTreeNode node)
		{
			TreeNode = node;
		}

		/// <summary>The node the event is about.</summary>
		public UltraTreeNode TreeNode { get; }
	}

	/// <summary>Handler of the node expand and collapse events.</summary>
	public delegate void AfterNodeChangedEventHandler(object sender, NodeEventArgs e);

	/// <summary>Sort order of a node collection.</summary>
	public enum SortType
	{
		Default,
		Ascending
	}

	/// <summary>Look of the expansion indicators (stored only).</summary>
	public enum NodeConnectorStyle
	{
		SmallPlusMinus
	}

	/// <summary>Scroll bars a tree shows (stored only).</summary>
	public enum Scrollbar
	{
		Vertical
	}
}
