/*
 * Builds subject descriptions as small object trees whose text form is passed to native code. A
 * subject part is either a CP variable (a name and a CP handle) or a register. A register can
 * narrow to a register object over an index range, and that to an annotation range, data range,
 * ndr or table; a table narrows further to a header, row range, column or cell. Each lower-case
 * builder method creates a child, stores it and returns it for chaining. ToString writes the path,
 * Type ORs the enum values along it, and UnmanagedSubject turns subject text into an unmanaged
 * allocation and frees it.
 */
using System;
using System.Runtime.Remoting;
using Agilent.ChemStation.Util.WinSDKLib;


namespace Agilent.ChemStation.Util.BspProxyLib.BspTypes
{
    /// <summary>
    /// A CP variable subject: a name plus the CP handle it belongs to. The fields are internal so
    /// BspProxy can fill in hCp when it is zero.
    /// </summary>
    public class SubjectCpVar : MarshalByRefObject
    {
        #region implement ILease for controlling remoting lifetime within sponsorship process
        /// <summary>
        /// Remoting lease: the object lives at least 5 seconds, and each remote call extends the
        /// remaining time to at least 3 seconds. A sponsor asked to renew has 10 seconds to answer.
        /// The values are set on the fresh lease while it is still in its initial state, the only
        /// state in which they can be changed.
        /// </summary>
        public override Object InitializeLifetimeService()
        {
            System.Runtime.Remoting.Lifetime.ILease lease =
                (System.Runtime.Remoting.Lifetime.ILease)base.
                InitializeLifetimeService();
            lease.InitialLeaseTime=TimeSpan.FromSeconds(5);
            lease.RenewOnCallTime=TimeSpan.FromSeconds(3);
            lease.SponsorshipTimeout=TimeSpan.FromSeconds(10);
            return lease;
        }
        #endregion

        internal string name;
        /// <summary>
        /// Zero until supplied; BspProxy.RegisterSubject replaces zero with the proxy's HandleCp,
        /// and UnmanagedSubject passes this value to the native allocator.
        /// </summary>
        internal System.IntPtr hCp;
        
        internal SubjectCpVar() 
        {                   
        }

        /// <summary>
        /// The parameterless constructor instead leaves the name null and hCp zero.
        /// </summary>
        internal SubjectCpVar(IntPtr hCp, string name) 
        { 
            this.name = name;
            this.hCp = hCp;
        }

        public void Create()
        {
        }
        #region override ToString()
        /// <summary>
        /// Example: name "X" gives "CP:X"; a null name gives "CP:" because concatenating null adds
        /// nothing.
        /// </summary>
        public override string ToString()
        {
            string description="";
            description = description + "CP:" + Name;
            return description;
        }
        #endregion

        #region properties

        public uint Type
        {
            get
            {
                return (uint)SubjectType.CPVAR;
            }
        }

        public string Name
        {
            get
            {
                return name;
            }
        }
        #endregion
    }

    /// <summary>
    /// A register subject, optionally narrowed to one register object; without an object, its text
    /// and type cover only the register name.
    /// </summary>
    public class SubjectRegister : MarshalByRefObject
    {
        #region implement ILease for controlling remoting lifetime within sponsorship process
        /// <summary>
        /// Same lease settings as SubjectCpVar: 5 seconds initial, 3 seconds per call, 10 seconds
        /// for sponsors.
        /// </summary>
        public override Object InitializeLifetimeService()
        {
            System.Runtime.Remoting.Lifetime.ILease lease =
                (System.Runtime.Remoting.Lifetime.ILease)base.
                InitializeLifetimeService();
            lease.InitialLeaseTime=TimeSpan.FromSeconds(5);
            lease.RenewOnCallTime=TimeSpan.FromSeconds(3);
            lease.SponsorshipTimeout=TimeSpan.FromSeconds(10);
            return lease;
        }
        #endregion

        internal string name;
        /// <summary>
        /// Null until obj() is called; each obj() call replaces the previous object and anything
        /// built beneath it.
        /// </summary>
        internal SubjectRegisterObj m_obj;

        internal SubjectRegister() 
        {                   
        }

        internal SubjectRegister(string name) 
        { 
            this.name = name;
            this.m_obj = null;
        }

