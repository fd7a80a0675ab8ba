/*
 * Win labels; Max is 11, so every entry listed after it has a larger value than Max.
 */
namespace Assets.Game.Enums
{
	public enum WinType
	{
		C_GIVE_MORE,
		C_DOING_GREAT,
		C_NOT_BAD,
		C_BRILLIANT,
		C_EXCELLENT,
		C_FANTASTIC,
		C_KEEP_IT_UP,
		C_MAGNIFICENT,
		C_PERFECT,
		C_SUPERB,
		C_WELL_DONE,
		Max,
		GOOD,
		C_GOOD_WORK,
		MAX_SCORE,
		AMBITIOUS
	}
}
