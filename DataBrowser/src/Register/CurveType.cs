namespace DataBrowser.Register
{
	/// <summary>
	/// Codes curve kinds; NoCurve is −1 and the others run 0 to 7.
	/// </summary>
	public enum CurveType
	{
		NoCurve = -1,
		Piecewise = 0,
		Linear = 1,
		Quadratic = 2,
		Cubic = 3,
		Exponential = 4,
		Logarithmic = 5,
		Power = 6,
		AverageRf = 7
	};
}