        /// <summary>
        /// Stores the range low..up and returns the new object for chaining, as in reg.obj(2,
        /// 5).tab("T").
        /// </summary>
        public SubjectRegisterObj obj(int low, int up) 
        {             
            m_obj = new SubjectRegisterObj(low, up);
            return Obj;
        }
        /// <summary>
        /// Single index: low serves as both bounds, so obj(4) is written "[4]" rather than "[4:4]".
        /// </summary>
        public SubjectRegisterObj obj(int low)
        {
            m_obj = new SubjectRegisterObj(low, low);
            return Obj;
        }
        public void Create()
        {
        }
        #region override ToString()
        /// <summary>
        /// Example: name "R" with obj(2, 5) and nothing below gives "REG:R[2:5]"; with no object,
        /// just "REG:R".
        /// </summary>
        public override string ToString()
        {
            string description="";
            description = description + "REG:" + Name;
            if (!Equals(Obj, null))
                description = description + Obj.ToString();
            return description;
        }
        #endregion

        #region properties
        /// <summary>
        /// REG alone, or REG ORed with the object's own type when an object is set.
        /// </summary>
        public uint Type
        {
            get
            {
                uint t = (uint)SubjectType.REG;
                if (!Equals(Obj, null))
                    t = t | Obj.Type;
                return t;
            }
        }

        public string Name
        {
            get
            {
                return name;
            }
        }
        public SubjectRegisterObj Obj
        {
            get
            {
                return m_obj;
            }
        }
        #endregion
    }

    /// <summary>
    /// An index range within a register, optionally narrowed to a child: annotation, data, ndr or
    /// table. The builders never clear the other children. When several are set, ToString and Type
    /// use the first one found in the order annotation, data, ndr, table.
    /// </summary>
    public class SubjectRegisterObj : MarshalByRefObject
    {
        #region implement ILease for controlling remoting lifetime within sponsorship process
        /// <summary>
        /// Same lease settings as the other subject parts.
        /// </summary>
        public override Object InitializeLifetimeService()
        {
            System.Runtime.Remoting.Lifetime.ILease lease =
                (System.Runtime.Remoting.Lifetime.ILease)base.
                InitializeLifetimeService();
            lease.InitialLeaseTime=TimeSpan.FromSeconds(5);
            lease.RenewOnCallTime=TimeSpan.FromSeconds(3);
            lease.SponsorshipTimeout=TimeSpan.FromSeconds(10);
            return lease;
        }
        #endregion
        /// <summary>
        /// Lower and upper index; equal values are written as a single index.
        /// </summary>
        internal int indexLower;
        internal int indexUpper;        
        internal SubjectAnnotation m_ann;
        internal SubjectData m_data;
        internal SubjectNdr m_ndr;
        internal SubjectTable m_tab;

        internal SubjectRegisterObj() 
        {                   
        }

        internal SubjectRegisterObj(int low, int up) 
        { 
            indexLower = low;
            indexUpper = up; 
            m_ann = null;
            m_data = null;
            m_ndr = null;
            m_tab = null;
        }

        /// <summary>
        /// Each builder replaces only its own child. For example, ann(1) followed by tab("T") keeps
        /// both, and the annotation still decides the text and type.
        /// </summary>
        public SubjectNdr ndr(string name) 
        { 
            m_ndr = new SubjectNdr(name);
            return m_ndr;
        }

        public SubjectData data(int xlow, int xup, int ylow, int yup)
        {
            m_data = new SubjectData(xlow, xup, ylow, yup);
            return m_data;
        }

        public SubjectAnnotation ann(int low, int up)
        {
            m_ann = new SubjectAnnotation(low, up);
            return m_ann;
        }
        public SubjectAnnotation ann(int low)
        {
            m_ann = new SubjectAnnotation(low, low);
            return m_ann;
        }

        public SubjectTable tab(string name)
        {
            m_tab = new SubjectTable(name);
            return m_tab;
        }
        
        public void Create()
        {
        }
        #region override ToString()
        /// <summary>
        /// Example: bounds 2 and 5 with table "T" as the only child give "[2:5]._TAB.T"; with no
        /// child the text stops at "[2:5]".
        /// </summary>
        public override string ToString()
        {
            string description="";

            description = description + "[";
            if (indexLower == indexUpper)
                description = description + indexLower.ToString();
            else
                description = description + indexLower.ToString() + ":" + indexUpper.ToString();
            description = description + "]";
            if (!Equals(m_ann, null))
                description = description + "." + m_ann.ToString();
            else if (!Equals(m_data, null))
                    description = description + "." + m_data.ToString();
            else if (!Equals(m_ndr, null))
                    description = description + "." + m_ndr.ToString();
            else if (!Equals(m_tab, null))
                    description = description + "." + m_tab.ToString();
            return description;
        }
        #endregion

