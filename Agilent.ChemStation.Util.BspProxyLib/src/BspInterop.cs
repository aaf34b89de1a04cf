using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;

using System.Runtime.Remoting;

namespace Agilent.ChemStation.Util.BspProxyLib
{
	public class BspInterop : MarshalByRefObject
	{
		[DllImport("User32.dll")]
		private static extern bool IsWindow(IntPtr handle);
	
		[DllImport("hpbsp_01.dll")]
		private static extern short BspStringToExtSubDesc(uint dwDescType, IntPtr lpszString, IntPtr hCp, IntPtr lpSubject, ref short subjectLen);
		[DllImport("hpbsp_01.dll")]
		private static extern IntPtr BspGetWindowHandle();
		[DllImport("hpbsp_01.dll")]
		private static extern short BspConnect( IntPtr hwndBsp, IntPtr hwndApp, IntPtr lpSubject);
		[DllImport("hpbsp_01.dll")]
		private static extern short BspDisconnect( IntPtr hwndBsp, IntPtr hwndApp, IntPtr lpSubject);
		[DllImport("hpbsp_01.dll")]
		private static extern short BspUserMsg(IntPtr hwndBsp, IntPtr hwndApp, uint wUserMsg, IntPtr lpSubject, IntPtr lpUserMsgInfo);
		[DllImport("hpbsp_01.dll")]
		private static extern uint BspGetExtSubDescType(IntPtr lpSubject);
		[DllImport("hpbsp_01.dll")]
		private static extern bool BspGeneralizeExtSubjDesc(IntPtr lpSubject);

		[DllImport("hpbsp_01.dll")]
		private static extern short BspGetExtSubDescPartsDOTNET(IntPtr lpSubject, ref BspTypes.BSP_SUB_SDT_REG lpSubjectDesc);
		[DllImport("hpbsp_01.dll")]
		private static extern short BspGetExtSubDescPartsDOTNET(IntPtr lpSubject, ref BspTypes.BSP_SUB_SDT_REGOBJ lpSubjectDesc);
		[DllImport("hpbsp_01.dll")]
		private static extern short BspGetExtSubDescPartsDOTNET(IntPtr lpSubject, ref BspTypes.BSP_SUB_SDT_REGOBJANN lpSubjectDesc);
		[DllImport("hpbsp_01.dll")]
		private static extern short BspGetExtSubDescPartsDOTNET(IntPtr lpSubject, ref BspTypes.BSP_SUB_SDT_REGOBJDAT lpSubjectDesc);
		[DllImport("hpbsp_01.dll")]
		private static extern short BspGetExtSubDescPartsDOTNET(IntPtr lpSubject, ref BspTypes.BSP_SUB_SDT_REGOBJHDR lpSubjectDesc);
		[DllImport("hpbsp_01.dll")]
		private static extern short BspGetExtSubDescPartsDOTNET(IntPtr lpSubject, ref BspTypes.BSP_SUB_SDT_REGOBJTAB lpSubjectDesc);
		[DllImport("hpbsp_01.dll")]
		private static extern short BspGetExtSubDescPartsDOTNET(IntPtr lpSubject, ref BspTypes.BSP_SUB_SDT_REGOBJTABHDR lpSubjectDesc);
		[DllImport("hpbsp_01.dll")]
		private static extern short BspGetExtSubDescPartsDOTNET(IntPtr lpSubject, ref BspTypes.BSP_SUB_SDT_REGOBJTABROW lpSubjectDesc);
		[DllImport("hpbsp_01.dll")]
		private static extern short BspGetExtSubDescPartsDOTNET(IntPtr lpSubject, ref BspTypes.BSP_SUB_SDT_REGOBJTABCOL lpSubjectDesc);
		[DllImport("hpbsp_01.dll")]
		private static extern short BspGetExtSubDescPartsDOTNET(IntPtr lpSubject, ref BspTypes.BSP_SUB_SDT_REGOBJTABCELL lpSubjectDesc);
		[DllImport("hpbsp_01.dll")]
		private static extern short BspGetExtSubDescPartsDOTNET(IntPtr lpSubject, ref BspTypes.BSP_SUB_SDT_CPVAR lpSubjectDesc);

