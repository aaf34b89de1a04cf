/*
 * Relays BSP change notifications from native code to managed handlers. BspProxy owns a message
 * window, and RegisterSubject connects each subject of an attached BspLink to that window with
 * BspConnect; links that watch the same subject share one native connection. A notification
 * arrives as a sent message. MyWndProc copies its subject into a BspEventArgs, parks it in
 * m_messageParameters under a new integer key, and posts that key back to its own window under the
 * message code plus 20. When that posted message is handled, the args are taken out by key and
 * OnBroadcast passes them to each link's ChangeBroadcasted.
 */
using System;
using System.Collections;
using System.Windows.Forms; 
using Agilent.ChemStation.Util.BspProxyLib.BspTypes;
using Agilent.ChemStation.Util.WinSDKLib;


namespace Agilent.ChemStation.Util.BspProxyLib
{
    #region BspEventArgs class
    /// <summary>
    /// Event data for one notification, built from a window message whose LParam is handed to
    /// BspGetSubjectDescription to produce the managed Subject fields.
    /// </summary>
    [Serializable]
    public class BspEventArgs : EventArgs
    {
        /// <summary>
        /// Filled from LParam by BspGetSubjectDescription; keeps its default value if that call
        /// throws.
        /// </summary>
        public Subject m_subject;
        /// <summary>
        /// The constructor fills this only for messages 0x600B and 0x600C, from the extra pointer
        /// returned by BspGetUserMsgInfo.
        /// </summary>
        public Subject m_subject2;

        private IntPtr m_lpSubject;
        private IntPtr m_lpSubject2;

        /// <summary>
        /// The code of the message the args were built from, cast to NotificationType; when built
        /// by BspProxy.MyWndProc this is one of the sent codes 0x6008 to 0x600C.
        /// </summary>
        public NotificationType m_messageType;

        public string Who
        {
            get
            {
                return MySubject.ToString();
            }
        }
        
        public Subject MySubject
        {
            get
            {
                return(m_subject);
            }
        }
        public Subject MySubject2
        {
            get
            {
                return(m_subject2);
            }
        }

        /// <summary>
        /// Reads the subject through the raw LParam pointer, so it is built while the message is
        /// being handled. Any exception is swallowed, which can leave a partly filled object: if
        /// the second BspGetSubjectDescription throws, m_subject is set but m_messageType keeps its
        /// default.
        /// </summary>
        public BspEventArgs ( ref Message m ) 
        {
            m_lpSubject = m.LParam;
            try
            {
                BspInterop.BspGetSubjectDescription(ref m_subject, m_lpSubject);
                WindowsMessages messageType = (WindowsMessages) System.Enum.ToObject(typeof(WindowsMessages), m.Msg);
                switch((uint)messageType)
                {
                    case 0x600B:
                    case 0x600C:
                        // The second subject's pointer does not come from the message;
                        // BspGetUserMsgInfo supplies it.
                        m_lpSubject2 = BspInterop.BspGetUserMsgInfo();
                        BspInterop.BspGetSubjectDescription(ref m_subject2, m_lpSubject2);
                        break;
                }
                m_messageType = (NotificationType) messageType;
            }
            catch
            {}
        }
        
    }
    #endregion

