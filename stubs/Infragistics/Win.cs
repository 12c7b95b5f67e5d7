// Stand-in for the Infragistics control library (namespace Infragistics.Win), built on plain
// System.Windows.Forms. Own code, written from what the callers use; not the vendor's code.
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Infragistics.Win
{
	/// <summary>
	/// A set of look settings that designer code assigns to grid parts. Only stored: the stand-in
	/// draws with the look of the WinForms control underneath.
	/// </summary>
	public partial class Appearance
	{
		private readonly FontData m_fontData = new FontData();

		/// <summary>Font settings of this appearance.</summary>
		public FontData FontData
		{
			get { return m_fontData; }
		}

		public Color BackColor { get; set; }
		public Color BackColor2 { get; set; }
		public Alpha BackColorAlpha { get; set; }
		public GradientAlignment BackGradientAlignment { get; set; }
		public GradientStyle BackGradientStyle { get; set; }
		public Color BorderColor { get; set; }
		public Color ForeColor { get; set; }
		public Image ImageBackground { get; set; }
		public Alpha ImageBackgroundAlpha { get; set; }
		public ImageBackgroundStretchMargins ImageBackgroundStretchMargins { get; set; }
		public ImageBackgroundStyle ImageBackgroundStyle { get; set; }
		public HAlign TextHAlign { get; set; }
		public Alpha ThemedElementAlpha { get; set; }
	}

	/// <summary>
	/// Font settings of an <see cref="Appearance"/>; only stored.
	/// </summary>
	public class FontData
	{
		public string Name { get; set; }
		public float SizeInPoints { get; set; }
		public string BoldAsString { get; set; }
	}

	/// <summary>
	/// Margins of a stretched background image; only stored.
	/// </summary>
	public struct ImageBackgroundStretchMargins
	{
		public ImageBackgroundStretchMargins(int left, int top, int right, int bottom)
		{
			Left = left;
			Top = top;
			Right = right;
			Bottom = bottom;
		}

		public int Left { get; }
		public int Top { get; }
		public int Right { get; }
		public int Bottom { get; }
	}

	/// <summary>
	/// A hit-test element of a control. The element a control hands out covers the whole control;
	/// <see cref="ElementFromPoint"/> returns the element under a point, whose
	/// <see cref="GetContext"/> yields the object shown there (for a tree: its node).
	/// </summary>
	public class UIElement
	{
		private readonly Control m_control;
		private readonly Func<Point, object> m_hitTest;
		private readonly object m_context;

		internal UIElement(Control control, Func<Point, object> hitTest, object context)
		{
			m_control = control;
			m_hitTest = hitTest;
			m_context = context;
		}

		/// <summary>
		/// The element at a point in client coordinates of the control, or null when the point lies
		/// outside the control.
		/// </summary>
		public UIElement ElementFromPoint(Point point)
		{
			if (!m_control.ClientRectangle.Contains(point))
				return null;
			object context = m_hitTest(point);
			return context == null ? new UIElement(m_control, m_hitTest, m_control) : new UIElement(m_control, m_hitTest, context);
		}

		/// <summary>
		/// The object of the given type this element stands for, or null.
		/// </summary>
		public object GetContext(Type type)
		{
			return type != null && type.IsInstanceOfType(m_context) ? m_context : null;
		}
	}

	/// <summary>A bool with a third "not set" state.</summary>
	public enum DefaultableBoolean
	{
		Default,
		True,
		False
	}

	/// <summary>Transparency of an appearance part (only stored).</summary>
	public enum Alpha
	{
		Opaque,
		Transparent,
		UseAlphaLevel
	}

	/// <summary>Extent of a background gradient (only stored).</summary>
	public enum GradientAlignment
	{
		Element
	}

	/// <summary>Direction of a background gradient (only stored).</summary>
	public enum GradientStyle
	{
		None,
		Vertical,
		Horizontal
	}

	/// <summary>Horizontal text alignment (only stored).</summary>
	public enum HAlign
	{
		Left,
		Right
	}

	/// <summary>Look of column headers (only stored).</summary>
	public enum HeaderStyle
	{
		WindowsXPCommand,
		XPThemed
	}

	/// <summary>How a background image is laid out (only stored).</summary>
	public enum ImageBackgroundStyle
	{
		Stretched,
		Tiled,
		Centered
	}

	/// <summary>Border look (only stored).</summary>
	public enum UIElementBorderStyle
	{
		Dotted,
		Solid,
		RaisedSoft,
		None
	}

	/// <summary>Button look (only stored).</summary>
	public enum UIElementButtonStyle
	{
		VistaButton,
		Button3D,
		FlatBorderless
	}
}
