/*
 * Queues BSP subject notifications while locked and sends them straight through
 * BspInterop.BspNotifySubject otherwise. Lock and Unlock nest by a counter. When Unlock brings it
 * back to zero, Compact merges the queued items in pairs and the remaining ones are sent in queue
 * order. A merge rewrites the newer item's type and subject from one of three lookup tables,
 * chosen by the BspOverlap result, and blanks the older item's subject so the flush skips it.
 * Setting Disabled drops new notifications instead of sending or queuing them.
 */
using System.Collections;
using Agilent.ChemStation.Util.BspProxyLib.BspTypes;

namespace Agilent.ChemStation.Util.BspProxyLib
{
  public class BspCacheItem
  {
    public NotificationType   m_type;
    public string m_subject="";
    public string m_subject2="";
  }
  public class BspCache : CollectionBase
  {
    /// <summary>
    /// Nesting depth of Lock calls; any value above zero makes BspNotify queue instead of send.
    /// </summary>
    private int  m_Locked;
    private bool m_bDisabled;
    /// <summary>
    /// IntPtr.Zero for the parameterless constructor; passed as both handle arguments of every
    /// BspNotifySubject call.
    /// </summary>
    private System.IntPtr m_hCp;
    /// <summary>
    /// Only BspNotify checks this, so items queued before disabling are still flushed by Unlock.
    /// </summary>
    public bool Disabled 
    {
      get { return m_bDisabled; }
      set { m_bDisabled = value; }
    }

		/// <summary>
		/// Merge rules for equal subjects, indexed [older bnType][newer bnType] in NEW, CHANGED,
		/// REMOVED order; each entry gives the newer item's new type and a delegate that adjusts
		/// its subject. Example: older BASE, newer REMOVED hits [0][2], so the newer item becomes
		/// DEFAULT with an empty subject, the older one is blanked, and nothing is sent for the
		/// pair.
		/// </summary>
		BunchCorrect[][] bunchTableEqual = 
      { 
        new BunchCorrect[] { 
        new BunchCorrect (NotificationType.CHANGED,new BunchItDelegate(BnSetSubjectLevelUp)), 
        new BunchCorrect (NotificationType.BASE   ,new BunchItDelegate(BnSetSubject)), 
        new BunchCorrect (NotificationType.DEFAULT,new BunchItDelegate(BnSetSubjectEmpty))},
                           
        new BunchCorrect[] {
        new BunchCorrect (NotificationType.BASE   ,new BunchItDelegate(BnSetSubject)), 
        new BunchCorrect (NotificationType.CHANGED,new BunchItDelegate(BnSetSubject)), 
        new BunchCorrect (NotificationType.REMOVED,new BunchItDelegate(BnSetSubject))},
                           
        new BunchCorrect[] {
        new BunchCorrect (NotificationType.CHANGED,new BunchItDelegate(BnSetSubject)), 
        new BunchCorrect (NotificationType.CHANGED,new BunchItDelegate(BnSetSubjectLevelUp)),
        new BunchCorrect (NotificationType.CHANGED,new BunchItDelegate(BnSetSubjectLevelUp))}

			};

