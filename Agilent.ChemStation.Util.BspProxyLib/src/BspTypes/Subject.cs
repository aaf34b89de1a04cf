/*
 * Describes a BSP subject as either a CP variable part or a register part. Setting one of the two
 * parts clears the other. Subjects are built from strings through the cpvar and reg factory
 * methods, or from native BSP structs through internal constructors that chain the register
 * builders. The base class holds the string prefixes, parsing helpers, raw type and misc info, and
 * a remoting lease. Equality compares ToString output. The affected-by tests pass UnmanagedSubject
 * wrappers to BspInterop.BspOverlap and treat only NO_OVERLAP as unaffected.
 */
using System;

namespace Agilent.ChemStation.Util.BspProxyLib.BspTypes
{
    #region Subject

    public class SubjectBase : MarshalByRefObject
    {
        public const string REG_PRFX = "REG:";
        public const string CPVAR_PRFX = "CP:";
        public const string ALL_PRFX = "ALL";

        /// <summary>
        /// Raw type and misc info copied from a BSP struct by the three-argument constructor; the
        /// parameterless constructor leaves them zero.
        /// </summary>
        internal uint m_type;
        protected internal Int16 nMiscInfoSize;
        protected internal Int16 wMiscInfoQualifier;

        // to keep BSP callbacks from clearing out connection
        public override object InitializeLifetimeService()
        {
            // Gives the remote object a 5 second first lease, extends it to at least 3 seconds on
            // each call, and waits up to 10 seconds for sponsors before it expires.
            System.Runtime.Remoting.Lifetime.ILease lease =
                (System.Runtime.Remoting.Lifetime.ILease)base.InitializeLifetimeService();
            lease.InitialLeaseTime = TimeSpan.FromSeconds(5.0);
            lease.RenewOnCallTime = TimeSpan.FromSeconds(3.0);
            lease.SponsorshipTimeout = TimeSpan.FromSeconds(10);
            return lease;
        }

        /// <summary>
        /// The prefix test is case-sensitive, so "CP:Temp" matches and "cp:Temp" does not; a null
        /// string throws.
        /// </summary>
        static public bool isStringCpVar(string sub)
        {
            if (sub.StartsWith(CPVAR_PRFX) == true)
                return true;
            else
                return false;
        }

        static public bool isStringReg(string sub)
        {
            if (sub.StartsWith(REG_PRFX) == true)
                return true;
            else
                return false;
        }

        /// <summary>
        /// Only the start is tested, so any string beginning with "ALL", such as "ALLOBJ", also
        /// matches.
        /// </summary>
        static public bool isStringAll(string sub)
        {
            if (sub.StartsWith(ALL_PRFX) == true)
                return true;
            else
                return false;
        }

        static public string findCpVarName(string sub)
        {
            return findDesc(sub, CPVAR_PRFX);
        }

        static public string findRegDescription(string sub)
        {
            return findDesc(sub, REG_PRFX);
        }

        /// <summary>
        /// Finds the prefix anywhere, not just at the start, and returns everything after its first
        /// occurrence; without a match the string is returned unchanged. Example: ("X.CP:Y", "CP:")
        /// gives index 2, Substring(5), so "Y".
        /// </summary>
        static public string findDesc(string sub, string prefix)
        {
            int dotpos = sub.IndexOf(prefix);
            if (dotpos >= 0)
                sub = sub.Substring(prefix.Length + dotpos);
            return sub;
        }

        public SubjectBase()
        {

        }

        public SubjectBase(uint t, Int16 miscSize, Int16 miscQual)
        {
            m_type = t;
            nMiscInfoSize = miscSize;
            wMiscInfoQualifier = miscQual;
        }

        public SubjectBase(uint t)
        {
            m_type = t;

        }
    }
    #endregion
    #region Subject

    /// <summary>
    /// description of subject
    /// </summary>
    /// <remarks>
    /// Constructors from BSP descriptions are internal and used in BspInterop only. 
    /// Use factory methods with proper subject type to build instances.
    /// </remarks>
    public class Subject : SubjectBase
    {
        internal SubjectCpVar m_cpvar;
        internal SubjectRegister m_reg;
        protected internal bool m_subjectInvalid;

        /// <summary>
        /// Determines if BSP Intrface can understand description of subject.
        /// </summary>
        public bool Invalid
        {
            get
            {
                return m_subjectInvalid;
            }
            set
            {
                m_subjectInvalid = value;
            }
        }

        /// <summary>
        /// Returns uint.MaxValue for an invalid subject, else the cpvar type, else the register
        /// type, and 0 when neither part is set; the mask holds at most one of them.
        /// </summary>
        public uint Type
        {
            get
            {
                uint mask = 0;

                if (this.m_subjectInvalid)
                    return uint.MaxValue;

                if (!object.Equals(m_cpvar, null))
                    mask |= m_cpvar.Type;
                else
                    if (!object.Equals(this.Reg, null))
                        mask |= this.Reg.Type;
                    else
                        return 0;

                return mask;
            }
        }

