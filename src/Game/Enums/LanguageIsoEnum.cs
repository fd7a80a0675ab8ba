/*
 * Three-letter language codes whose ordinals line up with LanguageCode, from en with ENG through
 * tr with TUR.
 */
namespace Assets.Game.Enums
{
	public enum LanguageIsoEnum
	{
		ENG,
		ARA,
		FRA,
		DEU,
		HIN,
		IND,
		ITA,
		JPN,
		KOR,
		MSA,
		POL,
		POR,
		RUS,
		SPA,
		THA,
		TUR
	}
}
