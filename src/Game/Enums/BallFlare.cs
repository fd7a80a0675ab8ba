/*
 * Flag set of sides in which corners are OR-combined values, e.g. LeftBottom 9 = Left 1 | Bottom
 * 8.
 */
using System;

namespace Assets.Game.Enums
{
	[Flags]
	public enum BallFlare
	{
		None = 0,
		Left = 1,
		Right = 2,
		Top = 4,
		Bottom = 8,
		LeftBottom = 9,
		RightBottom = 10,
		LeftTop = 5,
		RightTop = 6
	}
}