        #region properties
        /// <summary>
        /// REGOBJ ORed with the type of the same child that ToString picks; with no child, just
        /// REGOBJ.
        /// </summary>
        public uint Type
        {
            get
            {
                uint t = (uint)SubjectType.REGOBJ;
                if (!Equals(m_ann, null))
                    t = t | m_ann.Type;
                else if (!Equals(m_data, null))
                    t = t | m_data.Type;
                else if (!Equals(m_ndr, null))
                    t = t | m_ndr.Type;
                else if (!Equals(m_tab, null))
                    t = t | m_tab.Type;
                return t;
            }
        }
        public int IndexLower
        {
            get
            {
                return indexLower;
            }
        }
        public int IndexUpper
        {
            get
            {
                return indexUpper;
            }
        }

        public SubjectAnnotation Ann
        {
            get
            {
                return m_ann;
            }
        }

        public SubjectData Data
        {
            get
            {
                return m_data;
            }
        }

        public SubjectNdr Ndr
        {
            get
            {
                return m_ndr;
            }
        }

        public SubjectTable Tab
        {
            get
            {
                return m_tab;
            }
        }
        #endregion
    }

    /// <summary>
    /// An annotation index range under a register object, written "_ANN[low]" or "_ANN[low:up]".
    /// </summary>
    public class SubjectAnnotation : MarshalByRefObject
    {
        #region implement ILease for controlling remoting lifetime within sponsorship process
        /// <summary>
        /// Same lease settings as the other subject parts.
        /// </summary>
        public override Object InitializeLifetimeService()
        {
            System.Runtime.Remoting.Lifetime.ILease lease =
                (System.Runtime.Remoting.Lifetime.ILease)base.
                InitializeLifetimeService();
            lease.InitialLeaseTime=TimeSpan.FromSeconds(5);
            lease.RenewOnCallTime=TimeSpan.FromSeconds(3);
            lease.SponsorshipTimeout=TimeSpan.FromSeconds(10);
            return lease;
        }
        #endregion

        private int indexLower;
        private int indexUpper;
        
        internal SubjectAnnotation() 
        {                   
        }

        /// <summary>
        /// ann(low) passes low as both bounds.
        /// </summary>
        internal SubjectAnnotation(int low, int up) 
        { 
            indexLower = low;
            indexUpper = up;
        }
        public void Create()
        {
        }
        #region override ToString()
        /// <summary>
        /// Example: ann(3) gives "_ANN[3]" and ann(3, 7) gives "_ANN[3:7]".
        /// </summary>
        public override string ToString()
        {
            string description="";
            description = description + "_ANN[";
            if (IndexLower == IndexUpper)
                description = description + IndexLower.ToString();
            else
                description = description + IndexLower.ToString() + ":" + IndexUpper.ToString();
            description = description + "]";
            return description;
        }
        #endregion
        #region properties
        public uint Type
        {
            get
            {
                return (uint)SubjectType.REGOBJANN;
            }
        }
        public int IndexLower
        {
            get
            {
                return indexLower;
            }
        }
        public int IndexUpper
        {
            get
            {
                return indexUpper;
            }
        }
        #endregion
    }

    /// <summary>
    /// A two-dimensional index range under a register object, written as the X part, a comma, then
    /// the Y part.
    /// </summary>
    public class SubjectData : MarshalByRefObject
    {
        #region implement ILease for controlling remoting lifetime within sponsorship process
        /// <summary>
        /// Same lease settings as the other subject parts.
        /// </summary>
        public override Object InitializeLifetimeService()
        {
            System.Runtime.Remoting.Lifetime.ILease lease =
                (System.Runtime.Remoting.Lifetime.ILease)base.
                InitializeLifetimeService();
            lease.InitialLeaseTime=TimeSpan.FromSeconds(5);
            lease.RenewOnCallTime=TimeSpan.FromSeconds(3);
            lease.SponsorshipTimeout=TimeSpan.FromSeconds(10);
            return lease;
        }
        #endregion

        private int indexXLower;
        private int indexXUpper;
        private int indexYLower;
        private int indexYUpper;

