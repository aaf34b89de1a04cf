/*
 * Declares the event delegate types, the status, overlap, subject and notification enums, and a
 * set of explicitly laid-out structs that mirror the server's native subject descriptors. Every
 * descriptor shares a header of Type at 0 and a name pointer at 4, and a tail of misc size at 32,
 * qualifier at 34 and 255 data bytes at 36. Bytes 8 to 31 hold index bounds or extra name pointers
 * that differ by kind. The subject classes in SubjectParts.cs build their Type by ORing
 * SubjectType members, so the nested bit patterns here must stay nested for those ORs to give the
 * intended kind.
 */
using System;
using System.Runtime.InteropServices;

namespace Agilent.ChemStation.Util.BspProxyLib
{
	/// <summary>
	/// Has the same signature as BspEventHandler but is a separate delegate type. An instance of
	/// one cannot be assigned where the other is expected, though the same method can back both.
	/// </summary>
	public delegate void BroadcastEventHandler(object sender, BspEventArgs e);
	public delegate void BspEventHandler(object sender, BspEventArgs e);

	namespace BspTypes
	{
	/// <summary>
	/// With explicit offsets the native layout is fixed: Type at 0, name pointer at 4, hCp at 8,
	/// misc fields at 32 and 34, data at 36.
	/// </summary>
	[ StructLayout(LayoutKind.Explicit) ]
	internal struct BSP_SUB_SDT_CPVAR
	{
		[ FieldOffset(0)] public UInt32   Type;             /* (in) Fixed value = BSP_SUBTYPE_CPVAR */
		/// <summary>
		/// When marshalled, the string becomes a native pointer that fills bytes 4 to 7 in a 32-bit
		/// process.
		/// </summary>
		[ FieldOffset(4),MarshalAs(UnmanagedType.LPTStr)] public string lpName;           /* (out) Must allocate memory for BSP */
		/// <summary>
		/// Placing hCp at offset 8 assumes 4-byte pointers, so this layout suits only a 32-bit
		/// process.
		/// </summary>
		[ FieldOffset(8) ] public IntPtr hCp;             /* (in) */

		/// <summary>
		/// hCp ends at byte 11, so bytes 12 to 31 go unused in this descriptor. The tail still
		/// starts at 32 so that it sits at the same offset in every descriptor kind.
		/// </summary>
		[ FieldOffset(32)] public short  nMiscInfoSize;      /* (in) Size of the miscellaneous info(0: no miscellaneous info)*/
		[ FieldOffset(34)] public short  wMiscInfoQualifier; /* (in) Miscellaneous data qualifier  */

		/// <summary>
		/// ByValArray embeds the 255 bytes inline, so the marshalled struct spans at least 36 + 255
		/// = 291 bytes.
		/// </summary>
		[ FieldOffset(36),MarshalAs(UnmanagedType.ByValArray, SizeConst = 255) ]
		public byte[] Data;                                  /* (out)Must allocate memory for BSP  */
	}

	/// <summary>
	/// Status codes of the BSP server; every value fits the short that the native calls return.
	/// </summary>
	public enum ErrorCode : short
	{
		/// <summary>
		/// Zero is the success value; each other member is a failure code.
		/// </summary>
		XSTAT_NONE = 0,
		ERR_SDC_ACCESS_DENIED = 5,
		ERR_SDC_INVALID_VALUE = 6,
		ERR_SDC_FUNC_NOT_SUPPORTED = 7,
		ERR_SDC_COMM_ERR = 8,
		ERR_SUB_INVALID_SUBJECT = 99
	}

	public enum OverlapResult
	{
		NO_OVERLAP = 0,
		EQUAL = 1,
		FIRST_OVERLAPS = 2,
		SECOND_OVERLAPS = 3,
		SOME_OVERLAP = 4
	}

