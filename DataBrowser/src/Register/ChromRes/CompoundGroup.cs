/*
 * Holds one ChromRes compound group with its summed amount, area and height, and in Link resolves
 * its stored numbers into compounds, groups and the DAMethod group.
 */
using DataBrowser.Register.DAMethod;

namespace DataBrowser.Register.ChromRes
{
    public class CompoundGroup
    {
        [Dop] public double AmtSum;
        [Dop(Name = "CalCompGroup")] private int _iCalCompGroup;
        [Dop] public double AreaSum;
        public DataBrowser.Register.DAMethod.CompoundGroup CalCompGroup;
        [Dop] public GroupCalMethod CalMethod;
        [Dop(Name = "FirstComp")] private int _iFirstComp;
        [Dop] public double HeightSum;
        [Dop(Name = "ISTD")] private int _iIstd;
        public int Index;
        [Dop] public string Name;
        [Dop(Name = "NextISTD")] private int _iNextIstd;
        [Dop] public string ShortName;

        public Compound FirstComp;
        public Compound Istd;
        public CompoundGroup NextIstd;

        public void Link(DataFileSpace.DataFile data)
        {
            // Offset of two: _iFirstComp = 3 gives data.Compounds[1], and 1 or less leaves
            // FirstComp null.
            if (_iFirstComp > 1) FirstComp = data.Compounds[_iFirstComp - 2];
            if (_iNextIstd > 1) NextIstd = data.CompoundGroups[_iNextIstd - 2];
            if (_iIstd > 1) Istd = data.Compounds[_iIstd - 2];
            // The DAMethod group uses an offset of one, so 1 selects CalCompoundGroups[0].
            if (_iCalCompGroup > 0) CalCompGroup = data.CalCompoundGroups[_iCalCompGroup - 1];
        }
    }
}
