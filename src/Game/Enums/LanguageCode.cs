/*
 * Language codes listed in the same order as LanguageIsoEnum, so equal ordinals name the same
 * language.
 */
namespace Assets.Game.Enums
{
	public enum LanguageCode
	{
		en,
		ar,
		fr,
		de,
		hi,
		id,
		it,
		ja,
		ko,
		ms,
		pl,
		pt,
		ru,
		es,
		th,
		tr
	}
}