	/// <summary>
	/// The server's subject types, as the Type properties of the subject classes give them. A data
	/// subject reports the object's type there, so REGOBJDAT has a value of its own here.
	/// </summary>
	public enum SubjectType : uint
	{
		/// <summary>
		/// With no bits set, ORing ALL into a type leaves that type unchanged.
		/// </summary>
		ALL = 0,
		/// <summary>
		/// Bit 30 marks the register family. Every REGOBJ* value below keeps both this bit and
		/// 0x8000, so ORing a parent with a child yields the child's value.
		/// </summary>
		REG = 0x40000000u,
		REGOBJ = 0x40008000u,
		REGOBJTAB = 0x40008800u,
		REGOBJTABCOL = 0x40008900u,
		REGOBJTABROW = 0x40008A00u,
		REGOBJTABCELL = 0x40008B00u,
		REGOBJTABHDR = 0x40008C00u,
		REGOBJHDR = 0x40009000u,
		REGOBJDAT = 0x4000A000u,
		REGOBJANN = 0x4000C000u,
		/// <summary>
		/// Bit 31 alone shares no bits with the register family, which is why UnmanagedSubject can
		/// recognise a CP variable by a plain equality test.
		/// </summary>
		CPVAR = 0x80000000u,
		/// <summary>
		/// Setting all 32 bits includes both the REG and CPVAR bits. Tests must therefore compare
		/// for equality rather than mask a single bit, or INVALID would match either family.
		/// </summary>
		INVALID = 0xFFFFFFFFu
	}

	/// <summary>
	/// The window messages by which the server reports a change; 0x600B and 0x600C carry a second
	/// subject.
	/// </summary>
	public enum NotificationType : uint
	{
		DEFAULT = 0x6008,
		CHANGED = 0x6009,
		REMOVED = 0x600A,
		BASE = 0x600B
	}

	/// <summary>
	/// Holds only the common header and tail, with no index bounds, which matches a bare REG
	/// subject that has no index object.
	/// </summary>
	[ StructLayout(LayoutKind.Explicit) ]
	internal struct BSP_SUB_SDT_REG
	{
		[ FieldOffset(0)] public UInt32   Type;
		[ FieldOffset(4),MarshalAs(UnmanagedType.LPTStr)] public string lpName;
		[ FieldOffset(32)] public short  nMiscInfoSize;
		[ FieldOffset(34)] public short  wMiscInfoQualifier;
		[ FieldOffset(36),MarshalAs(UnmanagedType.ByValArray, SizeConst = 255) ]
		public byte[] Data;
	}

	/// <summary>
	/// Adds the object index range at 8 and 12. A single index is expressed as equal bounds, just
	/// as obj(n) in SubjectRegisterObj stores (n, n).
	/// </summary>
	[ StructLayout(LayoutKind.Explicit) ]
	internal struct BSP_SUB_SDT_REGOBJ
	{
		[ FieldOffset(0)] public UInt32   Type;
		[ FieldOffset(4),MarshalAs(UnmanagedType.LPTStr)] public string lpName;
		[ FieldOffset(8)] public int lObjIdxLower;
		[ FieldOffset(12)] public int lObjIdxUpper;
		[ FieldOffset(32)] public short  nMiscInfoSize;
		[ FieldOffset(34)] public short  wMiscInfoQualifier;
		[ FieldOffset(36),MarshalAs(UnmanagedType.ByValArray, SizeConst = 255) ]
		public byte[] Data;
	}

	/// <summary>
	/// Annotation bounds follow the object bounds at 16 and 20, leaving bytes 24 to 31 unused.
	/// </summary>
	[ StructLayout(LayoutKind.Explicit) ]
	internal struct BSP_SUB_SDT_REGOBJANN
	{
		[ FieldOffset(0)] public UInt32   Type;
		[ FieldOffset(4),MarshalAs(UnmanagedType.LPTStr)] public string lpName;
		[ FieldOffset(8)] public int lObjIdxLower;
		[ FieldOffset(12)] public int lObjIdxUpper;
		[ FieldOffset(16)] public int lAnnIdxLower;
		[ FieldOffset(20)] public int lAnnIdxUpper;
		[ FieldOffset(32)] public short  nMiscInfoSize;
		[ FieldOffset(34)] public short  wMiscInfoQualifier;
		[ FieldOffset(36),MarshalAs(UnmanagedType.ByValArray, SizeConst = 255) ]
		public byte[] Data;
	}

