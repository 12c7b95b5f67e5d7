// Stand-in for the Infragistics control library (label look settings), built on plain
// System.Windows.Forms. Own code, written from what the callers use; not the vendor's code.
namespace Infragistics.Win
{
	/// <summary>Vertical text alignment (only stored).</summary>
	public enum VAlign
	{
		Middle
	}

	public partial class Appearance
	{
		public VAlign TextVAlign { get; set; }
	}
}

namespace Infragistics.Win.Misc
{
	public partial class UltraLabel
	{
		/// <summary>Look settings (only stored).</summary>
		public Appearance Appearance { get; set; }
	}
}
