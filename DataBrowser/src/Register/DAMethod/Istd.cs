/*
 * Holds one DAMethod Istd record with its amount and, in Link, resolves its compound, group and
 * first dependent compound from the DataFile's Cal lists.
 */
using DataBrowser.DataFileSpace;

namespace DataBrowser.Register.DAMethod
{
    public class Istd
    {
        [Dop(Name = "Compound")] private int _iCompound;
        [Dop(Name = "CompGroup")] private int _iCompoundGroup;
        [Dop] public double Amount;
        [Dop(Name = "FirstDependent")] private int _iFirstDependent;
        public Compound Compound;
        public CompoundGroup CompoundGroup;
        public Compound FirstDependent;
        public int Index;
        [Dop] public string ShortName;

        public void Link(DataFile data)
        {
            // Offset of two: _iFirstDependent = 2 gives data.CalCompounds[0], and 1 or less means
            // none.
            if (_iFirstDependent > 1) FirstDependent = data.CalCompounds[_iFirstDependent - 2];
            if (_iCompound > 1) Compound = data.CalCompounds[_iCompound - 2];
            if (_iCompoundGroup > 1) CompoundGroup = data.CalCompoundGroups[_iCompoundGroup - 2];
        }
    }
}
