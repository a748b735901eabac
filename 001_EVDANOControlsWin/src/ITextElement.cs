/*
 * Read-only view of a styled text item covering font, colors, prefix, text, image, alignment,
 * spacing and indent, with settable visibility, a string-keyed indexer and a change event.
 */
using System.Drawing;

namespace EVDANO.Controls.Win
{
	public interface ITextElement
	{
		Font Font { get; }
		Color TextColor { get; }
		Color BackColor { get; }
		string Prefix { get; }
		string Text { get; }
		Image Image { get; }
		StringAlignment HorzAlign { get; }
		StringAlignment VertAlign { get; }
		Size SpacingAdjustment { get; }
		int Indent { get; }
		bool Visible { get; set; }
		object this[string key] { get; set; }
		event TextElementPropertyChangeEventHandler PropertyChange;
	}
}
