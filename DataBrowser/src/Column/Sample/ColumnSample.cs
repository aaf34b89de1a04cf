/*
 * Sample-section columns that show per-file header and bookkeeping fields such as name, paths,
 * acquisition details and amounts. These columns carry no ItemName or ItemIndex, so one instance
 * serves every file. Only Comment and Rejected assign SetValue, which makes them the only editable
 * columns. Some getters return raw values (bool, int, row index), while others return preformatted
 * strings.
 */
using System;
using DataBrowser.DataFileSpace;
using DataBrowser.Extensions;

namespace DataBrowser.Column.Sample;

/// <summary>
/// Leaves ItemName null and ItemIndex 0, so header row 1 is empty for these columns.
/// </summary>
public abstract class Sample : ColumnDetail
{
	protected Sample(ColumnType columnType, string title)
		: base(ColumnSection.Sample, columnType, title)
	{
	}
}

public class Name : Sample
{
	public Name()
		: base(ColumnType.String, "Name")
	{
		GetValue = (DataFile file) => file.Header.SampleName;
	}
}

public class Found : Sample
{
	public Found()
		: base(ColumnType.Bool, "Found")
	{
		// Returns the raw bool, whereas Rejected below returns text.
		GetValue = (DataFile file) => file.Found;
	}
}

public class RowNumber : Sample
{
	public RowNumber()
		: base(ColumnType.RowNumber, "#")
	{
		// The row number is the file's position in Data.Instance, computed on every read rather
		// than stored.
		GetValue = (DataFile file) => Data.Instance.IndexOf(file);
	}
}

public class Comment : Sample
{
	public Comment()
		: base(ColumnType.String, "Comment")
	{
		GetValue = (DataFile file) => file.Comment;
		// Interpolation turns a null edit into an empty string, so clearing the cell stores ""
		// rather than null.
		SetValue = delegate(DataFile file, object v)
		{
			file.Comment = $"{v}";
		};
	}
}

public class Rejected : Sample
{
	public Rejected()
		: base(ColumnType.Bool, "Reject")
	{
		// Reads back as the text "True" or "False"; the setter converts any edited value to text
		// and lets IsTrue decide.
		GetValue = (DataFile file) => $"{file.Rejected}";
		SetValue = delegate(DataFile file, object v)
		{
			file.Rejected = $"{v}".IsTrue();
		};
	}
}

public class Exported : Sample
{
	public Exported()
		: base(ColumnType.DateTime, "Exported")
	{
		GetValue = delegate(DataFile file)
		{
			// DateTime.MinValue is treated as having no export time and is shown as an empty cell.
			return (file.Exported == DateTime.MinValue) ? null : file.Exported.ToString(FormatDateTime);
		};
	}
}

public class Info : Sample
{
	public Info()
		: base(ColumnType.String, "Info")
	{
		GetValue = (DataFile file) => file.Header.SampleInfo;
	}
}

public class File : Sample
{
	public File()
		: base(ColumnType.String, "File")
	{
		GetValue = (DataFile file) => file.FileName;
	}
}

public class Path : Sample
{
	public Path()
		: base(ColumnType.String, "Path")
	{
		GetValue = (DataFile file) => file.FilePath;
	}
}

public class Folder : Sample
{
	public Folder()
		: base(ColumnType.String, "Folder")
	{
		GetValue = (DataFile file) => file.Folder;
	}
}

public class ActBarcode : Sample
{
	public ActBarcode()
		: base(ColumnType.String, "Barcode")
	{
		GetValue = (DataFile file) => file.Header.ActualBarcode;
	}
}

public class AcqMethod : Sample
{
	public AcqMethod()
		: base(ColumnType.String, "AcqMethod")
	{
		GetValue = (DataFile file) => file.Header.AcquisitionMethodFileName;
	}
}

public class AcqMethodPath : Sample
{
	public AcqMethodPath()
		: base(ColumnType.String, "AcqMethodPath")
	{
		GetValue = (DataFile file) => file.Header.AcquisitionMethodPath;
	}
}

public class AcqOperator : Sample
{
	public AcqOperator()
		: base(ColumnType.String, "AcqOperator")
	{
		GetValue = (DataFile file) => file.Header.AcquisitionOperator;
	}
}

public class AcqTime : Sample
{
	public AcqTime()
		: base(ColumnType.DateTime, "AcqTime")
	{
		GetValue = delegate(DataFile file)
		{
			DateTime dateTime = file.Header.AcquisitionTime;
			// Unlike Exported, this makes no MinValue check, so an unset time is formatted like
			// any other.
			return dateTime.ToString(FormatDateTime);
		};
	}
}

public class Vial : Sample
{
	public Vial()
		: base(ColumnType.Int, "Vial")
	{
		// Vial, SequenceLine and InjectionCount return raw header values for their Int columns,
		// without formatting.
		GetValue = (DataFile file) => file.Header.Vial;
	}
}

public class DAMethod : Sample
{
	public DAMethod()
		: base(ColumnType.String, "DAMethod")
	{
		GetValue = (DataFile file) => file.Header.DaMethodFileName;
	}
}

public class DAMethodPath : Sample
{
	public DAMethodPath()
		: base(ColumnType.String, "DAMethodPath")
	{
		GetValue = (DataFile file) => file.Header.DaMethodPath;
	}
}

public class SequenceLine : Sample
{
	public SequenceLine()
		: base(ColumnType.Int, "SeqLine")
	{
		GetValue = (DataFile file) => file.Header.SequenceLine;
	}
}

public class InjectionCount : Sample
{
	public InjectionCount()
		: base(ColumnType.Int, "Inj")
	{
		GetValue = (DataFile file) => file.Header.InjectionCount;
	}
}

public class Position : Sample
{
	public Position()
		: base(ColumnType.String, "Position")
	{
		GetValue = (DataFile file) => file.Header.Position;
	}
}

public class Dilution: Sample
{
	public Dilution()
		: base(ColumnType.Double, "Dilution")
	{
		// Dilution and Multiplier use three decimals and the amounts and volumes use one,
		// regardless of settings.
		GetValue = (DataFile file) => file.Header.Dilution.ToString(FormatDilution);
	}
}

public class Multiplier : Sample
{
	public Multiplier()
		: base(ColumnType.Double, "Multiplier")
	{
		GetValue = (DataFile file) => file.Header.Multiplier.ToString(FormatMultiplier);
	}
}

public class IstdAmount : Sample
{
	public IstdAmount()
		: base(ColumnType.Double, "ISTDAmount")
	{
		GetValue = (DataFile file) => file.Header.IstdAmount.ToString(FormatIstdAmount);
	}
}

public class SampleAmount : Sample
{
	/// <summary>
	/// Titled "Amount", like the compound amount columns; Id and Key still differ because they
	/// include the section and class names.
	/// </summary>
	public SampleAmount() : base(ColumnType.Double, "Amount")
	{
		GetValue = (DataFile file) => file.Header.SampleAmount.ToString(FormatSampleAmount);
	}
}

public class ActInjVolume : Sample
{
	public ActInjVolume()
		: base(ColumnType.Double, "ActInjVolume")
	{
		GetValue = (DataFile file) => file.Header.ActInjVolume.ToString(FormatInjVolume);
	}
}

public class InjVolume : Sample
{
	public InjVolume()
		: base(ColumnType.Double, "InjVolume")
	{
		GetValue = (DataFile file) => file.Header.InjVolume.ToString(FormatInjVolume);
	}
}
