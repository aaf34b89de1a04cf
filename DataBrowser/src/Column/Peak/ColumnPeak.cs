/*
 * Peak-section columns that show the retention time, area, height, width or signal of a compound's
 * main peak in each file. The peak is found through the master series entry at ItemIndex, not
 * through ItemName. Each column returns null when that entry has no compound or main peak for the
 * file.
 */
using System;
using DataBrowser.DataFileSpace;
using DataBrowser.Register.ChromRes;

namespace DataBrowser.Column.Peak;

public abstract class Peak : ColumnDetail
{
	protected Peak(int index, string item, ColumnType columnType, string title)
		: base(ColumnSection.Peak, columnType, title)
	{
		this.ItemName = item;
		this.ItemIndex = index;
	}

	/// <summary>
	/// ItemIndex must be a valid position in MasterSeries; the ?. makes a missing compound yield
	/// null instead of throwing.
	/// </summary>
	protected Register.ChromRes.Peak GetPeak(DataFile file)
	{
		return Data.Instance.MasterSeries[ItemIndex].CompoundByDataFile(file)?.MainPeak;
	}
}

public class Rt : Peak
{
	public Rt(int index, string item)
		: base(index, item, ColumnType.Double, "RT")
	{
		GetValue = delegate(DataFile file)
		{
			Register.ChromRes.Peak peak = GetPeak(file);
			return (peak == null) ? null : peak.MeasRetTime.ToString(FormatRt);
		};
	}
}

public class Area : Peak
{
	public Area(int index, string item)
		: base(index, item, ColumnType.Double, "Area")
	{
		GetValue = delegate(DataFile file)
		{
			Register.ChromRes.Peak peak = GetPeak(file);
			return (peak == null) ? null : peak.Area.ToString(FormatArea);
		};
	}
}

public class Height : Peak
{
	public Height(int index, string item)
		: base(index, item, ColumnType.Double, "Height")
	{
		GetValue = delegate(DataFile file)
		{
			Register.ChromRes.Peak peak = GetPeak(file);
			return (peak == null) ? null : peak.Height.ToString(FormatHeight);
		};
	}
}

public class Width : Peak
{
	public Width(int index, string item)
		: base(index, item, ColumnType.Double, "Width")
	{
		GetValue = delegate(DataFile file)
		{
			Register.ChromRes.Peak peak = GetPeak(file);
			return (peak == null) ? null : peak.Width.ToString(FormatWidth);
		};
	}
}

public class Signal : Peak
{
	public Signal(int index, string item)
		: base(index, item, ColumnType.String, "Signal")
	{
		GetValue = delegate(DataFile file)
		{
			Register.ChromRes.Peak peak = GetPeak(file);
			// A null peak returns early; a peak without a signal passes null to FormatSignal,
			// which gives null.
			return (peak == null) ? null : ColumnDetail.FormatSignal(peak.Signal?.Desc);
		};
	}
}
