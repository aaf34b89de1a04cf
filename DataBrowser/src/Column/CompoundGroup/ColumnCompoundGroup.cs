/*
 * Compound-group columns. Each looks its group up by ItemName in the file's CompoundGroupsDict and
 * shows one summed value (amount, area or height), formatted with the matching precision from
 * settings, or null when the file has no such group.
 */
using System;
using DataBrowser.DataFileSpace;
using DataBrowser.Register.ChromRes;

namespace DataBrowser.Column.CompoundGroup;

public abstract class CompoundGroup : ColumnDetail
{
	protected CompoundGroup(int index, string item, ColumnType columnType, string title)
		: base(ColumnSection.CompoundGroup, columnType, title)
	{
		this.ItemName = item;
		this.ItemIndex = index;
	}

	/// <summary>
	/// Unlike the compound lookup, this makes no detection check: any group present in the
	/// dictionary is shown.
	/// </summary>
	protected Register.ChromRes.CompoundGroup GetCompoundGroup(DataFile file)
	{
		if (!file.CompoundGroupsDict.TryGetValue(ItemName, out var value))
		{
			return null;
		}
		return value;
	}
}

public class AmtSum : CompoundGroup
{
	public AmtSum(int index, string item)
		: base(index, item, ColumnType.Double, "AmtSum")
	{
		GetValue = delegate(DataFile file)
		{
			Register.ChromRes.CompoundGroup compoundGroup = GetCompoundGroup(file);
			// Amount sums use the amount precision, so they line up with per-compound Amount
			// cells.
			return (compoundGroup == null) ? null : compoundGroup.AmtSum.ToString(FormatAmount);
		};
	}
}

public class AreaSum : CompoundGroup
{
	public AreaSum(int index, string item)
		: base(index, item, ColumnType.Double, "AreaSum")
	{
		GetValue = delegate(DataFile file)
		{
			Register.ChromRes.CompoundGroup compoundGroup = GetCompoundGroup(file);
			return (compoundGroup == null) ? null : compoundGroup.AreaSum.ToString(FormatArea);
		};
	}
}

public class HeightSum : CompoundGroup
{
	public HeightSum(int index, string item)
		: base(index, item, ColumnType.Double, "HeightSum")
	{
		GetValue = delegate(DataFile file)
		{
			Register.ChromRes.CompoundGroup compoundGroup = GetCompoundGroup(file);
			return (compoundGroup == null) ? null : compoundGroup.HeightSum.ToString(FormatHeight);
		};
	}
}
