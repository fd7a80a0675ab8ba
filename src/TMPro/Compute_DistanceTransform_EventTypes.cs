/*
 * Progress states of a distance transform computation, Processing and then Completed.
 */
namespace TMPro
{
	public enum Compute_DistanceTransform_EventTypes
	{
		Processing,
		Completed
	}
}