		/// <summary>
		/// All three rows are the same, so only the newer item's type matters: BASE becomes CHANGED
		/// with its subject raised one level, CHANGED stays CHANGED and REMOVED stays REMOVED.
		/// </summary>
		BunchCorrect[][] bunch2in1 = 
		{ 
       new BunchCorrect[] {
       new BunchCorrect (NotificationType.CHANGED,new BunchItDelegate(BnSetSubjectLevelUp)),
       new BunchCorrect (NotificationType.CHANGED,new BunchItDelegate(BnSetSubject)),
       new BunchCorrect (NotificationType.REMOVED,new BunchItDelegate(BnSetSubject))},

       new BunchCorrect[] {
       new BunchCorrect (NotificationType.CHANGED,new BunchItDelegate(BnSetSubjectLevelUp)),
       new BunchCorrect (NotificationType.CHANGED,new BunchItDelegate(BnSetSubject)),
       new BunchCorrect (NotificationType.REMOVED,new BunchItDelegate(BnSetSubject))},

       new BunchCorrect[] {
       new BunchCorrect (NotificationType.CHANGED,new BunchItDelegate(BnSetSubjectLevelUp)),
       new BunchCorrect (NotificationType.CHANGED,new BunchItDelegate(BnSetSubject)),
       new BunchCorrect (NotificationType.REMOVED,new BunchItDelegate(BnSetSubject))}
 		};
    /// <summary>
    /// Here only the older item's type matters: BASE gives BASE, CHANGED gives CHANGED, and REMOVED
    /// gives CHANGED with the subject raised one level.
    /// </summary>
    BunchCorrect[][] bunch1in2 = 
    {
      new BunchCorrect[] {
      new BunchCorrect (NotificationType.BASE,new BunchItDelegate(BnSetSubject)),
      new BunchCorrect (NotificationType.BASE,new BunchItDelegate(BnSetSubject)),
      new BunchCorrect (NotificationType.BASE,new BunchItDelegate(BnSetSubject))},

      new BunchCorrect[] {
      new BunchCorrect (NotificationType.CHANGED,new BunchItDelegate(BnSetSubject)),
      new BunchCorrect (NotificationType.CHANGED,new BunchItDelegate(BnSetSubject)),
      new BunchCorrect (NotificationType.CHANGED,new BunchItDelegate(BnSetSubject))},

      new BunchCorrect[] {
      new BunchCorrect (NotificationType.CHANGED,new BunchItDelegate(BnSetSubjectLevelUp)),
      new BunchCorrect (NotificationType.CHANGED,new BunchItDelegate(BnSetSubjectLevelUp)),
      new BunchCorrect (NotificationType.CHANGED,new BunchItDelegate(BnSetSubjectLevelUp))}
    };
    private class BunchCorrect
    {
      public NotificationType type;
      public BunchItDelegate  bunchDelegate;
      public BunchCorrect(NotificationType t,BunchItDelegate d)
      {
        type = t;
        bunchDelegate = d;
      }
    }

    private delegate void BunchItDelegate(BspCacheItem subjectItem);
		/// <summary>
		/// The first three values index the tables; NONE never does, because MapBnType returns
		/// false before a lookup could use it.
		/// </summary>
		private enum bnType { NEW,CHANGED,REMOVED,NONE }; 

    public BspCache()
    {
      init(System.IntPtr.Zero);
    }

    public BspCache(System.IntPtr hCp)
    {
      init(hCp);
    }

    private void init(System.IntPtr hCp)
    {
      m_Locked   = 0;
      m_bDisabled     = false;
      m_hCp      = hCp;
    }
    /// <summary>
    /// Nothing is sent while locked; the queued item keeps the arguments unchanged until Unlock.
    /// </summary>
    public void BspNotify(NotificationType notifType,string subject,string subject2)
    {
      if (m_bDisabled)
        return;

      if ( m_Locked > 0 )
      {
        BspCacheItem item = new BspCacheItem();
        item.m_type = notifType;
        item.m_subject = subject;
        item.m_subject2 = subject2;
        this.List.Add(item);
        return;
      }
      _bspNotify(notifType,subject,subject2);

    }
    protected void _bspNotify(NotificationType notifType,string subject,string subject2)
    {
      BspInterop.BspNotifySubject(System.IntPtr.Zero, subject, m_hCp, notifType, subject2, m_hCp);
    }

    public void Lock()
    {
      m_Locked++;
    }
    /// <summary>
    /// Extra Unlock calls are clamped to zero rather than going negative, and the queue is flushed
    /// whenever the count is not above zero.
    /// </summary>
    public void Unlock()
    {
      m_Locked--;
      if ( m_Locked > 0 )
        return;
      if ( m_Locked < 0 )
        m_Locked = 0;

      if ( this.List.Count > 0 )
      {
        Compact();
      
        BspCacheItem item;
        for ( int i=0; i < this.List.Count; i++)
        {   
          item = (BspCacheItem)this.List[i];
          // Items blanked by Compact are dropped here.
          if ( !string.IsNullOrEmpty(item.m_subject) )
          {
            _bspNotify(item.m_type,item.m_subject,item.m_subject2);
          }
        }
        this.List.Clear();
      }
    }

    /// <summary>
    /// Lets BspInterop._BspGeneralizeExtSubjDesc rewrite the subject string in place.
    /// </summary>
    private static void BnSetSubjectLevelUp(BspCacheItem subjectItem)
    {
      BspInterop._BspGeneralizeExtSubjDesc(ref subjectItem.m_subject);
    }

    /// <summary>
    /// Keeps the subject unchanged; only the table's type is applied.
    /// </summary>
    private static void BnSetSubject(BspCacheItem subjectItem)
    {
    }
    /// <summary>
    /// An empty subject makes Unlock skip the item.
    /// </summary>
    private static void BnSetSubjectEmpty(BspCacheItem subjectItem)
    {
      subjectItem.m_subject = "";
    }