		[DllImport("hpbsp_01.dll")]
		private static extern IntPtr BspGetUserMsgInfo(IntPtr hwndBsp);
		[DllImport("hpbsp_01.dll")]
		private static extern short BspGetCommonSubjDesc(IntPtr lpSubj1, IntPtr lpSubj2, ref short nSubjectSize);
		[DllImport("hpbsp_01.dll")]
		private static extern int BspDetermineOverlap(IntPtr lpSubj1, IntPtr lpSubj2);

		internal static readonly IntPtr  serverHandle = BspGetWindowHandle();
		internal static readonly short maxLpSubjectLen = 1000;

		#region Public Methods
		
		/// <summary>
		/// Gets two unmanaged BSP subjects (o-string or pre-allocated IntPtr
		/// and returns the largest.  If this succeeds then the larger object will
		/// be in subject1.
		/// </summary>
		/// <param name="subject1">The smaller of the subject'; (out) subj1 = common subject (if success)</param>
		/// <param name="subject2">The larger of the two subjectss</param>
		/// <returns>If it succeeds -> 0 </returns>
		internal static BspTypes.ErrorCode _BspGetCommonSubjDesc(ref string subject1, string subject2)
		{
			// The native call takes this length and may update it through the ref parameter.
			short dim =0;
			// If the native call or the decoding of its result throws, this value is returned,
			// because the catch below swallows the exception.
			BspTypes.ErrorCode err = BspTypes.ErrorCode.ERR_SDC_INVALID_VALUE;
			using (BspTypes.UnmanagedSubject uns1 = new BspTypes.UnmanagedSubject(subject1, IntPtr.Zero))
			{
				using(BspTypes.UnmanagedSubject uns2 = new BspTypes.UnmanagedSubject(subject2, IntPtr.Zero))
				{
					try
					{
						//   IMPORTANT:   Pass the size of the smallest string to the intrenal fucntion.
						//   ******        Remember the smallest subject will be the parent or 
						//               less specific in the case of common parent.......
						dim = (short) subject1.Length; 

						// On success the native side rewrites the first unmanaged buffer in place,
						// so the result is read back from uns1, not uns2.
						err = (BspTypes.ErrorCode) BspGetCommonSubjDesc(uns1, uns2, ref dim);
						// set string output in C# string using BSP to treat strings
						if (err == 0)
						{
							//This may seem unnecessary, but since we use BSP std `strings`, 
							// instead of unicode
							BspTypes.Subject sj = new BspTypes.Subject();
							// The common subject is decoded into a Subject and turned back into
							// text, so the caller gets the server's own string form.
							BspGetSubjectDescription(ref sj , uns1);
							subject1 = sj.ToString();
						}

					}
						//try to ignore exceptions for now
					catch
					{
						err = BspTypes.ErrorCode.ERR_SDC_INVALID_VALUE;
					}
				}
			}
			return err;
		}

		internal static BspTypes.OverlapResult BspOverlap(IntPtr lpSubject1, IntPtr lpSubject2)
		{
			return (BspTypes.OverlapResult)BspDetermineOverlap(lpSubject1, lpSubject2);
		}

		internal static BspTypes.OverlapResult BspOverlap(BspTypes.Subject subject1, BspTypes.Subject subject2)
		{
			IntPtr hCp1 = IntPtr.Zero;
			IntPtr hCp2 = IntPtr.Zero;

			// A null on either side is reported as no overlap rather than raising an exception.
			if ((subject1 == null) || (subject2 == null))
				return BspTypes.OverlapResult.NO_OVERLAP;

			// Type 0x80000000 marks a CP variable subject, the only kind that carries a CP handle;
			// any other type passes a zero handle.
			if(subject1.Type == (uint)BspTypes.SubjectType.CPVAR)
				hCp1 = subject1.m_cpvar.hCp;

			if(subject2.Type == (uint)BspTypes.SubjectType.CPVAR)
				hCp2 = subject2.m_cpvar.hCp;

			return BspOverlap(subject1.ToString(), hCp1, subject2.ToString(), hCp2);
		}

