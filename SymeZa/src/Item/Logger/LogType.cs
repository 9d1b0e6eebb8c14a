namespace Item.Logger
{
	/// <summary>
	/// Severity of a log message, one per log method of <see cref="Log"/>.
	/// </summary>
	public enum LogType
	{
		Debug,
		Info,
		Warn,
		Error,
		Fatal
	}
}
