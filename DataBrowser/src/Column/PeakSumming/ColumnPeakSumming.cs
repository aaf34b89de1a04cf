/*
 * Peak-summing columns keyed by ItemName, drawing on two dictionaries of the file.
 * CalPeakSummingDict holds the method's summing windows (DAMethod.PeakSum), which TimeStart and
 * TimeEnd read. PeakSummingDict holds the measured sums (ChromRes.PeakSum), which Area, Height,
 * Amount and Signal read. A name missing from the relevant dictionary gives a null cell, so a
 * window can show its times while its result cells stay empty.
 */
using System;
using DataBrowser.DataFileSpace;
using DataBrowser.Register.DAMethod;

namespace DataBrowser.Column.PeakSumming;

public abstract class PeakSumming : ColumnDetail
{
	protected PeakSumming(int index, string item, ColumnType columnType, string title)
		: base(ColumnSection.PeakSumming, columnType, title)
	{
		this.ItemName = item;
		this.ItemIndex = index;
	}

	protected Register.ChromRes.PeakSum GetPeakSumming(DataFile file)
	{
		if (!file.PeakSummingDict.TryGetValue(ItemName, out var value))
		{
			return null;
		}
		return value;
	}

	/// <summary>
	/// Returns the unqualified PeakSum, which resolves to the DAMethod type through the using
	/// directive.
	/// </summary>
	protected PeakSum GetCalPeakSumming(DataFile file)
	{
		if (!file.CalPeakSummingDict.TryGetValue(ItemName, out var value))
		{
			return null;
		}
		return value;
	}
}

public class TimeStart : PeakSumming
{
	public TimeStart(int index, string item)
		: base(index, item, ColumnType.Double, "TimeStart")
	{
		GetValue = delegate(DataFile file)
		{
			PeakSum calPeakSumming = GetCalPeakSumming(file);
			// The window bounds are times, so they use the retention-time precision.
			return (calPeakSumming == null) ? null : calPeakSumming.TimeStart.ToString(FormatRt);
		};
	}
}

public class TimeEnd : PeakSumming
{
	public TimeEnd(int index, string item)
		: base(index, item, ColumnType.Double, "TimeEnd")
	{
		GetValue = delegate(DataFile file)
		{
			PeakSum calPeakSumming = GetCalPeakSumming(file);
			return (calPeakSumming == null) ? null : calPeakSumming.TimeEnd.ToString(FormatRt);
		};
	}
}

public class Area : PeakSumming
{
	public Area(int index, string item)
		: base(index, item, ColumnType.Double, "Area")
	{
		GetValue = delegate(DataFile file)
		{
			Register.ChromRes.PeakSum peakSumming = GetPeakSumming(file);
			return (peakSumming == null) ? null : peakSumming.Area.ToString(FormatArea);
		};
	}
}

public class Height : PeakSumming
{
	public Height(int index, string item)
		: base(index, item, ColumnType.Double, "Height")
	{
		GetValue = delegate(DataFile file)
		{
			Register.ChromRes.PeakSum peakSumming = GetPeakSumming(file);
			return (peakSumming == null) ? null : peakSumming.Height.ToString(FormatHeight);
		};
	}
}

public class Amount : PeakSumming
{
	public Amount(int index, string item)
		: base(index, item, ColumnType.Double, "Amount")
	{
		GetValue = delegate(DataFile file)
		{
			Register.ChromRes.PeakSum peakSumming = GetPeakSumming(file);
			// The Amount column shows the sum's Ppm value with amount precision.
			return (peakSumming == null) ? null : peakSumming.Ppm.ToString(FormatAmount);
		};
	}
}

public class Signal : PeakSumming
{
	public Signal(int index, string item)
		: base(index, item, ColumnType.String, "Signal")
	{
		GetValue = delegate(DataFile file)
		{
			Register.ChromRes.PeakSum peakSumming = GetPeakSumming(file);
			// A missing sum or signal reaches FormatSignal as null and yields null.
			return ColumnDetail.FormatSignal(peakSumming?.Signal?.Desc);
		};
	}
}
