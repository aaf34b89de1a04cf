namespace DataBrowser.Register
{
	/// <summary>
	/// Codes peak types with fixed, non-contiguous numbers from 4 to 29, so the values are not a
	/// dense range and cannot serve as array indices.
	/// </summary>
	public enum PeakType
	{
		FrontShoulderStandardIntegrator = 4,
		RearShoulderStandardIntegrator = 5,
		NormalPeak = 8,
		SolventPeak = 9,
		TangentSkimmedPeak = 10,
		NegativePeak = 11,
		AreaSummation = 12,
		ManualPeak = 16,
		ManualNegativePeak = 17,
		ManualTangentSkimmedPeak = 18,
		RecalculateSolventPeak = 20,
		TangentSkimmedExponential = 25,
		FrontShoulderTangentSkimmed = 26,
		RearShoulderTangentSkimmed = 27,
		FrontShoulderDropLine = 28,
		RearShoulderDropLine = 29
	};
}
