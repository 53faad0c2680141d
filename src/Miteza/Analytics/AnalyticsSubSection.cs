namespace Miteza.Analytics
{
	/// <summary>
	/// A finer part of a section; ToLabel sends the name with its underscores as spaces.
	/// </summary>
	public enum AnalyticsSubSection
	{
		none
	}
}
