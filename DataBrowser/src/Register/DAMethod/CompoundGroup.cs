/*
 * Holds one DAMethod compound group and, in Link, resolves its first compound, Istd and NextIstd
 * group from the DataFile's Cal lists.
 */
using DataBrowser.DataFileSpace;

namespace DataBrowser.Register.DAMethod
{
    public class CompoundGroup
    {
        [Dop(Name = "FirstComp")] private int _iFirstComp;
        [Dop(Name = "Istd")] private int _iIstd;
        [Dop(Name = "NextIstd")] private int _iNextIstd;
        [Dop] public GroupCalMethod CalMethod;
        public Compound FirstComp;

        public int Index;
        public Istd Istd;
        [Dop] public string Name;
        public CompoundGroup NextIstd;
        [Dop] public string ShortName;

        public void Link(DataFile data)
        {
            // Offset of two: _iFirstComp = 4 gives data.CalCompounds[2], and 1 or less leaves
            // FirstComp null.
            if (_iFirstComp > 1) FirstComp = data.CalCompounds[_iFirstComp - 2];
            if (_iNextIstd > 1) NextIstd = data.CalCompoundGroups[_iNextIstd - 2];
            if (_iIstd > 1) Istd = data.CalIstds[_iIstd - 2];
        }
    }
}
