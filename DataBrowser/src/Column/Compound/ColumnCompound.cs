/*
 * Compound-section columns, each bound to one compound by ItemName. GetCompound looks the name up
 * in the file's CompoundsDict and treats a compound that is missing or not detected as absent,
 * which gives a null cell. Otherwise each column's GetValue formats one compound or main-peak
 * value, using the precision from settings.
 */
using System;
using DataBrowser.DataFileSpace;

namespace DataBrowser.Column.Compound;

public abstract class Compound : ColumnDetail
{
	protected Compound(int index, string item, ColumnType columnType, string title)
		: base(ColumnSection.Compound, columnType, title)
	{
		this.ItemName = item;
		this.ItemIndex = index;
	}

	protected Register.ChromRes.Compound GetCompound(DataFile file)
	{
		if (!file.CompoundsDict.TryGetValue(ItemName, out var value) || !value.IsDetected)
		{
			return null;
		}
		return value;
	}
}

public class Amount : Compound
{
	public Amount(int index, string item)
		: base(index, item, ColumnType.Double, "Amount")
	{
		GetValue = delegate(DataFile file)
		{
			Register.ChromRes.Compound compound = GetCompound(file);
			// Returns a formatted string rather than a double, even though the column type is
			// Double.
			return (compound == null) ? null : compound.Amount.ToString(FormatAmount);
		};
	}
}

public class CalcAmt : Compound
{
	public CalcAmt(int index, string item)
		: base(index, item, ColumnType.Double, "CalcAmt")
	{
		GetValue = delegate(DataFile file)
		{
			// When the compound is absent, amount is null, so the 1.0 multiplier fallback still
			// yields a null cell. Example: amount 10 and multiplier 4 give 2.5. A zero multiplier
			// produces a non-finite double rather than an exception.
			double? amount = GetCompound(file)?.Amount;
			double multiplier = GetCompound(file)?.Multiplier ?? 1.0;
			double? calcAmt = amount / multiplier;
			return (!calcAmt.HasValue) ? null : calcAmt.GetValueOrDefault().ToString(FormatAmount);
		};
	}
}

public class R2 : Compound
{
	public R2(int index, string item)
		: base(index, item, ColumnType.Double, "R2")
	{
		// Walks from the compound to its main peak to the calibration peak, returning null at the
		// first one missing, and shows the calibration correlation coefficient.
		GetValue = delegate(DataFile file)
		{
			Register.ChromRes.Compound compound = GetCompound(file);
			if (compound == null)
			{
				return null;
			}
			Register.ChromRes.Peak mainPeak = compound.MainPeak;
			if (mainPeak == null)
			{
				return null;
			}
			Register.DAMethod.Peak calPeak = mainPeak.CalPeak;
			return (calPeak == null) ? null : calPeak.CorrCoeff.ToString(FormatR2);
		};
	}
}

/// <summary>
/// Shows the measured retention time; ExpRt below reads the expected time from the same main peak.
/// </summary>
public class ActRt : Compound
{
	public ActRt(int index, string item)
		: base(index, item, ColumnType.Double, "ActRT")
	{
		GetValue = delegate(DataFile file)
		{
			Register.ChromRes.Compound compound = GetCompound(file);
			return (compound == null) ? null : compound.MainPeak.MeasRetTime.ToString(FormatRt);
		};
	}
}

public class ExpRt : Compound
{
	public ExpRt(int index, string item)
		: base(index, item, ColumnType.Double, "ExpRT")
	{
		GetValue = delegate(DataFile file)
		{
			Register.ChromRes.Compound compound = GetCompound(file);
			return (compound == null) ? null : compound.MainPeak.ExpRetTime.ToString(FormatRt);
		};
	}
}

public class Area : Compound
{
	public Area(int index, string item)
		: base(index, item, ColumnType.Double, "Area")
	{
		GetValue = delegate(DataFile file)
		{
			Register.ChromRes.Compound compound = GetCompound(file);
			return (compound == null) ? null : compound.MainPeak.Area.ToString(FormatArea);
		};
	}
}

public class Height : Compound
{
	public Height(int index, string item)
		: base(index, item, ColumnType.Double, "Height")
	{
		GetValue = delegate(DataFile file)
		{
			Register.ChromRes.Compound compound = GetCompound(file);
			return (compound == null) ? null : compound.MainPeak.Height.ToString(FormatHeight);
		};
	}
}

public class Signal : Compound
{
	public Signal(int index, string item)
		: base(index, item, ColumnType.String, "Signal")
	{
		GetValue = delegate(DataFile file)
		{
			Register.ChromRes.Compound compound = GetCompound(file);
			// A missing compound or signal passes null to FormatSignal, which returns null.
			return ColumnDetail.FormatSignal(compound?.MainPeak.Signal?.Desc);
		};
	}
}