    #region BspProxy class
    public class BspProxy: System.MarshalByRefObject, IDisposable
    {
        #region private fields
        #region broadcast event handler
        /// <summary>
        /// Combined delegate of all link handlers. The interlocked accessors replace it rather than
        /// change it, so OnBroadcast works on a consistent snapshot.
        /// </summary>
        private BroadcastEventHandler m_broadcast;
        #endregion
        #region links
        /// <summary>
        /// Links attached to this proxy, in attach order; Link returns the first one.
        /// </summary>
        private LinkList m_links;
        #endregion
        #region single link mode
        /// <summary>
        /// When true, at most one link may be attached; CreateLink and ConnectLink refuse any
        /// further link.
        /// </summary>
        private bool m_singleLinkMode = false;
        #endregion
        #region CP Handle
        /// <summary>
        /// CP handle that RegisterSubject copies into CP-variable subjects whose own hCp is zero.
        /// </summary>
        private IntPtr m_handleCp;
        #endregion
        #region Message Window
        /// <summary>
        /// Supplies the window handle passed to BspConnect and BspDisconnect and used as the
        /// PostMessage target; its OnMessage event routes into MyWndProc.
        /// </summary>
        private MessageWindow m_msgWindow;
        #endregion
        #region Parameter stack for passing parameters (incl. source) from
        //sendmessage to postmessage in delegate call 
        #endregion
        private SortedList m_messageParameters;
        /// <summary>
        /// Last key handed out by Interlocked.Increment in MyWndProc, so the first key is 1.
        /// </summary>
        private int m_nextKey;
        #region synchronization
        /// <summary>
        /// Process-wide fallback invoker, which can be stored only once through DefaultInvoker.
        /// </summary>
        private static System.ComponentModel.ISynchronizeInvoke s_ISynchronizeInvokeDefault;
        /// <summary>
        /// Per-instance invoker; Invoker uses it in preference to the static default when it is
        /// set.
        /// </summary>
        private System.ComponentModel.ISynchronizeInvoke m_ISynchronizeInvoke;
        #endregion
        #endregion

        #region public events
        /// <summary>
        /// Lock-free add: if another thread replaced m_broadcast between the read and the
        /// exchange, CompareExchange returns the newer value and the loop retries with it.
        /// </summary>
        internal event BroadcastEventHandler Broadcast
        {
            add
            {	// perform interlocked add, to make it thread safe
                BroadcastEventHandler current = this.m_broadcast;
                BroadcastEventHandler exchanged;
                do
                {
                    exchanged = current;
                    BroadcastEventHandler desired = 
                        (BroadcastEventHandler)Delegate.Combine(exchanged, value);
                    current =        System.Threading.Interlocked.CompareExchange(
                        
                        ref this.m_broadcast, desired, exchanged);
                } while (current != exchanged);
                // end of thread safe code
            }
            remove
            {	// perform interlocked remove, to make it thread safe
                BroadcastEventHandler current = this.m_broadcast;
                BroadcastEventHandler exchanged;
                do
                {
                    exchanged = current;
                    BroadcastEventHandler desired = 
                        (BroadcastEventHandler)Delegate.Remove(
                        exchanged, value);
                    
                    current = System.Threading.Interlocked.CompareExchange(
                        ref this.m_broadcast, desired, exchanged);
                } while (current != exchanged);
                // end of thread safe code
            }
        }
        #endregion
        #region public properties
        /// <summary>
        /// The setter ignores zero, so a handle can be replaced once set but not cleared.
        /// </summary>
        public System.IntPtr HandleCp
        {
            get
            {
                return this.m_handleCp;
            }
            set
            {
                if (value != IntPtr.Zero)
                    this.m_handleCp = value;
            }
        }
        /// <summary>
        /// First attached link, or null when none is attached; in single-link mode this is the only
        /// link.
        /// </summary>
        public BspLink Link
        {
            get
            {
                if (this.m_links.Count > 0)
                    return (this.m_links[0]);
                else
                    return null;
            }
        }
        public BspTypes.LinkList Links
        {
            get
            {
                return this.m_links;
            }
        }
        #endregion
        #region (de-)constructor
        /// <summary>
        /// Does no cleanup; only Dispose unhooks and releases the message window.
        /// </summary>
        ~BspProxy()
        {}

        /// <summary>
        /// Passes the field's initial value, so the proxy starts in multi-link mode.
        /// </summary>
        public BspProxy(IntPtr hCpHandle)
        {
            CommonBspProxyConstructor(hCpHandle, m_singleLinkMode);
        }

        public BspProxy(IntPtr hCpHandle, bool mode)
        {
            CommonBspProxyConstructor(hCpHandle, mode);
        }

        private delegate void CommonBspProxyConstructorDelegate(IntPtr hCpHandle, bool mode);

