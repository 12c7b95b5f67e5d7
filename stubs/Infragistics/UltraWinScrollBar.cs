// Stand-in for the Infragistics control library (namespace Infragistics.Win.UltraWinScrollBar),
// built on plain System.Windows.Forms. Own code, written from what the callers use; not the
// vendor's code.
namespace Infragistics.Win.UltraWinScrollBar
{
	/// <summary>
	/// Look of a control's scroll bars; only stored, the WinForms scroll bars are drawn as they are.
	/// </summary>
	public class ScrollBarLook
	{
		public Appearance Appearance { get; set; }
		public Appearance AppearanceHorizontal { get; set; }
		public Appearance AppearanceVertical { get; set; }
		public Appearance TrackAppearanceHorizontal { get; set; }
		public Appearance TrackAppearanceVertical { get; set; }
	}
}
