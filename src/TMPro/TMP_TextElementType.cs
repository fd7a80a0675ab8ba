/*
 * Kinds of text element, either a character or a sprite, with Character at 0.
 */
namespace TMPro
{
	public enum TMP_TextElementType
	{
		Character,
		Sprite
	}
}