        public SubjectCpVar Cpvar
        {
            get
            {
                return this.m_cpvar;
            }
        }

        public SubjectRegister Reg
        {
            get
            {
                return this.m_reg;
            }
        }

        /// <summary>
        /// Constructs empty subject.
        /// </summary>
        public Subject()
        {
            this.m_subjectInvalid = false;
            this.m_cpvar = null;
            this.m_reg = null;
        }

        internal Subject(uint t)
            : base(t)
        {
            this.m_subjectInvalid = false;
            this.m_cpvar = null;
            this.m_reg = null;
        }

        internal Subject(uint t, Int16 a, Int16 b)
            : base(t, a, b)
        {
            this.m_subjectInvalid = false;
            this.m_cpvar = null;
            this.m_reg = null;
        }

        /// <summary>
        /// Replaces any register part and drops the cpvar part, so the subject holds one kind only.
        /// </summary>
        public SubjectRegister reg(String name)
        {
            this.m_reg = new SubjectRegister(name);
            this.m_cpvar = null;

            return this.Reg;
        }

        /// <summary>
        /// factory method that constructs cpvar only subject
        /// </summary>
        /// <param name="name"></param>
        /// <param name="hCp"></param>
        /// <returns></returns>
        public SubjectCpVar cpvar(String name,IntPtr hCp)
        {
            // Drops any register part; hCp is kept inside the new SubjectCpVar.
            m_cpvar = new SubjectCpVar(hCp,name);
            m_reg = null;
            return m_cpvar ;
        }

        /// <summary>
        /// factory method that constructs cpvar only subject
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        public SubjectCpVar cpvar(String name)
        {
            // Same as the two-argument overload with a zero handle.
            m_cpvar = new SubjectCpVar(IntPtr.Zero,name);
            m_reg = null;
            return m_cpvar ;
        }
        #region internal constructors from bsp <subj>

        /// <summary>
        /// Each struct constructor first copies type and misc info through the base constructor,
        /// then builds the register chain matching the struct's fields, ending with Create.
        /// </summary>
        internal Subject(BSP_SUB_SDT_REG bspSub)
            : this(bspSub.Type,
                bspSub.nMiscInfoSize, bspSub.wMiscInfoQualifier)
        {
            this.reg(bspSub.lpName).Create();
        }

        internal Subject(BSP_SUB_SDT_REGOBJ bspSub)
            : this(bspSub.Type,
                bspSub.nMiscInfoSize, bspSub.wMiscInfoQualifier)
        {
            this.reg(bspSub.lpName).obj(bspSub.lObjIdxLower, bspSub.lObjIdxUpper).Create();
        }

        internal Subject(BSP_SUB_SDT_REGOBJANN bspSub)
            : this(bspSub.Type,
                bspSub.nMiscInfoSize, bspSub.wMiscInfoQualifier)
        {
            this.reg(bspSub.lpName).obj(bspSub.lObjIdxLower, bspSub.lObjIdxUpper).ann(bspSub.lAnnIdxLower, bspSub.lAnnIdxUpper).Create();
        }

        internal Subject(BSP_SUB_SDT_REGOBJDAT bspSub)
            : this(bspSub.Type,
                bspSub.nMiscInfoSize, bspSub.wMiscInfoQualifier)
        {
            this.reg(bspSub.lpName).obj(bspSub.lObjIdxLower, bspSub.lObjIdxUpper).
                data(bspSub.lDatXIdxLower, bspSub.lDatXIdxUpper, bspSub.lDatYIdxLower, bspSub.lDatYIdxUpper).Create();
        }

        internal Subject(BSP_SUB_SDT_REGOBJHDR bspSub)
            : this(bspSub.Type,
                bspSub.nMiscInfoSize, bspSub.wMiscInfoQualifier)
        {
            this.reg(bspSub.lpName).obj(bspSub.lObjIdxLower, bspSub.lObjIdxUpper).ndr(bspSub.lpHdrName).Create();
        }

        internal Subject(BSP_SUB_SDT_REGOBJTAB bspSub)
            : this(bspSub.Type,
                bspSub.nMiscInfoSize, bspSub.wMiscInfoQualifier)
        {
            this.reg(bspSub.lpName).obj(bspSub.lObjIdxLower, bspSub.lObjIdxUpper).tab(bspSub.lpTabName).Create();
        }

        internal Subject(BSP_SUB_SDT_REGOBJTABCOL bspSub)
            : this(bspSub.Type,
                bspSub.nMiscInfoSize, bspSub.wMiscInfoQualifier)
        {
            this.reg(bspSub.lpName).obj(bspSub.lObjIdxLower, bspSub.lObjIdxUpper).tab(bspSub.lpTabName).col(bspSub.lpTabColName).Create();
        }

