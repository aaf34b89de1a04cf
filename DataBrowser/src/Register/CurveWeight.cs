namespace DataBrowser.Register
{
	/// <summary>
	/// Codes six curve weighting options, from None as 0 to QuadY as 5.
	/// </summary>
	public enum CurveWeight
	{
		None = 0,
		CalCnt = 1,
		LinX = 2,
		QuadX = 3,
		LinY = 4,
		QuadY = 5
	};
}
