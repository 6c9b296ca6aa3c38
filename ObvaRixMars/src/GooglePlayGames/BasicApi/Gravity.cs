namespace GooglePlayGames.BasicApi
{
	/// <summary>
	/// Position of some floating widget on the screen.
	/// Similar to android.view.Gravity
	/// </summary>
	public enum Gravity
	{
		/// <summary>
		/// Android Gravity bits; combine with OR, e.g. TOP | CENTER_HORIZONTAL = 49.
		/// </summary>
		TOP = 48,
		BOTTOM = 80,
		LEFT = 3,
		RIGHT = 5,
		CENTER_HORIZONTAL = 1
	}
}
