using System;
using System.Collections;
using System.Windows.Forms;

using Agilent.ChemStation.Util.BspProxyLib.BspTypes;

namespace Agilent.ChemStation.Util.BspProxyLib
{

    #region BspLink
    /// <summary>
    /// Holds the subjects a client watches and raises MySubjectChanged when a broadcast change
    /// overlaps any of them. Derives from MarshalByRefObject so remoting callbacks reach this
    /// instance, not a copy.
    /// </summary>
    public class BspLink : MarshalByRefObject, IDisposable
    {
        #region Declarations
        // protected variables
        protected ArrayList m_subjects;
        protected BspProxy m_myProxy;
        #endregion

        #region Delegates

        public delegate void BspLinkHandler(object sender, BspEventArgs e);

        #endregion
        //Event to tell client when changes have occurred in the linked subject.
        
        public event BspLinkHandler MySubjectChanged;
        
        #region Properties

        // to keep BSP callbacks from clearing out connection
        public override object InitializeLifetimeService()
        {
            // With these values a proxy with no calls lives 5 seconds after creation, and each
            // remote call extends the lease to at least 3 seconds. Sponsors get 10 seconds to
            // answer before the lease expires.
            System.Runtime.Remoting.Lifetime.ILease lease = (System.Runtime.Remoting.Lifetime.ILease)base.InitializeLifetimeService();
            lease.InitialLeaseTime = TimeSpan.FromSeconds(5.0);
            lease.RenewOnCallTime = TimeSpan.FromSeconds(3.0);
            lease.SponsorshipTimeout = TimeSpan.FromSeconds(10);
            return lease;
        }

        // internal
        internal BspProxy MyProxy
        {
            get { return m_myProxy; }
            set { m_myProxy = value; }
        }        

        /// <summary>
        /// Is true when there is valid connection for this BSP link. 
        /// </summary>
        public bool LinkConnected
        {
            get 
            { 
                // Connected means only that a proxy is attached. The link can still hold subjects
                // with no proxy; they are kept locally and registered with nothing.
                if (m_myProxy != null)
                    return (true); 
                
                return false;
            }
        }

        /// <summary>
        /// list of BSP subjects contained by link
        /// </summary>
        public ArrayList Subjects
        {
            // The live list is returned, not a copy. Adding or removing through it bypasses proxy
            // registration and the duplicate check in AddSubject.
            get { return m_subjects; }
        }
        #endregion

        #region Operators

        /// <summary>
        /// Things like this: MyBspLink = MyBspLink - the Subject;
        /// this will remove the descriptor from the bsp link.
        /// </summary>
        /// <param name="link"></param>
        /// <param name="subj"></param>
        /// <returns></returns>
        static public BspLink operator -(BspLink link, Subject subj)
        {
            // Modifies the left operand in place and returns it, so "a = a - s" and "a - s" have
            // the same effect on a.
            link.RemoveSubject(subj);
            return link;
        }

        /// <summary>
        /// Things like this: MyBspLink = MyBspLink - "CP:Object.Nonprintable"
        /// this will remove subject with substring from the link.
        /// </summary>
        /// <param name="link"></param>
        /// <param name="substr"></param>
        /// <returns></returns>
        static public BspLink operator -(BspLink link, String substr)
        {
            link.RemoveSubject(substr);
            return link;
        }

        /// <summary>
        /// Things like this: MyBspLink = MyBspLink + subj;
        /// this will add subj to the link.
        /// </summary>
        /// <param name="link"></param>
        /// <param name="subj"></param>
        /// <returns></returns>
        static public BspLink operator +(BspLink link, Subject subj)
        {
            link.AddSubject(subj);
            return link;
        }

        /// <summary>
        /// Things like this: MyBspLink = MyBspLink + "CP:Object.Nonprintable"
        /// this will add subject with substring to the link.
        /// </summary>
        /// <param name="link"></param>
        /// <param name="substr"></param>
        /// <returns></returns>
        static public BspLink operator +(BspLink link, String substr)
        {
            link.AddSubject(substr);
            return link;
        }

        #endregion

        #region Constructors & Destructor

        public BspLink()
        {
            // Every constructor must create the list, because the add, remove and lookup methods
            // assume m_subjects is set.
            m_subjects = new ArrayList();
        }