        internal Subject(BSP_SUB_SDT_REGOBJTABHDR bspSub)
            : this(bspSub.Type,
                bspSub.nMiscInfoSize, bspSub.wMiscInfoQualifier)
        {
            this.reg(bspSub.lpName).obj(bspSub.lObjIdxLower, bspSub.lObjIdxUpper).tab(bspSub.lpTabName).hdr(bspSub.lpTabHdrName).Create();
        }

        internal Subject(BSP_SUB_SDT_REGOBJTABROW bspSub)
            : this(bspSub.Type,
                bspSub.nMiscInfoSize, bspSub.wMiscInfoQualifier)
        {
            this.reg(bspSub.lpName).obj(bspSub.lObjIdxLower, bspSub.lObjIdxUpper).tab(bspSub.lpTabName).
                row(bspSub.lTabRowIdxLower, bspSub.lTabRowIdxUpper).Create();
        }

        internal Subject(BSP_SUB_SDT_REGOBJTABCELL bspSub)
            : this(bspSub.Type,
                bspSub.nMiscInfoSize, bspSub.wMiscInfoQualifier)
        {
            this.reg(bspSub.lpName).obj(bspSub.lObjIdxLower, bspSub.lObjIdxUpper).tab(bspSub.lpTabName).
                cell(bspSub.lTabRowIdxLower, bspSub.lTabRowIdxUpper, bspSub.lpTabColName).Create();
        }

        internal Subject(BSP_SUB_SDT_CPVAR bspSub)
            : this(bspSub.Type,
                bspSub.nMiscInfoSize, bspSub.wMiscInfoQualifier)
        {
            // Uses the struct's own hCp, unlike string parsing, which passes IntPtr.Zero.
            cpvar(bspSub.lpName, bspSub.hCp).Create();
        }
        #endregion
        #region each subject supports

        /// <summary>
        /// string operator for each subject
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            // The cpvar part wins when both could print; a subject with neither part gives an
            // empty string.
            string str = "";

            if (!object.Equals(m_cpvar, null))
                str += m_cpvar.ToString();
            else
                if (!object.Equals(this.Reg, null))
                    str += this.Reg.ToString();

            return str;
        }

        /// <summary>
        /// equality check for the subjects
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        /// <remarks>Can be used in UI to compare string with parsed subject and vice versa</remarks>
        public override bool Equals(object obj)
        {
            // Both branches compare only ToString output, so a subject equals its own string form,
            // and two subjects with neither part set are equal.
            if (obj == null)
                return false;

            if ((obj is string) && (this.ToString() == (string)obj))
                return true;

            Subject other = obj as Subject;
            if (other != null && this.ToString() == other.ToString())
                return true;

            return false;
        }


        /// <summary>
        /// Defaults to affected: a zero pointer, a subject that gives no native pointer, or an
        /// exception from BspOverlap all return true. Only NO_OVERLAP returns false.
        /// </summary>
        public bool IsAffectedBy(IntPtr lpSubject)
        {
            bool result = true;
            OverlapResult overlapResult = OverlapResult.NO_OVERLAP;

            using (UnmanagedSubject thissub = new UnmanagedSubject(this))
            {
                if ((lpSubject != IntPtr.Zero) && (thissub.CS32Pointer != IntPtr.Zero))
                {
                    try
                    {
                        overlapResult = BspInterop.BspOverlap(thissub, lpSubject);
                        // Keeps the wrapper and its native memory alive until the overlap call has
                        // returned.
                        GC.KeepAlive(thissub);

                        if (overlapResult == OverlapResult.NO_OVERLAP)
                            result = false;
                    }
                    catch
                    {
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Both subjects are wrapped natively and compared with this one first; as in IsAffectedBy,
        /// a missing pointer or an exception counts as affected.
        /// </summary>
        public bool IsAffectedBySubject(Subject sub)
        {
            bool result = true;
            OverlapResult overlapResult = OverlapResult.NO_OVERLAP;
            using (UnmanagedSubject subjsub = new UnmanagedSubject(sub))
            using (UnmanagedSubject thissub = new UnmanagedSubject(this))
                if ((subjsub.CS32Pointer != IntPtr.Zero) && (thissub.CS32Pointer != IntPtr.Zero))
                {
                    try
                    {
                        overlapResult = BspInterop.BspOverlap(thissub.CS32Pointer, subjsub.CS32Pointer);
                        GC.KeepAlive(subjsub);
                        GC.KeepAlive(thissub);
                        if (overlapResult == OverlapResult.NO_OVERLAP)
                            result = false;
                    }
                    catch
                    {
                    }
                }

            return result;
        }
        #endregion
    }
    #endregion
}