        /// <summary>
        /// Public, unlike the other parts' parameterless constructors; it leaves all four bounds at
        /// zero.
        /// </summary>
        public SubjectData() {}
        internal SubjectData(int xlow, int xup, int ylow, int yup) 
        { 
            indexXLower = xlow;
            indexXUpper = xup;
            indexYLower = ylow;
            indexYUpper = yup;
        }
        public void Create()
        {
        }
        #region override ToString()
        /// <summary>
        /// Example: data(0, 9, 2, 2) gives "_DAT[0:9,2]"; each axis shrinks to one number when its
        /// two bounds match.
        /// </summary>
        public override string ToString()
        {
            string description="";
            description = description + "_DAT[";
            if (IndexXLower == IndexXUpper)
                description = description + IndexXLower.ToString();
            else
                description = description + IndexXLower.ToString() + ":" + IndexXUpper.ToString();
            description = description + ",";
            if (IndexYLower == IndexYUpper)
                description = description + IndexYLower.ToString();
            else
                description = description + IndexYLower.ToString() + ":" + IndexYUpper.ToString();
            description = description + "]";
            return description;
        }
        #endregion
        #region properties
        public uint Type
        {
            get
            {
                return (uint)SubjectType.REGOBJ;
            }
        }

        public int IndexXLower
        {
            get
            {
                return indexXLower;
            }
        }

        public int IndexXUpper
        {
            get
            {
                return indexXUpper;
            }
        }

        public int IndexYLower
        {
            get
            {
                return indexYLower;
            }
        }

        public int IndexYUpper
        {
            get
            {
                return indexYUpper;
            }
        }
        #endregion
    }
        
    /// <summary>
    /// A named child of a register object; its text is the bare name, which SubjectRegisterObj
    /// places after a dot.
    /// </summary>
    public class SubjectNdr : MarshalByRefObject
    {
        #region implement ILease for controlling remoting lifetime within sponsorship process
        /// <summary>
        /// Same lease settings as the other subject parts.
        /// </summary>
        public override Object InitializeLifetimeService()
        {
            System.Runtime.Remoting.Lifetime.ILease lease =
                (System.Runtime.Remoting.Lifetime.ILease)base.
                InitializeLifetimeService();
            lease.InitialLeaseTime=TimeSpan.FromSeconds(5);
            lease.RenewOnCallTime=TimeSpan.FromSeconds(3);
            lease.SponsorshipTimeout=TimeSpan.FromSeconds(10);
            return lease;
        }
        #endregion

        private string name;

        internal SubjectNdr() 
        {                   
        }

        internal SubjectNdr(string name) 
        { 
            this.name = name;
        }
        public void Create()
        {
        }
        #region override ToString()
        /// <summary>
        /// A null name gives an empty string here.
        /// </summary>
        public override string ToString()
        {
            string description="";
            description = description + Name;
            return description;
        }
        #endregion
        #region properties
        public uint Type
        {
            get
            {
                return (uint)SubjectType.REGOBJHDR;
            }
        }

        public string Name
        {
            get
            {
                return name;
            }
        }
        #endregion
    }

    /// <summary>
    /// A named table under a register object, optionally narrowed to a header, row range, column or
    /// cell. As in SubjectRegisterObj, the builders leave other children in place. ToString and
    /// Type use the first one found in the order header, row, column, cell.
    /// </summary>
    public class SubjectTable : MarshalByRefObject
    {
        #region implement ILease for controlling remoting lifetime within sponsorship process
        /// <summary>
        /// Same lease settings as the other subject parts.
        /// </summary>
        public override Object InitializeLifetimeService()
        {
            System.Runtime.Remoting.Lifetime.ILease lease =
                (System.Runtime.Remoting.Lifetime.ILease)base.
                InitializeLifetimeService();
            lease.InitialLeaseTime=TimeSpan.FromSeconds(5);
            lease.RenewOnCallTime=TimeSpan.FromSeconds(3);
            lease.SponsorshipTimeout=TimeSpan.FromSeconds(10);
            return lease;
        }
        #endregion

        private string name;
        private SubjectTabHdr m_hdr;
        private SubjectTabRow m_row;
        private SubjectTabCol m_col;
        private SubjectTabCell m_cell;

        internal SubjectTable() 
        {                   
        }

        internal SubjectTable(string name) 
        { 
            this.name = name;
            this.m_cell = null;
            this.m_col = null;
            this.m_hdr = null;
            this.m_row = null;
        }