        public BspLink(Subject sub)
        {
            m_subjects = new ArrayList();

            AddSubject(sub);
        }

        // add both subject and handler at construction time
        public BspLink(Subject sub, BspLinkHandler fun) : this(sub)
        {
            MySubjectChanged += fun;
        }

        public BspLink(String substr)
        {
            m_subjects = new ArrayList();

            // If the string cannot be parsed, buildSubject returns null and the link starts empty
            // without any error.
            Subject newSub = buildSubject(substr);

            if(newSub != null)         
                AddSubject(newSub);
        }

        // add both subject and handler at construction time
        public BspLink(String substr, BspLinkHandler fun) : this(substr)
        {
            MySubjectChanged += fun;
        }



        /// <summary>
        /// BSP proxy use it to do the thing.
        /// </summary>
        /// <param name="proxy"></param>
        internal BspLink(BspProxy proxy)
        {
            m_subjects = new ArrayList();
            // The proxy is set before AddSubject runs in the chained constructors, so those
            // subjects are registered with it immediately.
            m_myProxy = proxy;
        }

        /// <summary>
        /// BSP proxy use it to do the thing.
        /// </summary>
        /// <param name="proxy"></param>
        internal BspLink(BspProxy proxy, Subject sub)
            : this(proxy)
        {
            AddSubject(sub);
        }

        /// <summary>
        /// BSP proxy use it to do the thing.
        /// </summary>
        /// <param name="proxy"></param>
        internal BspLink(BspProxy proxy, Subject sub, BspLinkHandler fun)
            : this(proxy, sub)
        {
            MySubjectChanged += fun;
        }

        /// <summary>
        /// BSP proxy use it to do the thing.
        /// </summary>
        /// <param name="proxy"></param>
        internal BspLink(BspProxy proxy, String substr)
        : this(proxy)
        {
            Subject bspSub = null;
            using (UnmanagedSubject bspUsub = new UnmanagedSubject(substr, proxy.HandleCp))
            {
                // Parses the string against the proxy's own handle. The no-proxy path in buildSubject
                // passes IntPtr.Zero instead.
                BspInterop.BspGetSubjectDescription(ref bspSub , bspUsub);

                // Keeps the unmanaged subject reachable until the native call returns, so the
                // collector cannot reclaim it mid-call.
                GC.KeepAlive(bspUsub);
            }

            AddSubject (bspSub);
        }

        // add both subject and handler at construction time
        internal BspLink(BspProxy proxy, String substr, BspLinkHandler fun)
        : this(proxy,substr)
        {
            MySubjectChanged += fun;
        }

        #endregion

        #region Methods

        /// <summary>
        /// add subject with substring to the link.
        /// </summary>
        /// <param name="substr"></param>
        public void AddSubject(String substr)
        {
            Subject newSub = buildSubject(substr);

            if (newSub != null)
                AddSubject(newSub);
        }

        /// <summary>
        /// add subject to the link.
        /// </summary>
        /// <param name="sub"></param>
        public void AddSubject(Subject sub)
        {
            try
            {
                // Duplicates are skipped, and equality compares ToString text. Adding the same
                // subject twice therefore registers it only once with the proxy.
                if (!SubjectRegistered(sub))
                {
                    // Proxy registration happens before the local add. If registration throws,
                    // the catch swallows it and the subject is not listed.
                    if (m_myProxy != null)
                        m_myProxy.RegisterSubject(sub, this);

                    m_subjects.Add(sub);
                }
            }
            catch
            {
            }
        }


        /// <summary>
        /// remove all subjects from the link.
        /// </summary>
        public void RemoveAllSubjects()
        {
            try
            {
                if (m_subjects != null)
                {
                    // Every subject is unregistered first and the list is cleared afterwards. If
                    // one unregister throws, the catch skips Clear and the remaining subjects stay
                    // listed.
                    if (m_myProxy != null)
                        foreach (Subject sub in m_subjects)
                            m_myProxy.UnregisterSubject(sub, this);

                    m_subjects.Clear();
                }
            }
            catch
            {
            }
        }