		internal static BspTypes.OverlapResult BspOverlap(string subject1, IntPtr hCp1, string subject2, IntPtr hCp2)
		{
			BspTypes.OverlapResult result = BspTypes.OverlapResult.NO_OVERLAP;
			using (BspTypes.UnmanagedSubject uns1 = new BspTypes.UnmanagedSubject(subject1, hCp1))
			{
				using(BspTypes.UnmanagedSubject uns2 = new BspTypes.UnmanagedSubject(subject2, hCp2))
					result = (BspTypes.OverlapResult)BspDetermineOverlap(uns1, uns2);
			}
			return result;
		} 

		/// <summary>
		/// On success the subject string is replaced by its generalized form; on failure it is left
		/// unchanged.
		/// </summary>
		internal static bool _BspGeneralizeExtSubjDesc(ref string subject)
		{
			
			bool returnValue;
			using (BspTypes.UnmanagedSubject uns = new BspTypes.UnmanagedSubject(subject, IntPtr.Zero))
			{
				// The native call changes the unmanaged copy, so the result is read back from uns
				// before it is disposed.
				returnValue =  BspGeneralizeExtSubjDesc(uns);
				if(returnValue)
				{
					BspTypes.Subject gnd = new BspTypes.Subject();
					BspGetSubjectDescription( ref gnd, uns);
					subject = gnd.ToString();
				}

			}
			return returnValue;
		}
		internal static void BspGetSubjectDescription(ref   BspTypes.Subject resultSubject, IntPtr lpSubject)
		{

			short rtnVal = 0;

			// The native type tag decides which struct layout is passed to the overloaded parts
			// call.
			BspTypes.SubjectType sbjType = (BspTypes.SubjectType) BspGetExtSubDescType(lpSubject);
			//we ignore common members of the structures and set them on the 
			//managed side
			System.Text.StringBuilder _lpName = new System.Text.StringBuilder(255);
			// Filling each builder to capacity with nulls gives a 255-character string, used as an
			// output buffer the native side can write a name into.
			_lpName.Append('\0',_lpName.Capacity);


			System.Text.StringBuilder _lpHdrName = new System.Text.StringBuilder(255);
			_lpHdrName.Append('\0',_lpHdrName.Capacity);


			System.Text.StringBuilder _lpTabName = new System.Text.StringBuilder(255);
			_lpTabName.Append('\0',_lpTabName.Capacity);

			// A default handle is not allocated, so the finally block frees it only when a case
			// has pinned a buffer.
			GCHandle Datagchand= new GCHandle();

				
			try
			{
				switch(sbjType)
				{
					case BspTypes.SubjectType.ALL:					
						resultSubject = new BspTypes.Subject();
						break;
						//NOTE this is also where we allocate and pin our data fo later reference
						//by BSP returns
						//even though we could use setType later
					case BspTypes.SubjectType.REG:
						BspTypes.BSP_SUB_SDT_REG reg = new BspTypes.BSP_SUB_SDT_REG();
						reg.lpName = _lpName.ToString();
						// Every struct gets a 255-byte Data array, matching SizeConst = 255 in its
						// marshalled layout.
						reg.Data = new byte [255] ; 
						
						// The array stays pinned until the finally block, covering the native call
						// that fills it.
						Datagchand =  GCHandle.Alloc(reg.Data , GCHandleType.Pinned);


						rtnVal = BspGetExtSubDescPartsDOTNET(lpSubject, ref reg);
						// On a native error resultSubject is left unchanged, and the exception is
						// thrown after the finally block.
						if(rtnVal !=0) 
							break;

						resultSubject = new BspTypes.Subject(reg);
						break;
					case BspTypes.SubjectType.REGOBJ:
						BspTypes.BSP_SUB_SDT_REGOBJ regObj= new BspTypes.BSP_SUB_SDT_REGOBJ();
						regObj.lpName = _lpName.ToString();
						regObj.Data = new byte [255] ; 

										
						Datagchand =  GCHandle.Alloc(regObj.Data, GCHandleType.Pinned);
				

						rtnVal = BspGetExtSubDescPartsDOTNET(lpSubject, ref regObj);
						if(rtnVal !=0) 
							break;

						resultSubject = new BspTypes.Subject(regObj);
						break;


					case BspTypes.SubjectType.REGOBJANN:
						BspTypes.BSP_SUB_SDT_REGOBJANN regObjAnn= new BspTypes.BSP_SUB_SDT_REGOBJANN();
						regObjAnn.lpName = _lpName.ToString();
						regObjAnn.Data = new byte [255] ; 
		
						Datagchand =  GCHandle.Alloc(regObjAnn.Data, GCHandleType.Pinned);
						rtnVal = BspGetExtSubDescPartsDOTNET(lpSubject, ref regObjAnn);
						if(rtnVal !=0) 
							break;

						resultSubject = new BspTypes.Subject(regObjAnn);

						break;


					case BspTypes.SubjectType.REGOBJDAT:
						BspTypes.BSP_SUB_SDT_REGOBJDAT regObjDat= new BspTypes.BSP_SUB_SDT_REGOBJDAT();
						regObjDat.lpName = _lpName.ToString();
						regObjDat.Data = new byte [255] ; 
						Datagchand =  GCHandle.Alloc(regObjDat.Data, GCHandleType.Pinned);
						rtnVal = BspGetExtSubDescPartsDOTNET(lpSubject, ref regObjDat);
						if(rtnVal !=0) 
							break;

						resultSubject = new BspTypes.Subject(regObjDat);
						break;
					case BspTypes.SubjectType.REGOBJHDR:
						BspTypes.BSP_SUB_SDT_REGOBJHDR regObjHdr= new BspTypes.BSP_SUB_SDT_REGOBJHDR();
						regObjHdr.lpName = _lpName.ToString();
						regObjHdr.lpHdrName = _lpHdrName.ToString();
						regObjHdr.Data = new byte [255] ; 
						Datagchand =  GCHandle.Alloc(regObjHdr.Data, GCHandleType.Pinned);
						rtnVal = BspGetExtSubDescPartsDOTNET(lpSubject, ref regObjHdr);
						if(rtnVal !=0) 
							break;

						resultSubject = new BspTypes.Subject(regObjHdr);
						break;
					case BspTypes.SubjectType.REGOBJTAB:
						BspTypes.BSP_SUB_SDT_REGOBJTAB regObjTab= new BspTypes.BSP_SUB_SDT_REGOBJTAB();
						regObjTab.lpName = _lpName.ToString();
						regObjTab.lpTabName = _lpName.ToString();
						regObjTab.Data = new byte [255] ; 
						Datagchand =  GCHandle.Alloc(regObjTab.Data, GCHandleType.Pinned);
						rtnVal = BspGetExtSubDescPartsDOTNET(lpSubject, ref regObjTab);
						if(rtnVal !=0) 
							break;

						resultSubject = new BspTypes.Subject(regObjTab);

						break;
					case BspTypes.SubjectType.REGOBJTABCELL:
						BspTypes.BSP_SUB_SDT_REGOBJTABCELL regObjTabCell= new BspTypes.BSP_SUB_SDT_REGOBJTABCELL();
						regObjTabCell.lpName = _lpName.ToString();
						regObjTabCell.lpTabColName = _lpHdrName.ToString();
						regObjTabCell.lpTabName = _lpTabName.ToString();
						regObjTabCell.Data = new byte [255] ; 
						Datagchand =  GCHandle.Alloc(regObjTabCell.Data, GCHandleType.Pinned);
						rtnVal = BspGetExtSubDescPartsDOTNET(lpSubject, ref regObjTabCell);
						if(rtnVal !=0) 
							break;

						resultSubject = new BspTypes.Subject(regObjTabCell);
						break;
					case BspTypes.SubjectType.REGOBJTABCOL:
						BspTypes.BSP_SUB_SDT_REGOBJTABCOL regObjTabCol= new BspTypes.BSP_SUB_SDT_REGOBJTABCOL();
						regObjTabCol.lpName = _lpName.ToString();
						regObjTabCol.lpTabColName = _lpHdrName.ToString();
						regObjTabCol.lpTabName = _lpTabName.ToString();
						regObjTabCol.Data = new byte [255] ; 
						Datagchand =  GCHandle.Alloc(regObjTabCol.Data, GCHandleType.Pinned);
						rtnVal = BspGetExtSubDescPartsDOTNET(lpSubject, ref regObjTabCol);
						if(rtnVal !=0) 
							break;

						resultSubject = new BspTypes.Subject(regObjTabCol);
						break;
					case BspTypes.SubjectType.REGOBJTABHDR:
						BspTypes.BSP_SUB_SDT_REGOBJTABHDR regObjTabHdr= new BspTypes.BSP_SUB_SDT_REGOBJTABHDR();
						regObjTabHdr.lpName = _lpName.ToString();
						regObjTabHdr.lpTabHdrName = _lpHdrName.ToString();
						regObjTabHdr.lpTabName = _lpTabName.ToString();
						regObjTabHdr.Data = new byte [255] ; 
						Datagchand =  GCHandle.Alloc(regObjTabHdr.Data, GCHandleType.Pinned);
						rtnVal = BspGetExtSubDescPartsDOTNET(lpSubject, ref regObjTabHdr);
						if(rtnVal !=0) 
							break;

						resultSubject = new BspTypes.Subject(regObjTabHdr);
						break;
					case BspTypes.SubjectType.REGOBJTABROW:
						BspTypes.BSP_SUB_SDT_REGOBJTABROW regObjTabRow= new BspTypes.BSP_SUB_SDT_REGOBJTABROW();
						regObjTabRow.lpName= _lpName.ToString();
						regObjTabRow.lpTabName = _lpHdrName.ToString();
						regObjTabRow.Data = new byte [255] ; 
						Datagchand =  GCHandle.Alloc(regObjTabRow.Data, GCHandleType.Pinned);
						rtnVal = BspGetExtSubDescPartsDOTNET(lpSubject, ref regObjTabRow);
						if(rtnVal !=0) 
							break;

						resultSubject = new BspTypes.Subject(regObjTabRow);
						break;
					case BspTypes.SubjectType.CPVAR:
						BspTypes.BSP_SUB_SDT_CPVAR cpvar= new BspTypes.BSP_SUB_SDT_CPVAR();		
						cpvar.lpName = _lpName.ToString();
						cpvar.Data = new byte [255] ; 
						Datagchand =  GCHandle.Alloc(cpvar.Data, GCHandleType.Pinned);
		
						rtnVal = BspGetExtSubDescPartsDOTNET(lpSubject, ref cpvar);

						if(rtnVal == 0) 
						{
							resultSubject = new BspTypes.Subject(cpvar);
						}							
								

						break;
					// For an INVALID type no native call is made; the result is an empty Subject
					// flagged Invalid.
					case BspTypes.SubjectType.INVALID:
						resultSubject = new BspTypes.Subject();
						resultSubject.Invalid = true;
						break;
				}
			}
			finally
			{
				if (Datagchand.IsAllocated)
					Datagchand.Free();
			}
			// Throwing only after the finally block means the pinned Data handle is always
			// released first.
			if( 0 != rtnVal)
			{
				throw new BspServerException("BspServer: GetDescription Error", rtnVal);
			}
		}
	