        /// <summary>
        /// If an invoker reports a thread switch is needed, the whole setup reruns synchronously on
        /// the invoker's thread and this call returns. The message window is then created on that
        /// thread, which is where its messages are handled. With no invoker, setup runs on the
        /// calling thread.
        /// </summary>
        protected void CommonBspProxyConstructor(IntPtr hCpHandle, bool mode)
        {
            if (InvokeRequired)
            {
                this.Invoker.Invoke(
                    new CommonBspProxyConstructorDelegate (CommonBspProxyConstructor),
                    new object[]{hCpHandle, mode}
                    );
                return;
            }


            m_msgWindow = new MessageWindow();
            m_msgWindow.OnMessage += new MessageWindow.OnMessageHandler(MyWndProc);     
            this.m_handleCp = hCpHandle;
            this.m_links = new LinkList();
            this.m_singleLinkMode = mode;
            // Synchronized because the sent and posted branches of MyWndProc both use the list;
            // they also lock SyncRoot so that check-then-add and lookup-then-remove are each
            // atomic.
            m_messageParameters = SortedList.Synchronized(new SortedList());
        }
        #endregion

        #region synchronization
        /// <summary>
        /// The setter takes effect only while no default is stored; later assignments, including
        /// null, are ignored.
        /// </summary>
        public static System.ComponentModel.ISynchronizeInvoke DefaultInvoker
        {
            get
            {
                return s_ISynchronizeInvokeDefault;
            }
            set
            {
                if (s_ISynchronizeInvokeDefault == null)
                    s_ISynchronizeInvokeDefault = value;
            }
        }

        private System.ComponentModel.ISynchronizeInvoke Invoker
        {
            get
            {
                if (m_ISynchronizeInvoke == null)
                    return s_ISynchronizeInvokeDefault;
                return m_ISynchronizeInvoke;
            }
        }
        /// <summary>
        /// False when no invoker is available, so the constructor runs on whatever thread called
        /// it.
        /// </summary>
        public bool InvokeRequired
        {
            get
            {
                if (Invoker == null)
                    return false;
                return Invoker.InvokeRequired;
            }
        }
        #endregion

        #region Window handler
        /// <summary>
        /// Returns true for the ten message codes handled here and false for any other code.
        /// </summary>
        protected bool MyWndProc(ref Message m)
        {
            WindowsMessages messageType = (WindowsMessages) System.Enum.ToObject(typeof(WindowsMessages), m.Msg);
            switch((uint)messageType)
            {
                case 0x6008:
                case 0x6009:
                case 0x600A:
                case 0x600B:
                case 0x600C:
                    // This is the communication between the thread calling Sendmessage() 
                    // and the thread through which the Broadcast-Delegate is called: 
                    // ie. Postmessage() with identical parameters.
                    // 
                    // reason: we have to Sendmessage(), since we need 
                    // the answer, BUT: we do not want to block the Bsp framework
                    // thread.

                    //The parameters of the Sendmessage() are stored 
                    // in a list identified by a key of their own. 

                    BspEventArgs eventArgs = new BspEventArgs(ref m);
                    // The key counts up per message, so two pending messages never share it. If
                    // the same key is already pending, the message is dropped without posting.
                    int key = System.Threading.Interlocked.Increment(ref m_nextKey);
                    
                    // Example: three notifications in a row get keys 1, 2 and 3. After
                    // int.MaxValue the increment wraps to int.MinValue, and that value still
                    // survives the IntPtr cast and ToInt32 on the posted side.
                    lock ( m_messageParameters.SyncRoot )
                    {
                        if  (m_messageParameters.ContainsKey ( key ))
                        {
                            return true;
                        }
                        else
                            m_messageParameters.Add (key, eventArgs);
                    }

                        //the key is then posted as the the parameter to Postmessage()
                    m.LParam = (IntPtr) key;

                    // The parameters, message+key, are then handed over to Postmessage() 
                    // for notification in a separate, free-running thread.
                    // The Postmessage() call is identified by message+20.

                    WinSDK.PostMessage(m_msgWindow.Handle, ((int)messageType) + 20, m.WParam, m.LParam);
                    // Returns as soon as the key is queued; the handlers run later, when the
                    // posted message is dispatched.
                    return(true);

                // 0x6008 + 20 = 0x601C, so these five codes are the posted counterparts of the
                // five sent codes above, in the same order.
                case 0x601C:
                case 0x601D:
                case 0x601E:
                case 0x601F:
                case 0x6020:

                    // This is the communication between the Postmessage() 
                    // thread and the thread through which the Broadcast-Delegate is called.
                    // Postmessage() receives the key of the parameters and delegates the call.

                    BspEventArgs postedArgs = null;

                    IntPtr keyValue = m.LParam;
                    // The key went in as an int, so ToInt32 gets it back exactly.
                    int postedKey = keyValue.ToInt32();
                    //retrieve eventArgs
                    //Message has been unpacked

                    //lock atomic region
                    lock ( m_messageParameters.SyncRoot )
                    {

                        // Lookup and removal happen under one lock, so each stored args object
                        // reaches OnBroadcast at most once. A key that is no longer present, for
                        // example after Dispose cleared the list, broadcasts nothing but still
                        // counts as handled.
                        if (m_messageParameters.ContainsKey(postedKey))
                        {
                            int index = m_messageParameters.IndexOfKey(postedKey);
                            if (index > -1)
                            {
                                postedArgs = (BspEventArgs) m_messageParameters.GetByIndex(index);
                                m_messageParameters.RemoveAt(index);
                            }
                        }
                    }

                    if (postedArgs != null)
                        OnBroadcast(ref postedArgs);

                    return(true);
                default:
                    return(false);
            }
        }
        #endregion

