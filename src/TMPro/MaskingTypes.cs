/*
 * Masking modes: off at 0, then hard and soft masks.
 */
namespace TMPro
{
	public enum MaskingTypes
	{
		MaskOff,
		MaskHard,
		MaskSoft
	}
}