		/// <summary>
		/// Adds subscriber of a message.
		/// </summary>
		/// <param name="hwnd">window to accept the message</param>
		/// <param name="sub">subscription to message</param>
		internal static void BspConnect(IntPtr  hwnd, BspTypes.Subject sub)
		{
			short rtnVal = 0;
			// The unmanaged copy is freed when the using block ends, whether the connect succeeds
			// or fails.
			using(BspTypes.UnmanagedSubject uns = new BspTypes.UnmanagedSubject(sub))
			{ 
				// A stale server window handle is reported as access denied before any native call
				// is made.
				if (!IsWindow(serverHandle))   
				{
					BspServerException eApp = new BspServerException("BspServer: Server doesn't exist!", (int) BspTypes.ErrorCode.ERR_SDC_ACCESS_DENIED );
					throw eApp;
				}
				// A nonzero status is kept and thrown only after the unmanaged subject has been
				// disposed.
				rtnVal = BspConnect( serverHandle, hwnd, uns) ;
				//this makes sure that the serve doesn't hold a pointer when we need to call the
				//integeral constructor on the instantiated unmanaged side when useing the `Subject` constructor
				GC.KeepAlive(uns);
			}
			if( 0 != rtnVal)
			{
				BspServerException eApp = new BspServerException("BspServer: Connect Error", rtnVal);
				throw eApp;
			}
		}
		/// <summary>
		/// Disconnect from subscription
		/// </summary>
		/// <param name="wnd">The window to recieve the message</param>
		/// <param name="sub">The subscription to the message</param>
		internal static void BspDisconnect(IntPtr  wnd, BspTypes.Subject sub)
		{
			short rtnVal = 0;
			using(BspTypes.UnmanagedSubject uns = new BspTypes.UnmanagedSubject(sub))
			{ 
				if (!IsWindow(serverHandle))   
				{
					BspServerException eApp = new BspServerException("BspServer: Server doesn't exist!", (int)BspTypes.ErrorCode.ERR_SDC_ACCESS_DENIED );
					throw eApp;
				}
				// The disconnect follows the same order as connect: check the window, call, keep
				// the subject alive, then dispose and report errors.
				rtnVal = BspDisconnect( serverHandle, wnd, uns) ;
				//keep the uns  - `hope` from getting restored
				GC.KeepAlive(uns);
			}

			if( 0 != rtnVal)
			{
				BspServerException eApp = new BspServerException("BspServer: Disconnect Error", rtnVal);
				throw eApp;
			}
		}