        #region methods
        //Virtual Function for Creating Link
        protected virtual BspLink CreateLink()
        {
            // Returns null instead of a link when single-link mode already holds one. The new link
            // is listed and subscribed here directly, without going through ConnectLink.
            if (m_singleLinkMode && m_links.Count > 0)  // No room for another link
                                return null;
            BspLink link = new BspLink(this);
            m_links.Add(link);
            Broadcast += new BroadcastEventHandler(link.ChangeBroadcasted);
            return link;
        }

        //Virtual Function for Creating Link
        protected virtual BspLink CreateLink(Subject sub)
        {
            // Same single-link rule as the parameterless overload; the subject goes to the BspLink
            // constructor.
            if (m_singleLinkMode && m_links.Count > 0)  // No room for another link
                                return null;
            BspLink link = new BspLink(this, sub);
            m_links.Add(link);
            Broadcast += new BroadcastEventHandler(link.ChangeBroadcasted);
            return link;
        }

        //Virtual Function for Creating Link
        protected virtual BspLink CreateLink( Subject sub, BspLink.BspLinkHandler fun)
        {
            // Same single-link rule; the subject and handler both go to the BspLink constructor.
            if (m_singleLinkMode && m_links.Count > 0)  // No room for another link
                                return null;
            BspLink link = new BspLink(this, sub, fun);
            m_links.Add(link);
            Broadcast += new BroadcastEventHandler(link.ChangeBroadcasted);
            return link;
        }
        /// <summary>
        /// proxy += link attaches through ConnectLink and yields the same proxy, so the variable
        /// keeps pointing at it.
        /// </summary>
        public static BspProxy operator +(BspProxy proxy, BspLink link)
        {
            proxy.ConnectLink(link);
            return proxy;
        }
        /// <summary>
        /// Detaches in the same steps as RemoveLink; a link not attached here is left alone.
        /// </summary>
        public static BspProxy operator -(BspProxy proxy, BspLink link)
        {
            if (proxy.m_links.Contains(link))
            {
                link.ClearMySubjectChanged();
                link.RemoveAllSubjects();
                link.MyProxy = null;
                proxy.m_links.Remove(link);
                proxy.Broadcast -= new BroadcastEventHandler(link.ChangeBroadcasted);
            }
            return proxy;
        }
        public void AddLink(BspLink link)
        {
            ConnectLink(link);
        }