        /// <summary>
        /// remove subject with substring from the link.
        /// </summary>
        /// <param name="substr"></param>
        public void RemoveSubject(String substr)
        {
            Subject newSub = buildSubject(substr);
            if (newSub != null)
                RemoveSubject(newSub);
        }


        /// <summary>
        /// remove subject from the link.
        /// </summary>
        /// <param name="sub"></param>
        public void RemoveSubject(Subject sub)
        {
            if (SubjectRegistered(sub))
            {
                // ArrayList.Remove uses Subject.Equals, so a separately built subject with the
                // same text removes the stored one.
                m_subjects.Remove(sub);

                if(m_myProxy != null)
                    m_myProxy.UnregisterSubject(sub, this);
            }
        }


        /// <summary>
        /// The subject is exactly the same as stored
        /// </summary>
        /// <param name="substr">subject string to check</param>
        /// <returns>true if substr exactly matches a link subject</returns>
        public bool SubjectRegistered(String substr)
        {
            Subject sub = buildSubject(substr);

            return (sub != null && SubjectRegistered(sub));
        }


        /// <summary>
        /// The subject is exactly the same as stored
        /// </summary>
        /// <param name="sub">subject to check</param>
        /// <returns>true if sub exactly matches a link subject</returns>
        public bool SubjectRegistered(Subject sub)
        {
            bool found = false;

            try
            {
                // Any exception from Equals during the scan is swallowed and reported as not
                // found.
                foreach (Subject subj in m_subjects)
                {
                    if (subj.Equals(sub))
                    {
                        found = true;
                        break;
                    }
                }
            }
            catch 
            { 
            }
            return found;
        }

        /// <summary>
        /// conversion from string to the BSPLib.Subject.
        /// </summary>
        /// <param name="substr">subject string</param>
        /// <returns>returns BSPLib.Subject</returns>
        private Subject buildSubject(String substr)
        {
            Subject newSub=null;

            try
            {
                // A "CP:" string is built locally from the text after the prefix. Any other string
                // goes through native parsing with no proxy handle.
                if (SubjectBase.isStringCpVar(substr))
                {
                    newSub = new Subject();
                    newSub.cpvar(SubjectBase.findCpVarName(substr), IntPtr.Zero);
                }
                else
                {
                    using (UnmanagedSubject bspUsub = new UnmanagedSubject(substr, IntPtr.Zero))
                    {
                        BspInterop.BspGetSubjectDescription(ref newSub, bspUsub);
                        GC.KeepAlive(bspUsub);
                    }
                }
            }
            catch
            {
            }

            // Returns null when parsing throws. Every caller must check for null.
            return newSub;
        }

        /// <summary>
        /// Raises MySubjectChanged when the broadcast subject affects a subject of the link.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        internal void ChangeBroadcasted(object sender, BspEventArgs e)
        {
            // Raises the event at most once per broadcast, even when several subjects of the link
            // are affected.
            foreach (Subject s in m_subjects)
            {
                if (s.IsAffectedBySubject(e.m_subject))
                {
                    OnMySubjectChanged(e);
                    break;
                }
            }
        }
        
        /// <summary>
        /// Notification that the subject has changed. Virtual method for delegate.
        /// </summary>
        protected virtual void OnMySubjectChanged(BspEventArgs e)
        {
            // The delegate is read twice, so a handler removed on another thread between the check
            // and the call could make it null.
            if (this.MySubjectChanged != null)
            {
                this.MySubjectChanged(this, e);
            }
        }

        /// <summary>
        /// remove the event handler from MySubjectChanged
        /// </summary> 
        public void ClearMySubjectChanged()
        {
            // Each delegate in the invocation list is removed one by one. A field-like event
            // cannot be set to null from outside this class.
            if (MySubjectChanged == null) return;

            // brute force to remove handlers
            Delegate[] delegates = MySubjectChanged.GetInvocationList();

            foreach (Delegate del in delegates)
            {
                // the cast is important
                MySubjectChanged -= (BspLinkHandler)del;
            }
        }

        public void Dispose()
        {
            // must be first
            ClearMySubjectChanged();

            try
            {
                RemoveAllSubjects();
            }
            catch (BspServerException)
            {

            }
        }
        #endregion
    }
    #endregion
}
