/*
 * Helpers for choosing a readable text colour and for mixing two colours.
 */
using System.Drawing;

namespace DataBrowser.Extensions;

public static class ColorExtensions
{
	public static Color ContrastColor(this Color color)
	{
		// The weights sum to 3.1, so values run from 0 to 790.5; yellow (255,255,0) scores 586.5.
		double brightness = color.B * 0.8 + color.R * 1.0 + color.G * 1.3;
		// Bright colours above 500 get black text; everything else, black included, gets white.
		if (brightness <= 500.0)
		{
			return Color.White;
		}
		return Color.Black;
	}

	/// <summary>
	/// Amount 1 keeps color and 0 gives backColor; the result is always opaque.
	/// </summary>
	public static void Blend(ref this Color color, Color backColor, double amount)
	{
		byte r = (byte)(color.R * amount + backColor.R * (1.0 - amount));
		byte g = (byte)(color.G * amount + backColor.G * (1.0 - amount));
		byte b = (byte)(color.B * amount + backColor.B * (1.0 - amount));
		color = Color.FromArgb(r, g, b);
	}
}