        public void Create()
        {
        }
        /// <summary>
        /// Each builder replaces the stored child and returns it through the property, so the
        /// caller gets the object the table now holds.
        /// </summary>
        public SubjectTabHdr hdr(string name)
        {
            m_hdr = new SubjectTabHdr(name);
            return Hdr;
        }
        public SubjectTabCol col(string name)
        {
            m_col = new SubjectTabCol(name);
            return Col; 
        }

        public SubjectTabRow row(int low, int up)
        {
            m_row = new SubjectTabRow(low, up);
            return Row;
        }

        /// <summary>
        /// Single row: low serves as both bounds.
        /// </summary>
        public SubjectTabRow row(int low)
        {
            m_row = new SubjectTabRow(low, low);
            return Row;
        }

        /// <summary>
        /// A cell spanning rows low..up in one column. The cell creates its own row and column
        /// children, separate from m_row and m_col.
        /// </summary>
        public SubjectTabCell cell(int low, int up, string col)
        {
            m_cell = new SubjectTabCell(low, up, col);
            return Cell;
        }
        public SubjectTabCell cell(int row, string col)
        {
            m_cell = new SubjectTabCell(row, row, col);
            return Cell;
        }
        #region override ToString()
        /// <summary>
        /// Forms for table "T": header "H" gives "_TAB.T.H", row(3) gives "_TAB.T[3]", col("C")
        /// gives "_TAB.T[,C]" with an empty row part, and cell(3, "C") gives "_TAB.T[3,C]".
        /// </summary>
        public override string ToString()
        {
            string description="";
            description = description + "_TAB." + Name;
            if (!Equals(Hdr, null))
                description = description + "." + Hdr.ToString();
            else if (!Equals(Row, null))
                description = description + "[" + Row.ToString() + "]";
            else if (!Equals(Col, null))
                description = description + "[," + Col.ToString() + "]";
            else if (!Equals(Cell, null))
                description = description + "[" + Cell.ToString() + "]";
            return description;
        }
        #endregion

        #region properties
        /// <summary>
        /// REGOBJTAB ORed with the chosen child's type; with no child, just REGOBJTAB.
        /// </summary>
        public uint Type
        {
            get
            {
                uint t = (uint)SubjectType.REGOBJTAB;
                if (!Equals(Hdr, null))
                    t = t | Hdr.Type;
                else if (!Equals(Row, null))
                    t = t | Row.Type;
                else if (!Equals(Col, null))
                    t = t | Col.Type;
                else if (!Equals(Cell, null))
                    t = t | Cell.Type;
                return t;
            }
        }

        public string Name
        {
            get
            {
                return name;
            }
        }

        public SubjectTabHdr Hdr
        {
            get
            {
                return m_hdr;
            }
        }

        public SubjectTabRow Row
        {
            get
            {
                return m_row;
            }
        }

        public SubjectTabCol Col
        {
            get
            {
                return m_col;
            }
        }

        public SubjectTabCell Cell
        {
            get
            {
                return m_cell;
            }
        }

        #endregion
    }

    /// <summary>
    /// Named header of a table; its text is the bare name, placed after a dot by SubjectTable.
    /// </summary>
    public class SubjectTabHdr : MarshalByRefObject
    {
        #region implement ILease for controlling remoting lifetime within sponsorship process
        /// <summary>
        /// Same lease settings as the other subject parts.
        /// </summary>
        public override Object InitializeLifetimeService()
        {
            System.Runtime.Remoting.Lifetime.ILease lease =
                (System.Runtime.Remoting.Lifetime.ILease)base.
                InitializeLifetimeService();
            lease.InitialLeaseTime=TimeSpan.FromSeconds(5);
            lease.RenewOnCallTime=TimeSpan.FromSeconds(3);
            lease.SponsorshipTimeout=TimeSpan.FromSeconds(10);
            return lease;
        }
        #endregion

        private string name;

        internal SubjectTabHdr() 
        {                   
        }

        internal SubjectTabHdr(string name) 
        { 
            this.name = name;
        }
        public void Create()
        {
        }
        #region override ToString()
        public override string ToString()
        {
            string description="";
            description = description + Name;
            return description;
        }
        #endregion
        #region properties
        public uint Type
        {
            get
            {
                return (uint)SubjectType.REGOBJTABHDR;
            }
        }

        public string Name
        {
            get
            {
                return name;
            }
        }
        #endregion
    }

