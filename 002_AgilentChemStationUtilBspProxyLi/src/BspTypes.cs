using System;
using System.Runtime.InteropServices;

namespace Agilent.ChemStation.Util.BspProxyLib
{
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
		[ FieldOffset(4),MarshalAs(UnmanagedType.LPTStr)] public string lpName;           /* (out) Must allocate memory for BSP */
		/// <summary>
		/// Placing hCp at offset 8 assumes 4-byte pointers, so this layout suits only a 32-bit
		/// process.
		/// </summary>
		[ FieldOffset(8) ] public IntPtr hCp;             /* (in) */

		[ FieldOffset(32)] public short  nMiscInfoSize;      /* (in) Size of the miscellaneous info(0: no miscellaneous info)*/
		[ FieldOffset(34)] public short  wMiscInfoQualifier; /* (in) Miscellaneous data qualifier  */

		[ FieldOffset(36),MarshalAs(UnmanagedType.ByValArray, SizeConst = 255) ]
		public byte[] Data;                                  /* (out)Must allocate memory for BSP  */
	}
	}
}
