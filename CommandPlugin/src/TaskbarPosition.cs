namespace CommandPlugin
{
	/// <summary>
	/// The screen edge the taskbar stands against.
	/// </summary>
	public enum TaskbarPosition
	{
		Left,
		Right,
		Top,
		Bottom
	}
}