    /// <summary>
    /// Returns false for any type other than CHANGED, REMOVED or BASE, such as DEFAULT, and then
    /// Bunch leaves the pair unmerged.
    /// </summary>
    private bool MapBnType(NotificationType ntype1,out bnType bntype1,NotificationType ntype2,out bnType bntype2 )
    {
      bntype1 = bnType.NONE;
      bntype2 = bnType.NONE;
      
      switch (ntype1) 
      {
      case NotificationType.CHANGED: bntype1 = bnType.CHANGED; break;
      case NotificationType.REMOVED: bntype1 = bnType.REMOVED; break;
      case NotificationType.BASE   : bntype1 = bnType.NEW;     break;
      default: return false;
      }

      switch (ntype2) 
      {
        case NotificationType.CHANGED: bntype2 = bnType.CHANGED; break;
        case NotificationType.REMOVED: bntype2 = bnType.REMOVED; break;
        case NotificationType.BASE   : bntype2 = bnType.NEW;     break;
        default: return false;
      }
      return true;
    }

		private void Bunch(int item1,BspCacheItem subjectItem1,int item2,BspCacheItem subjectItem2) 
		{
			// The newer item is passed first, so FIRST_OVERLAPS and SECOND_OVERLAPS refer to the
			// newer and older item respectively.
			OverlapResult r = BspInterop.BspOverlap(subjectItem1.m_subject, System.IntPtr.Zero, subjectItem2.m_subject, System.IntPtr.Zero);

      bnType bntype1,bntype2;
      // The older item (the second) gives the first table index.
      if (!MapBnType(subjectItem2.m_type, out bntype1, subjectItem1.m_type, out bntype2 ))
        return;
      ErrorCode errCode;
			switch (r)
			{
			case OverlapResult.EQUAL:
				bunchTableEqual[(int)bntype1][(int)bntype2].bunchDelegate(subjectItem1);
				subjectItem1.m_type = bunchTableEqual[(int)bntype1][(int)bntype2].type;
        subjectItem2.m_subject = "";
				break;
			case OverlapResult.FIRST_OVERLAPS:
				bunch2in1[(int)bntype1][(int)bntype2].bunchDelegate(subjectItem1);
				subjectItem1.m_type = bunch2in1[(int)bntype1][(int)bntype2].type;
				subjectItem2.m_subject = "";
				break;
			case OverlapResult.SECOND_OVERLAPS:
        // The type is taken before the older subject is copied, and the delegate then works on the
        // copied subject.
        subjectItem1.m_type = bunch1in2[(int)bntype1][(int)bntype2].type;
				subjectItem1.m_subject = subjectItem2.m_subject;
				subjectItem1.m_subject2 = subjectItem2.m_subject2;
        bunch1in2[(int)bntype1][(int)bntype2].bunchDelegate(subjectItem1);
				subjectItem2.m_subject = "";
				break;
			case OverlapResult.NO_OVERLAP:    
			case OverlapResult.SOME_OVERLAP:
        // Both remaining cases try to replace the newer subject with a descriptor common to both.
        // The older item is dropped only when the call returns XSTAT_NONE.
        errCode = BspInterop._BspGetCommonSubjDesc(ref subjectItem1.m_subject, subjectItem2.m_subject);
				if(errCode == ErrorCode.XSTAT_NONE)
				{
					subjectItem1.m_type = bunch2in1[(int)bntype1][(int)bntype2].type;
					subjectItem2.m_subject = "";
				}
				break;
			}
		}

    /// <summary>
    /// Compact the queue by merging overlapping notifications.
    /// </summary>
		private void Compact() 
		{
			// Walks from the newest item back, comparing each non-blank item with every older
			// non-blank one. Because a merge blanks the older item, one newer item can absorb
			// several older ones in turn. Outer iterations then skip the items already absorbed.
			for (int i = List.Count-1; 0 <= i; i--) 
			{
        int j;
        BspCacheItem subjectItem1 = (BspCacheItem)List[i];
        if (!string.IsNullOrEmpty(subjectItem1.m_subject))
        {
          for (j = i-1; 0 <= j; j--) 
          {
            BspCacheItem subjectItem2 = (BspCacheItem)List[j];
            if(!string.IsNullOrEmpty(subjectItem2.m_subject))
              Bunch(i, subjectItem1, j, subjectItem2);
          }
        }
			}
		}
  }
}