    /// <summary>
    /// Row index range of a table; also serves as the row part of a cell.
    /// </summary>
    public class SubjectTabRow : MarshalByRefObject
    {
        #region implement ILease for controlling remoting lifetime within sponsorship process
        /// <summary>
        /// Same lease settings as the other subject parts.
        /// </summary>
        public override Object InitializeLifetimeService()
        {
            System.Runtime.Remoting.Lifetime.ILease lease =
                (System.Runtime.Remoting.Lifetime.ILease)base.
                InitializeLifetimeService();
            lease.InitialLeaseTime=TimeSpan.FromSeconds(5);
            lease.RenewOnCallTime=TimeSpan.FromSeconds(3);
            lease.SponsorshipTimeout=TimeSpan.FromSeconds(10);
            return lease;
        }
        #endregion

        private int indexLower;
        private int indexUpper;
        
        internal SubjectTabRow() 
        {                   
        }

        internal SubjectTabRow(int low, int up) 
        { 
            indexLower = low;
            indexUpper = up;
        }
        public void Create()
        {
        }
        #region override ToString()
        /// <summary>
        /// Bare numbers without brackets, such as "3" or "3:8"; SubjectTable and SubjectTabCell add
        /// the surrounding punctuation.
        /// </summary>
        public override string ToString()
        {
            string description="";
            if (IndexLower == IndexUpper)
                description = description + IndexLower.ToString();
            else
                description = description + IndexLower.ToString() + ":" + IndexUpper.ToString();
            return description;
        }
        #endregion
        #region properties
        public uint Type
        {
            get
            {
                return (uint)SubjectType.REGOBJTABROW;
            }
        }
        public int IndexLower
        {
            get
            {
                return indexLower;
            }
        }
        public int IndexUpper
        {
            get
            {
                return indexUpper;
            }
        }
        #endregion
    }

    /// <summary>
    /// Column name of a table; also serves as the column part of a cell.
    /// </summary>
    public class SubjectTabCol : MarshalByRefObject
    {
        #region implement ILease for controlling remoting lifetime within sponsorship process
        /// <summary>
        /// Same lease settings as the other subject parts.
        /// </summary>
        public override Object InitializeLifetimeService()
        {
            System.Runtime.Remoting.Lifetime.ILease lease =
                (System.Runtime.Remoting.Lifetime.ILease)base.
                InitializeLifetimeService();
            lease.InitialLeaseTime=TimeSpan.FromSeconds(5);
            lease.RenewOnCallTime=TimeSpan.FromSeconds(3);
            lease.SponsorshipTimeout=TimeSpan.FromSeconds(10);
            return lease;
        }
        #endregion

        private string name;

        internal SubjectTabCol() 
        {                   
        }

        internal SubjectTabCol(string name) 
        { 
            this.name = name;
        }
        public void Create()
        {
        }
        #region override ToString()
        public override string ToString()
        {
            return Name;
        }
        #endregion
        #region properties
        public uint Type
        {
            get
            {
                return (uint)SubjectType.REGOBJTABCOL;
            }
        }

        public string Name
        {
            get
            {
                return name;
            }
        }
        #endregion
    }

    /// <summary>
    /// One column over a row range, held as its own SubjectTabRow and SubjectTabCol.
    /// </summary>
    public class SubjectTabCell : MarshalByRefObject
    {
        #region implement ILease for controlling remoting lifetime within sponsorship process
        /// <summary>
        /// Same lease settings as the other subject parts.
        /// </summary>
        public override Object InitializeLifetimeService()
        {
            System.Runtime.Remoting.Lifetime.ILease lease =
                (System.Runtime.Remoting.Lifetime.ILease)base.
                InitializeLifetimeService();
            lease.InitialLeaseTime=TimeSpan.FromSeconds(5);
            lease.RenewOnCallTime=TimeSpan.FromSeconds(3);
            lease.SponsorshipTimeout=TimeSpan.FromSeconds(10);
            return lease;
        }
        #endregion

        private SubjectTabRow m_row;
        private SubjectTabCol m_col;
        
        internal SubjectTabCell() 
        { 
            m_col = null;
            m_row = null;  
        }