        /// <summary>
        /// Clears the link's subjects while MyProxy still points here, then drops the
        /// back-reference, removes it from the list and unsubscribes it. A freshly made delegate
        /// can be removed because delegate equality compares target and method.
        /// </summary>
        public void RemoveLink(BspLink link)
        {
            if (m_links.Contains(link))
            {
                link.ClearMySubjectChanged();
                link.RemoveAllSubjects();
                link.MyProxy = null;
                m_links.Remove(link);
                Broadcast -= new BroadcastEventHandler(link.ChangeBroadcasted);
            }
        }

        /// <summary>
        /// Silently ignores a link that already belongs to any proxy, this one included, and in
        /// single-link mode any link once one is attached. MyProxy is set before registration, and
        /// the link is listed and subscribed only after every subject has registered.
        /// </summary>
        internal void ConnectLink(BspLink link)
        {
            if (link.MyProxy != null)
                return;
            if (this.m_singleLinkMode && this.m_links.Count > 0)  
                // No room for another link
                return;
            link.MyProxy = this;
            try
            {
                foreach (Subject sub in link.Subjects)
                {
                    this.RegisterSubject(sub, link);
                }
            }
            catch
            {
                // A subject that cannot be registered leaves the link unattached, with what was
                // connected for it disconnected again, so it can be connected later.
                foreach (Subject sub in link.Subjects)
                    this.UnregisterSubject(sub, link);
                link.MyProxy = null;
                throw;
            }
            m_links.Add(link);
            Broadcast += new BroadcastEventHandler(link.ChangeBroadcasted);
        }

        /// <summary>
        /// True if any attached link holds the subject; false when no link is attached.
        /// </summary>
        internal bool SubjectRegistered(Subject sub)
        {
            bool ret_value = false;

            foreach (BspLink link in this.m_links)
            {
                ret_value = link.SubjectRegistered(sub);
                if (ret_value)
                    break;
            }
            return (ret_value);
        }
        /// <summary>
        /// Same test but skipping the given link, so a native connection is opened for the first
        /// link wanting a subject and closed only when no other link still has it. Example: links A
        /// and B both watch S; unregistering S for A finds it on B and skips BspDisconnect.
        /// </summary>
        internal bool SubjectRegistered(Subject sub, BspLink link)
        {
            bool ret_value = false;

            foreach (BspLink link2 in this.m_links)
            {
                if (link2 != link)
                {
                    ret_value = link2.SubjectRegistered(sub);
                    if (ret_value)
                        break;
                }
            }
            return (ret_value);
        }

        /// <summary>
        /// Passes the subject to every attached link and returns true.
        /// </summary>
        internal bool AddSubject(Subject sub)
        {
            foreach (BspLink link in this.m_links)
            {
                link.AddSubject(sub);
            }
            return (true);
        }
        /// <summary>
        /// Removes the subject from every attached link and returns true.
        /// </summary>
        internal bool RemoveSubject(Subject sub)
        {
            foreach (BspLink link in this.m_links)
            {
                link.RemoveSubject(sub);
            }
            return (true);
        }

        /// <summary>
        /// A CP-variable subject without its own handle is given HandleCp, which changes the
        /// caller's subject. If the proxy has no handle either, a BspServerException is thrown
        /// before any native call. Returns true whenever it returns normally, whether or not
        /// BspConnect was called.
        /// </summary>
        internal bool RegisterSubject(Subject sub, BspLink link)
        {
                if (sub.Type == (uint)SubjectType.CPVAR &&
                    sub.Cpvar.hCp == System.IntPtr.Zero)
                    if (this.HandleCp  != System.IntPtr.Zero)
                        sub.Cpvar.hCp = this.HandleCp ;
                    else
                        throw new BspServerException("BspServer: Subject is CP Var, but no CP Handle given!", (int)ErrorCode.ERR_SUB_INVALID_SUBJECT);

                if (!this.SubjectRegistered(sub, link))
                {
                    BspInterop.BspConnect(m_msgWindow.Handle, sub);
        }
            return (true);
        }