	/// <summary>
	/// Fills every slot from 8 to 31 with the object range, then the X range at 16 and 20, then the
	/// Y range at 24 and 28. This follows SubjectData's (xlow, xup, ylow, yup) order.
	/// </summary>
	[ StructLayout(LayoutKind.Explicit) ]
	internal struct BSP_SUB_SDT_REGOBJDAT
	{
		[ FieldOffset(0)] public UInt32   Type;
		[ FieldOffset(4),MarshalAs(UnmanagedType.LPTStr)] public string lpName;
		[ FieldOffset(8)] public int lObjIdxLower;
		[ FieldOffset(12)] public int lObjIdxUpper;
		[ FieldOffset(16)] public int lDatXIdxLower;
		[ FieldOffset(20)] public int lDatXIdxUpper;
		[ FieldOffset(24)] public int lDatYIdxLower;
		[ FieldOffset(28)] public int lDatYIdxUpper;
		[ FieldOffset(32)] public short  nMiscInfoSize;
		[ FieldOffset(34)] public short  wMiscInfoQualifier;
		[ FieldOffset(36),MarshalAs(UnmanagedType.ByValArray, SizeConst = 255) ]
		public byte[] Data;
	}

	/// <summary>
	/// A second string pointer at 16 names the header. Like lpName it assumes 4-byte pointers.
	/// </summary>
	[ StructLayout(LayoutKind.Explicit) ]
	internal struct BSP_SUB_SDT_REGOBJHDR
	{
		[ FieldOffset(0)] public UInt32   Type;
		[ FieldOffset(4),MarshalAs(UnmanagedType.LPTStr)] public string lpName;
		[ FieldOffset(8)] public int lObjIdxLower;
		[ FieldOffset(12)] public int lObjIdxUpper;
		[ FieldOffset(16),MarshalAs(UnmanagedType.LPTStr)] public string lpHdrName;
		[ FieldOffset(32)] public short  nMiscInfoSize;
		[ FieldOffset(34)] public short  wMiscInfoQualifier;
		[ FieldOffset(36),MarshalAs(UnmanagedType.ByValArray, SizeConst = 255) ]
		public byte[] Data;
	}

	[ StructLayout(LayoutKind.Explicit) ]
	internal struct BSP_SUB_SDT_REGOBJTAB
	{
		[ FieldOffset(0)] public UInt32   Type;
		[ FieldOffset(4),MarshalAs(UnmanagedType.LPTStr)] public string lpName;
		[ FieldOffset(8)] public int lObjIdxLower;
		[ FieldOffset(12)] public int lObjIdxUpper;
		[ FieldOffset(16),MarshalAs(UnmanagedType.LPTStr)] public string lpTabName;
		[ FieldOffset(32)] public short  nMiscInfoSize;
		[ FieldOffset(34)] public short  wMiscInfoQualifier;
		[ FieldOffset(36),MarshalAs(UnmanagedType.ByValArray, SizeConst = 255) ]
		public byte[] Data;
	}

