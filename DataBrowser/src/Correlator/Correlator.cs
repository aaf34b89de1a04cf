/*
 * Groups detected compound peaks from several data files into clusters by retention time. LoadData
 * must run first: it turns each detected compound into a one-peak Node. Each file's nodes are
 * linked in order of Rt in their own Series. All nodes are also linked in the shared MasterSeries.
 * Execute then runs CorrelateSelection ten times over growing windows and height bands, merging
 * nodes into their nearest eligible neighbour on the master list. A merge is kept only if every
 * file's peaks still appear in retention order across the nearby nodes; otherwise it is undone.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DataBrowser.DataFileSpace;
using DataBrowser.Register.ChromRes;

namespace DataBrowser.Correlator
{
    internal class Correlator
    {
        private readonly List<Series> ListOfSeries = new List<Series>();

        /// <summary>
        /// Holds every node that has not been merged away, sorted by Rt, so its Count is the number
        /// of remaining clusters.
        /// </summary>
        public MasterSeries MasterSeries = new MasterSeries();

        /// <summary>
        /// Only compounds with IsDetected set become nodes. Series.AddRange sorts and links each
        /// file's nodes before they are pooled into the master.
        /// </summary>
        public void LoadData(Data data)
        {
            data.ForEach(
                f =>
                {
                    var series = new Series(MasterSeries);
                    series.AddRange(f.Compounds.Where(c => c.IsDetected).Select(c => new Node(series, c)));
                    ListOfSeries.Add(series);
                });

            // The same Node object sits in its file Series and in MasterSeries, with separate
            // Previous/Next and PreviousOnMaster/NextOnMaster links.
            MasterSeries.AddRange(ListOfSeries.SelectMany(l => l).OrderBy(s => s.Rt));
            MasterSeries.LinkAllNodes();
        }

        /// <summary>
        /// Each pass reports one progress step. The first five passes restrict merging to nodes
        /// whose main height lies between just above the lowest and two thirds of the range. The
        /// last five use the full range. Each set widens the window from 5% to 100% of
        /// CorrelationWindow.
        /// </summary>
        public void Execute(int progressStepFactor)
        {
            Logging.Info($"Unknowns {MasterSeries.Count}");

            // An empty master would make Min and Max throw.
            if (MasterSeries.Count == 0)
            {
                return;
            }

            // Example: heights 100 to 1000 give lo 99 and hi 1010, partStep 911/10000 = 0.0911 and
            // heightHalfHiLim 1010 - 303.67 = 706.33, so the first passes take heights 99.0911 to
            // 706.33.
            var heightLoLim = MasterSeries.Min(n => n.MainUnknown.Height) * 0.99;
            var heightHiLim = MasterSeries.Max(n => n.MainUnknown.Height) * 1.01;
            var partStep = (heightHiLim - heightLoLim) / 10000;
            var heightHalfHiLim = heightHiLim - (heightHiLim - heightLoLim) / 3;

            foreach (var subFactor in new[] {.05, .1, .2, .5, 1.0})
            {
                FormMain.Instance.ProgressStep(progressStepFactor);
                CorrelateSelection(subFactor, heightLoLim + partStep, heightHalfHiLim);
            }

            foreach (var subFactor in new[] {.05, .1, .2, .5, 1.0})
            {
                FormMain.Instance.ProgressStep(progressStepFactor);
                CorrelateSelection(subFactor, heightLoLim, heightHiLim);
            }
        }

        private void CorrelateSelection(double rtWindowFactor, double heightLoLim, double heightHiLim)
        {
            // With the default 0.02 and factor 0.05 this is 0.001.
            var rtWindow = (double)Properties.Settings.Default.CorrelationWindow * rtWindowFactor;

            // Filtering uses only the height of the peak that created each node, not those of
            // unknowns merged in later.
            var subSelection = MasterSeries.Where(n => n.MainUnknown.Height >= heightLoLim && n.MainUnknown.Height <= heightHiLim).ToList();

            try
            {
                // Nodes nearest the average height are processed first. On an empty selection
                // Average throws, and the catch lets the pass continue with nothing to do.
                var averageHeight = subSelection.Average(n => n.MainUnknown.Height);
                subSelection.Sort((l, r) => Math.Sign(Math.Abs(l.MainUnknown.Height - averageHeight) - Math.Abs(r.MainUnknown.Height - averageHeight)));
            }
            catch
            {
                /* ignored */
            }

            // Nodes outside this height band are marked so NextNearestOnMaster will not pick them
            // as partners.
            MasterSeries.ForEach(n => n.Ignore = true);
            subSelection.ForEach(n => n.Ignore = false);

            foreach (var subNode in subSelection)
            {
                // A node emptied by an earlier merge in this pass is still in subSelection and is
                // skipped here.
                if (subNode.IsEmpty || subNode.Ignore)
                {
                    continue;
                }

                // The partner must be within rtWindow of subNode.Rt, not ignored, and share no
                // source Series with subNode, so two peaks from one file never merge.
                var next = subNode.NextNearestOnMaster(rtWindow);

                if (next == null)
                {
                    continue;
                }

                // This copy is what lets the merge be undone if the order check fails.
                var backup = new List<Unknown>(next);

                subNode.AddRange(next);
                // Rt becomes the plain mean of all member Rt values, e.g. 5.000 and 5.002 give
                // 5.001.
                subNode.UpdateRt();
                next.Clear();

                // Collects subNode plus every non-empty master neighbour within rtWindow of
                // next.Rt. next.Rt still holds its value from before Clear. The emptied next is
                // left out by the IsEmpty test.
                var sub = new List<Node> { subNode };
                // <<
                for (var node = subNode.PreviousOnMaster; node != null && node.Rt >= next.Rt - rtWindow; node = node.PreviousOnMaster)
                {
                    if (!node.IsEmpty)
                    {
                        sub.Add(node);
                    }
                }

                // >>
                for (var node = subNode.NextOnMaster; node != null && node.Rt <= next.Rt + rtWindow; node = node.NextOnMaster)
                {
                    if (!node.IsEmpty)
                    {
                        sub.Add(node);
                    }
                }

                sub.Sort((l, r) => Math.Sign(l.Rt - r.Rt));

                // Grouping the flattened peaks by data file gives each file's peaks in cluster
                // order. The merge is kept only if that equals the order by peak Rt; e.g. one
                // file's peaks at 5.1 then 5.0 in consecutive clusters fail.
                if (sub.SelectMany(i => i).GroupBy(u => u.Compound.DataFile).All(g => g.SequenceEqual(g.OrderBy(u => u.Rt))))
                {
                    MasterSeries.Remove(next);
                }
                else
                {
                    Logging.Debug($"Out of order {subNode.Rt} {next.Rt}");

                    // Undo: next gets its unknowns back, both Rt values are recomputed, and next
                    // stays in the master.
                    next.AddRange(backup);
                    next.UpdateRt();
                    subNode.RemoveAll(i => backup.Contains(i));
                    subNode.UpdateRt();
                }
            }

            Logging.Info($"Window {rtWindow:F3} Unknowns {MasterSeries.Count} SubSelection {subSelection.Count}");
        }
    }

    /// <summary>
    /// The main peak's Rt, signal description and height are read once in the constructor. Series
    /// is set by Node to the file series the compound came from.
    /// </summary>
    public class Unknown
    {
        public Compound Compound;
        public double Height;
        public double Rt;
        public string Signal;
        public Series Series;

        public Unknown(Compound c)
        {
            Compound = c;
            Rt = Compound.MainPeak.MeasRetTime;
            Signal = Compound.MainPeak.Signal.Desc;
            Height = Compound.MainPeak.Height;
        }
    }

    public class MasterSeries : Series
    {
        /// <summary>
        /// Does nothing for nodes not in the list. A node equal to its stored FirstOnMaster or
        /// LastOnMaster triggers a full relink; any other node is spliced out by joining its
        /// neighbours.
        /// </summary>
        public new void Remove(Node node)
        {
            if (!Contains(node))
            {
                return;
            }

            if (node == node.FirstOnMaster || node == node.LastOnMaster)
            {
                LinkAllNodes();
            }
            else
            {
                if (node.PreviousOnMaster != null)
                {
                    node.PreviousOnMaster.NextOnMaster = node.NextOnMaster;
                }

                if (node.NextOnMaster != null)
                {
                    node.NextOnMaster.PreviousOnMaster = node.PreviousOnMaster;
                }
            }

            base.Remove(node);
        }

        /// <summary>
        /// Re-sorts everything by Rt after appending, so the links follow Rt order.
        /// </summary>
        public new void AddRange(IEnumerable<Node> collection)
        {
            base.AddRange(collection);
            Sort((l, r) => Math.Sign(l.Rt - r.Rt));
            LinkAllNodes();
        }

        /// <summary>
        /// Example with three nodes: index 1 gets both links, index 0 only Next, index 2 only
        /// Previous. FirstOnMaster and LastOnMaster are set only on nodes strictly between the
        /// ends.
        /// </summary>
        public new void LinkAllNodes()
        {
            var first = 0;
            var last = Count - 1;
            if (Count == 1)
            {
                this[0].PreviousOnMaster = null;
                this[0].NextOnMaster = null;
                return;
            }

            if (last < 0)
            {
                return;
            }

            for (var i = 1; i < last; i++)
            {
                this[i].PreviousOnMaster = this[i - 1];
                this[i].NextOnMaster = this[i + 1];
            }

            this[first].PreviousOnMaster = null;
            this[first].NextOnMaster = this[first + 1];
            this[last].PreviousOnMaster = this[last - 1];
            this[last].NextOnMaster = null;

            for (var i = 1; i < last; i++)
            {
                this[i].FirstOnMaster = this[first];
                this[i].LastOnMaster = this[last];
            }
        }
    }

    public class Series : List<Node>
    {
        public Series MasterSeries;

        public Series()
        {
        }

        public Series(Series masterSeries)
        {
            MasterSeries = masterSeries;
        }

        public new void Remove(Node node)
        {
            if (!Contains(node))
            {
                return;
            }

            if (node == node.First || node == node.Last)
            {
                LinkAllNodes();
            }
            else
            {
                if (node.Previous != null)
                {
                    node.Previous.Next = node.Next;
                }

                if (node.Next != null)
                {
                    node.Next.Previous = node.Previous;
                }
            }

            base.Remove(node);
        }

        public new void AddRange(IEnumerable<Node> collection)
        {
            base.AddRange(collection);
            Sort((l, r) => Math.Sign(l.Rt - r.Rt));
            LinkAllNodes();
        }

        /// <summary>
        /// With two nodes both loops are skipped and the pair link to each other. With none it
        /// returns unchanged.
        /// </summary>
        public void LinkAllNodes()
        {
            var first = 0;
            var last = Count - 1;
            if (Count == 1)
            {
                this[0].Previous = null;
                this[0].Next = null;
                return;
            }

            if (last < 0)
            {
                return;
            }

            for (var i = 1; i < last; i++)
            {
                this[i].Previous = this[i - 1];
                this[i].Next = this[i + 1];
            }

            this[first].Previous = null;
            this[first].Next = this[first + 1];
            this[last].Previous = this[last - 1];
            this[last].Next = null;

            for (var i = 1; i < last; i++)
            {
                this[i].First = this[first];
                this[i].Last = this[last];
            }
        }
    }

    /// <summary>
    /// Starts with the Unknown of its creating compound and gains more as CorrelateSelection merges
    /// nodes into it.
    /// </summary>
    public class Node : List<Unknown>
    {
        public Node First;
        public Node FirstOnMaster;
        public bool Ignore;
        public Node Last;
        public Node LastOnMaster;
        public Unknown MainUnknown;
        public Node Next;
        public Node NextOnMaster;
        public Node Previous;
        public Node PreviousOnMaster;

        /// <summary>
        /// Valid only after UpdateRt, which would throw on an empty node since Average has no
        /// elements.
        /// </summary>
        public double Rt;

        public Node(Series series, Compound c)
        {
            MainUnknown = new Unknown(c) { Series = series };
            Add(MainUnknown);
            UpdateRt();
        }

        public bool IsEmpty => Count == 0;

        public string Title => $"{Rt:F6}";

        public void UpdateRt()
        {
            Rt = this.Average(i => i.Rt);
        }

        public bool IntersectedSeries(Node other)
        {
            return this.Select(u => u.Series).Intersect(other.Select(s => s.Series)).Any();
        }

        private bool IsEnd(Node other, double rtWindow)
        {
            // Distance is measured from the node the walk started on. The walk stops at the first
            // node farther than rtWindow or at the list end; invalid nodes inside the window are
            // skipped.
            return other == null || Math.Abs(Rt - other.Rt) > rtWindow;
        }

        private bool IsValid(Node other)
        {
            return other != null && !other.Ignore && !IntersectedSeries(other);
        }

        public Node NextMatchOnMaster(double rtWindow)
        {
            var node = this;
            while (!IsEnd(node = node.NextOnMaster, rtWindow))
            {
                if (IsValid(node))
                {
                    return node;
                }
            }

            return null;
        }

        public Node PreviousMatchOnMaster(double rtWindow)
        {
            var node = this;
            while (!IsEnd(node = node.PreviousOnMaster, rtWindow))
            {
                if (IsValid(node))
                {
                    return node;
                }
            }

            return null;
        }

        public Node NextNearestOnMaster(double rtWindow)
        {
            var next = NextMatchOnMaster(rtWindow);
            var prev = PreviousMatchOnMaster(rtWindow);
            // Equal distances go to next. Example at Rt 5.000 with prev 4.998 and next 5.001:
            // 0.002 < 0.001 is false, so next is returned.
            return next != null && prev != null ? Rt - prev.Rt < next.Rt - Rt ? prev : next : next ?? prev;
        }

        public Compound CompoundByDataFile(DataFile df)
        {
            return this.Select(i => i.Compound).FirstOrDefault(c => c.DataFile == df);
        }
    }
}