		/// <summary>
		/// The string overload takes the CP handles directly; each must be nonzero when its string
		/// is a CP variable subject.
		/// </summary>
		public static void BspNotifySubject (IntPtr hwndCaller, string sub, IntPtr hCp, BspTypes.NotificationType userMsg, string sub2, IntPtr hCp2)
		{
			if (!IsWindow(serverHandle))   
			{
				BspServerException eApp = new BspServerException("BspServer: Server doesn't exist!",(int) BspTypes.ErrorCode.ERR_SDC_ACCESS_DENIED );
				throw eApp;
			}
			short rtnVal=0;

			using(BspTypes.UnmanagedSubject us1 = new BspTypes.UnmanagedSubject(sub, hCp))
			{
				using(BspTypes.UnmanagedSubject us2 = new BspTypes.UnmanagedSubject(sub2, hCp2))
				{
					// The second subject goes in the user-message-info slot of the native call.
					rtnVal = BspUserMsg (serverHandle ,hwndCaller, (uint) userMsg, us1, us2);
					//let the GCHandles go out of scope a litle aftr call!
					GC.KeepAlive(us1);
					GC.KeepAlive(us2);
				}
			}
					
			if( 0 != rtnVal)
			{
				throw new BspServerException("BspServer: NotifySubject Error", rtnVal);
			}
		}
		public static void BspNotifySubject(IntPtr hwndCaller, BspTypes.Subject sub, BspTypes.NotificationType userMsg, BspTypes.Subject sub2)
		{
			
			if (!IsWindow(serverHandle))   
			{
				BspServerException eApp = new BspServerException("BspServer: Server doesn't exist!",(int) BspTypes.ErrorCode.ERR_SDC_ACCESS_DENIED );
				throw eApp;
			}
			short rtnVal=0;
	
			using(BspTypes.UnmanagedSubject us1 = new BspTypes.UnmanagedSubject(sub))
			{
				using(BspTypes.UnmanagedSubject us2 = new BspTypes.UnmanagedSubject(sub2))
				{
					rtnVal = BspUserMsg (serverHandle ,hwndCaller, (uint) userMsg, us1, us2);
					//let the GCHandles go out of scope a litle aftr call!

					GC.KeepAlive(us1);
					GC.KeepAlive(us2);
				}
			}
					
			if( 0 != rtnVal)
			{
				throw new BspServerException("BspServer: NotifySubject Error", rtnVal);
			}
		}

