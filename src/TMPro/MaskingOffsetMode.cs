/*
 * Whether masking offsets are given as a percentage or in pixels.
 */
namespace TMPro
{
	public enum MaskingOffsetMode
	{
		Percentage,
		Pixel
	}
}
