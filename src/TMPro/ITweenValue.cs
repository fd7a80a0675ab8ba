/*
 * Internal tween contract: a duration, a time-scale flag, a target check and a value update by
 * percentage.
 */
namespace TMPro
{
	internal interface ITweenValue
	{
		bool ignoreTimeScale { get; }

		float duration { get; }

		void TweenValue(float floatPercentage);

		bool ValidTarget();
	}
}
