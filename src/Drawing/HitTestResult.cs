namespace Special.Drawing
{
	/// <summary>
	/// Result of a text hit test: the character hit, the half of it that was hit, and its bounds.
	/// </summary>
	public class HitTestResult
	{
		private int charIndex;
		private RelativeHitPosition hitPosition;
		private Rectangle charBounds;

		/// <summary>
		/// Makes the result for the character at <paramref name="charIndex"/>.
		/// </summary>
		public HitTestResult(int charIndex, RelativeHitPosition hitPosition, Rectangle charBounds)
		{
			this.charIndex = charIndex;
			this.hitPosition = hitPosition;
			this.charBounds = charBounds;
		}

		/// <summary>
		/// Gets the index of the character; the text length stands for the place after the last
		/// character.
		/// </summary>
		public int CharIndex
		{
			get { return charIndex; }
		}

		/// <summary>
		/// Gets the half of the character that was hit.
		/// </summary>
		public RelativeHitPosition HitPosition
		{
			get { return hitPosition; }
		}

		/// <summary>
		/// Gets the bounds of the character.
		/// </summary>
		public Rectangle CharBounds
		{
			get { return charBounds; }
		}
	}
}
