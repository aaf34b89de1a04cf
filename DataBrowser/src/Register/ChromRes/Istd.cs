/*
 * Holds one ChromRes Istd record with its amount and, in Link, resolves its stored numbers into a
 * compound, a group and the DAMethod Istd.
 */
using System;
using DataBrowser.Register.DAMethod;

namespace DataBrowser.Register.ChromRes
{
    public class Istd
    {
        [Dop] public double Amount;
        [Dop(Name = "CalIstd")] private int _iCalIstd;
        [Dop(Name = "Compound")] private int _iCompound;
        [Dop(Name = "CompGroup")] private int _iCompoundGroup;
        [Dop(Name = "FirstDependent")] private int _iFirstDependent;
        public DataBrowser.Register.DAMethod.Istd CalIstd;
        public Compound Compound;
        public CompoundGroup CompoundGroup;
        public Compound FirstDependent;
        public int Index;
        [Dop] public string ShortName;

        public void Link(DataFileSpace.DataFile data)
        {
            // Each number at 1 or less leaves its reference null.
            if (_iFirstDependent > 1) FirstDependent = data.Compounds[_iFirstDependent - 2];
            if (_iCompound > 1) Compound = data.Compounds[_iCompound - 2];
            if (_iCompoundGroup > 1) CompoundGroup = data.CompoundGroups[_iCompoundGroup - 2];
            // Unlike CalCompound and CalCompGroup, CalIstd uses an offset of two, so _iCalIstd = 2
            // selects data.CalIstds[0].
            if (_iCalIstd > 1) CalIstd = data.CalIstds[_iCalIstd - 2];
        }
    }
}