        /// <summary>
        /// Disconnects only when no other link still holds the subject. It fills a missing CP
        /// handle when the proxy has one, does not throw for a missing handle, and ignores a
        /// BspServerException from BspDisconnect.
        /// </summary>
        internal bool UnregisterSubject(Subject sub, BspLink link)
        {
            if (!this.SubjectRegistered(sub, link))
            {
                    if (sub.Type == (uint)SubjectType.CPVAR &&
                        sub.Cpvar.hCp == System.IntPtr.Zero &&
                        this.HandleCp  != System.IntPtr.Zero)
                        sub.Cpvar.hCp = this.HandleCp ;
                    try
                    {
                    BspInterop.BspDisconnect(m_msgWindow.Handle, sub);
                    }
                    catch (BspServerException)
                    {}
                }
            return (true);
        }

        /// <summary>
        /// Walks a snapshot of the invocation list, so handlers added or removed meanwhile do not
        /// affect the loop. A handler whose target is an ISynchronizeInvoke needing a thread switch
        /// runs through Invoke, which blocks until it finishes. Each handler's exceptions are
        /// caught, so one failing link does not stop the rest.
        /// </summary>
        protected void OnBroadcast(ref BspEventArgs e)
        {

            if (m_broadcast != null) 
            {
                try
                {
                    foreach (System.Delegate del in m_broadcast.GetInvocationList())
                    {
                        BroadcastEventHandler tar = (BroadcastEventHandler) del;
                        System.ComponentModel.ISynchronizeInvoke s = tar.Target as System.ComponentModel.ISynchronizeInvoke;

                        try
                        {
                            if (s != null && s.InvokeRequired)
                            {
                                        s.Invoke(tar, new object[] {this, e});
                            }
                            else
                           {
                                tar(this, e);
                            }
                        }
                        catch {}
                    }
                }
                catch {}
            }
        }
        #region ClearBroadcast
        /// <summary>
        /// Removes every handler, one at a time, through the interlocked remove accessor; does
        /// nothing when no handler is subscribed.
        /// </summary>
        public void ClearBroadcast()
        {
            if(Equals(m_broadcast, null))
                return;
            Delegate [] delegates = m_broadcast.GetInvocationList();
            
            foreach ( Delegate del in delegates )
                Broadcast -= ((BroadcastEventHandler)del);
        }
        #endregion
        #region IDisposable members
        /// <summary>
        /// Links are disposed while still listed, then handlers are dropped. The pending-args list
        /// is emptied so posted messages still queued find no key and broadcast nothing. Last, the
        /// window is unhooked and released.
        /// </summary>
        public void Dispose()
        {
            foreach (BspLink link in m_links)
            {
                link.Dispose();
            }
            this.ClearBroadcast();
            this.m_links.Clear();
            this.m_messageParameters.Clear();
            m_msgWindow.OnMessage -= new MessageWindow.OnMessageHandler(MyWndProc);
            m_msgWindow.Dispose();
        }
        #endregion
        #endregion
    }
    #endregion
}

namespace Agilent.ChemStation.Util.BspProxyLib.BspTypes
{
    #region LinkList class
    /// <summary>
    /// Typed BspLink collection over CollectionBase; the proxy checks Contains before calling
    /// Remove.
    /// </summary>
    public class LinkList : System.Collections.CollectionBase
    {
        public LinkList()
        {
        }

        public void Add (BspLink link)
        {
            List.Add(link);
        }
        /// <summary>
        /// The index must lie in 0..Count-1; outside that range the underlying list throws.
        /// </summary>
        public BspLink this[int index]
        {
            get 
            {
                return ((BspLink)List[index]);
            }

            set 
            {
                List[index] = value;
            }
        }
            
        public void Remove (BspLink link)
        {
            List.Remove(link);
        }

        public bool Contains (BspLink link)
        {
            return(List.Contains(link));
        }
    }
    #endregion

}