		internal static IntPtr BspGetUserMsgInfo()
		{


			if (!IsWindow(serverHandle))   
			{
				BspServerException eApp = new BspServerException("BspServer: Server doesn't exist!", (int)BspTypes.ErrorCode.ERR_SDC_ACCESS_DENIED);
				throw eApp;
			}
			// The result is passed back as a raw pointer, and this method does not take ownership
			// of it.
			return BspGetUserMsgInfo(serverHandle);
		}
		/// <summary>
		/// Allocates the unmanaged BSP form of a subject description,
		/// to be passed to the unmanaged server.
		/// </summary>
		/// <param name="description"> The string subject to send to BSP unmanaged server</param> 
		/// <param name="hCp"> The handle required for CP subjects</param> 
		/// <returns>
		/// A pointer to the unmanaged subject, to be released with BspFreeUnmanagedSubject.
		/// </returns>
		internal static IntPtr BspGetAllocUnmanagedSubject(string description,IntPtr hCp)
		{
			IntPtr allocatedPointerToDescription = IntPtr.Zero;			
			IntPtr stringPointer = IntPtr.Zero;
			short  rtnVal = 0;
			// The buffer size starts at the maximum and is passed by ref, so the native side can
			// report the size it actually used.
			short  lpSubjectLen = maxLpSubjectLen;
			BspTypes.SubjectType subjectType = BspTypes.SubjectType.ALL;

			string negotiatedType = "";

			//  Determine a good type for the string
			//determine well  formedness  and set  type to BSP style for automated converter
			if(BspTypes.SubjectBase.isStringReg(description))
			{
				subjectType = BspTypes.SubjectType.REG;
				negotiatedType = "REG:";
			}
			else if(BspTypes.SubjectBase.isStringCpVar(description))
			{
				subjectType = BspTypes.SubjectType.CPVAR;
				negotiatedType = "CP:";
					
				// A CP variable subject cannot be built without its CP handle.
				if(hCp == IntPtr.Zero )
				{
					throw new BspServerException("BspServer: UnmanagedSubject Error!",  (int)BspTypes.ErrorCode.ERR_SUB_INVALID_SUBJECT );
				}
			}
			else if(BspTypes.SubjectBase.isStringAll(description))
			{
				subjectType = BspTypes.SubjectType.ALL;
				negotiatedType = "ALL";
			}
			else 
			{
				throw new BspServerException("BspServer: UnmanagedSubject Error!",  (int)BspTypes.ErrorCode.ERR_SDC_FUNC_NOT_SUPPORTED  );
			}
			// findDesc is given the prefix that was matched ("REG:", "CP:" or "ALL").
			description = BspTypes.SubjectBase.findDesc(description, negotiatedType);

			//MARSHAL:   Convert Managed Types
			//NOTE need to alloc manual code from C++ Not to casually use marshallers
			allocatedPointerToDescription = Marshal.AllocHGlobal((int)lpSubjectLen);

			//  No specifier is necessary  since we are marshalling here
			stringPointer = Marshal.StringToCoTaskMemUni(description);

			//pin the bytes down do the interop doesn't move them; not that this would really happen;
			// we never touch it in c#!
			GCHandle gch1 = GCHandle.Alloc(lpSubjectLen, GCHandleType.Pinned );

			//exceptions will happen on bad subjects, so we have to release allocated memory
			//try/finally /will work fine for us so as not to leak
			try
			{
				rtnVal = BspStringToExtSubDesc((uint)subjectType, stringPointer, hCp, allocatedPointerToDescription, ref lpSubjectLen);
			}
			catch(Exception)
			{
				// Any exception from the native call is reported as a communication error.
				Marshal.FreeHGlobal(allocatedPointerToDescription);
				throw new BspServerException("BspServer: Couldn't communicate with BSP server!",  (int)BspTypes.ErrorCode.ERR_SDC_COMM_ERR);
			}
			finally
			{
				Marshal.FreeCoTaskMem(stringPointer);
				gch1.Free();
			}
			
			if(rtnVal != 0)
			{
				// On a conversion error the allocated buffer is freed before the exception is
				// thrown.
				Marshal.FreeHGlobal(allocatedPointerToDescription);
				throw new BspServerException("BspServer: UnmanagedSubject Error!", rtnVal );
			}
            return allocatedPointerToDescription;
		}
		internal static void BspFreeUnmanagedSubject(IntPtr unmanagedSubject)
		{
			// This must only receive pointers from BspGetAllocUnmanagedSubject, because they come
			// from AllocHGlobal.
			Marshal.FreeHGlobal(unmanagedSubject);
        }

		#endregion
	}
}