	/// <summary>
	/// Holds two name pointers, the table at 16 and the header at 20.
	/// </summary>
	[ StructLayout(LayoutKind.Explicit) ]
	internal struct BSP_SUB_SDT_REGOBJTABHDR
	{
		[ FieldOffset(0)] public UInt32   Type;
		[ FieldOffset(4),MarshalAs(UnmanagedType.LPTStr)] public string lpName;
		[ FieldOffset(8)] public int lObjIdxLower;
		[ FieldOffset(12)] public int lObjIdxUpper;
		[ FieldOffset(16),MarshalAs(UnmanagedType.LPTStr)] public string lpTabName;
		[ FieldOffset(20),MarshalAs(UnmanagedType.LPTStr)] public string lpTabHdrName;
		[ FieldOffset(32)] public short  nMiscInfoSize;
		[ FieldOffset(34)] public short  wMiscInfoQualifier;
		[ FieldOffset(36),MarshalAs(UnmanagedType.ByValArray, SizeConst = 255) ]
		public byte[] Data;
	}

	/// <summary>
	/// Row bounds sit at 20 and 24, directly after the table name pointer at 16.
	/// </summary>
	[ StructLayout(LayoutKind.Explicit) ]
	internal struct BSP_SUB_SDT_REGOBJTABROW
	{
		[ FieldOffset(0)] public UInt32   Type;
		[ FieldOffset(4),MarshalAs(UnmanagedType.LPTStr)] public string lpName;
		[ FieldOffset(8)] public int lObjIdxLower;
		[ FieldOffset(12)] public int lObjIdxUpper;
		[ FieldOffset(16),MarshalAs(UnmanagedType.LPTStr)] public string lpTabName;
		[ FieldOffset(20)] public int lTabRowIdxLower;
		[ FieldOffset(24)] public int lTabRowIdxUpper;
		[ FieldOffset(32)] public short  nMiscInfoSize;
		[ FieldOffset(34)] public short  wMiscInfoQualifier;
		[ FieldOffset(36),MarshalAs(UnmanagedType.ByValArray, SizeConst = 255) ]
		public byte[] Data;
	}

	[ StructLayout(LayoutKind.Explicit) ]
	internal struct BSP_SUB_SDT_REGOBJTABCOL
	{
		[ FieldOffset(0)] public UInt32   Type;
		[ FieldOffset(4),MarshalAs(UnmanagedType.LPTStr)] public string lpName;
		[ FieldOffset(8)] public int lObjIdxLower;
		[ FieldOffset(12)] public int lObjIdxUpper;
		[ FieldOffset(16),MarshalAs(UnmanagedType.LPTStr)] public string lpTabName;
		[ FieldOffset(20),MarshalAs(UnmanagedType.LPTStr)] public string lpTabColName;
		[ FieldOffset(32)] public short  nMiscInfoSize;
		[ FieldOffset(34)] public short  wMiscInfoQualifier;
		[ FieldOffset(36),MarshalAs(UnmanagedType.ByValArray, SizeConst = 255) ]
		public byte[] Data;
	}

	/// <summary>
	/// Packs the most fields: table name at 16, row range at 20 to 27, and column name at 28. The
	/// column pointer ends exactly where the common tail begins at 32, which works only because
	/// pointers are 4 bytes.
	/// </summary>
	[ StructLayout(LayoutKind.Explicit) ]
	internal struct BSP_SUB_SDT_REGOBJTABCELL
	{
		[ FieldOffset(0)] public UInt32   Type;
		[ FieldOffset(4),MarshalAs(UnmanagedType.LPTStr)] public string lpName;
		[ FieldOffset(8)] public int lObjIdxLower;
		[ FieldOffset(12)] public int lObjIdxUpper;
		[ FieldOffset(16),MarshalAs(UnmanagedType.LPTStr)] public string lpTabName;
		[ FieldOffset(20)] public int lTabRowIdxLower;
		[ FieldOffset(24)] public int lTabRowIdxUpper;
		[ FieldOffset(28),MarshalAs(UnmanagedType.LPTStr)] public string lpTabColName;
		[ FieldOffset(32)] public short  nMiscInfoSize;
		[ FieldOffset(34)] public short  wMiscInfoQualifier;
		[ FieldOffset(36),MarshalAs(UnmanagedType.ByValArray, SizeConst = 255) ]
		public byte[] Data;
	}
	}
}
