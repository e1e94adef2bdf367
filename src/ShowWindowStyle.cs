namespace Special
{
	/// <summary>
	/// How <see cref="API.ShowWindow"/> shows a window.
	/// </summary>
	public enum ShowWindowStyle
	{
		/// <summary>
		/// Shows the window without activating it; the active window stays active.
		/// </summary>
		SW_SHOWNOACTIVATE = 4
	}
}
