/*
 * Describes one grid column: section, value type and title, plus a GetValue delegate that reads a
 * cell from a DataFile and an optional SetValue that writes edits back. Subclass constructors fill
 * ItemName, ItemIndex and the delegates. The numeric formats are rebuilt from settings on every
 * read.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using DataBrowser.DataFileSpace;
using DataBrowser.Properties;

namespace DataBrowser.Column;

public class ColumnDetail
{
	protected static readonly string FormatInjVolume = "F1";
	protected static readonly string FormatSampleAmount = "F1";
	protected static readonly string FormatIstdAmount = "F1";
	protected static readonly string FormatMultiplier = "F3";
	protected static readonly string FormatDilution= "F3";

	public static readonly string FormatDateTime= "yyyy-MM-dd HH:mm";

	public string ItemName { get; protected set; }

	public string Title { get; protected set; }

	public int ItemIndex { get; protected set; }

	public readonly ColumnSection Section;

	public readonly ColumnType ColumnType;

	/// <summary>
	/// Combines the parent and own class names, e.g. "Compound.Area"; unlike Key it ignores
	/// ItemName and Section.
	/// </summary>
	public string Id => string.Join(".", GetType().BaseType.Name, GetType().Name);

	public bool ReadOnly => this.SetValue == null;

	public Func<DataFile, object> GetValue;

	public Action<DataFile, object> SetValue;

	public string Key => $"{Section}_{ItemName}_{GetType().Name}";

	protected static string FormatRt => $"F{Settings.Default.RtDecimal}";

	protected static string FormatWidth => $"F{Settings.Default.RtDecimal}";

	protected static string FormatHeight => $"F{Settings.Default.HeightDecimal}";

	protected static string FormatArea => $"F{Settings.Default.AreaDecimal}";

	protected static string FormatAmount => $"F{Settings.Default.AmountDecimal}";

	protected static string FormatR2 => $"F{Settings.Default.R2Decimal}";

	protected ColumnDetail(ColumnSection section, ColumnType columnType, string title)
	{
		Section = section;
		ColumnType = columnType;
		Title = title;
	}

	/// <summary>
	/// Null stays null. "FID1 A" becomes "FID1A". Otherwise, three capitals, a digit 1–9, a space
	/// and a capital yield that letter plus the first three-digit run anywhere in the text, so
	/// "XYZ2 B 123" gives "B 123". Text that matches neither pattern is returned as is.
	/// </summary>
	public static string FormatSignal(string signal)
	{
		if (signal == null)
		{
			return null;
		}
		Regex namedDetectorRegex = new Regex("(FID|TCD|ECD|ADC)(\\d) ([A-Z])");
		var match = namedDetectorRegex.Match(signal);
		if (match.Success)
		{
			return match.Groups[1].Value + match.Groups[2].Value + match.Groups[3].Value;
		}
		Regex otherDetectorRegex = new Regex("[A-Z]{3}[1-9] ([A-Z])");
		match = otherDetectorRegex.Match(signal);
		if (!match.Success)
		{
			return signal;
		}
		Group letter = match.Groups[1];
		Regex numberRegex = new Regex("(\\d{3})");
		match = numberRegex.Match(signal);
		if (!match.Success)
		{
			return $"{letter}";
		}
		Group number = match.Groups[1];
		return $"{letter} {number}";
	}

	/// <summary>
	/// Rows above 2 give null, and row 1 is null for any column that never sets ItemName.
	/// </summary>
	public string HeaderText(int headerRow)
	{
		return headerRow switch
		{
			0 => Title,
			1 => ItemName,
			2 => $"{Section}",
			_ => null,
		};
	}
}
