/*
 * Names two sides, left and right, for telling where a hit falls.
 */
namespace Special.Drawing
{
	public enum RelativeHitPosition
	{
		AtLeft,
		AtRight
	}
}