        /// <summary>
        /// Both children are created here, so Row and Col are set for every cell made through
        /// SubjectTable.cell.
        /// </summary>
        internal SubjectTabCell(int low, int up, string col) 
        { 
            m_col = new SubjectTabCol(col);
            m_row = new SubjectTabRow(low, up);
        }
        public void Create()
        {
        }
        #region override ToString()
        /// <summary>
        /// Example: rows 2..4 in column "C" give "2:4,C"; SubjectTable wraps this in brackets.
        /// </summary>
        public override string ToString()
        {
            string description = this.Row.ToString() + "," + this.Col.ToString();
            return description;
        }
        #endregion
        #region properties
        public uint Type
        {
            get
            {
                return (uint)SubjectType.REGOBJTABCELL;
            }
        }

        public SubjectTabRow Row
        {
            get
            {
                return m_row;
            }
        }

        public SubjectTabCol Col
        {
            get
            {
                return m_col;
            }
        }
        #endregion
    }

    #region UnmanagedSubject class
    /// <summary>
    /// Holds a pointer to a subject that BspInterop allocated from text, and frees it once, in
    /// Dispose or otherwise in the finalizer. The implicit conversion lets an instance be passed
    /// wherever an IntPtr is expected.
    /// </summary>
    internal class UnmanagedSubject: IDisposable
    {
        /// <summary>
        /// Stays zero whenever allocation was skipped or failed, and converts to IntPtr.Zero in
        /// that case.
        /// </summary>
        private IntPtr lpSubject;
        private bool disposed = false;
        public static implicit operator IntPtr(UnmanagedSubject subject)
        {
            return subject.CS32Pointer;
        }
            
        internal IntPtr CS32Pointer
        {
            get
            {
                return this.lpSubject;
            }
        }

        /// <summary>
        /// Leaves the pointer zero for a null or Invalid subject, or when the allocator throws
        /// BspServerException. Only a CP-variable subject supplies its handle; any other kind is
        /// allocated with a zero handle.
        /// </summary>
        internal UnmanagedSubject(Subject sub)
        {
            IntPtr hCp = IntPtr.Zero;
            this.lpSubject = IntPtr.Zero;

            if (sub == null)
                return;

            if (sub.Invalid == true)
                return;
            

            if (sub.Type == (uint)SubjectType.CPVAR)
                hCp = sub.Cpvar.hCp;

            try 
            {
                // The allocator receives the subject's text from Subject.ToString together with
                // the handle chosen above.
                this.lpSubject=BspInterop.BspGetAllocUnmanagedSubject(sub.ToString(), hCp);
            }
            catch (BspServerException)
            {}
        }

        /// <summary>
        /// For callers that already have the text; a null description leaves the pointer zero, with
        /// no native call.
        /// </summary>
        internal UnmanagedSubject(string description, IntPtr hCp)
        {
            this.lpSubject = IntPtr.Zero;
            
            if (description == null)
                return;

            try 
            {
                this.lpSubject=BspInterop.BspGetAllocUnmanagedSubject(description, hCp);
            }
            catch (BspServerException)
            {}
        }

        #region implement IDisposable
        // Implement IDisposable.
        // Do not make this method virtual.
        // A derived class should not be able to override this method.
        public void Dispose()
        {
               Dispose(true);
               // This object will be cleaned up by the Dispose method.
               // Therefore, you should call GC.SupressFinalize to
               // take this object off the finalization queue
               // and prevent finalization code for this object
               // from executing a second time.
               GC.SuppressFinalize(this);
        }
            
        // Dispose(bool disposing) executes in two distinct scenarios.
        // If disposing equals true, the method has been called directly
        // or indirectly by a user's code. Managed and unmanaged resources
        // can be disposed.
        // If disposing equals false, the method has been called by the 
        // runtime from inside the finalizer and you should not reference 
        // other objects. Only unmanaged resources can be disposed.
        private void Dispose(bool disposing)
        {
               // Check to see if Dispose has already been called.
               if(!this.disposed)
               {
                   // Only a non-zero pointer is freed, and it is zeroed afterwards. Together with
                   // the disposed flag, this stops a second Dispose or a later finalizer run from
                   // freeing it again.
                   if (this.lpSubject != IntPtr.Zero)
                       BspInterop.BspFreeUnmanagedSubject(this.lpSubject);
                   this.lpSubject = IntPtr.Zero;
               }
               disposed = true;     
        }

        // Use C# destructor syntax for finalization code.
        // This destructor will run only if the Dispose method 
        // does not get called.
        ~UnmanagedSubject()      
        {
               // Do not re-create Dispose clean-up code here.
               // Calling Dispose(false) is optimal in terms of
               // readability and maintainability.
            Dispose(false);
        }
        #endregion
    }
    #endregion
}
