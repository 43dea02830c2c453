// Stand-in for the framework's EFA data classes (Com.Evletro.Common.Efa.Basic, .Efa.Content) and its line comparer.
using System;
using System.Collections.Generic;
using Com.Evletro.Common.Efa.Basic;

namespace Com.Evletro.Common.Efa.Basic
{
    public class Line
    {
        public int MotCode { get; set; }
        public int MotType { get; set; } = -1;
        public string Branch { get; set; }
        public string Direction { get; set; }
        public string Net { get; set; }
        public string Project { get; set; }
        public string Extension { get; set; }
        public string Id { get; set; }
        public string Number { get; set; }

        /// <summary>
        /// The mode type where the server sent one, else the mode code.
        /// </summary>
        public int MotTypeOrCode => MotType >= 0 ? MotType : MotCode;
    }

    public class Note
    {
        public string Type { get; set; }
        public List<Line> ConcernedLines { get; set; } = new List<Line>();
    }

    /// <summary>
    /// Two lines are one when branch, id and net match.
    /// </summary>
    public class LineForEfaOnlyBranchIdNetEqualityComparer : IEqualityComparer<Line>
    {
        public bool Equals(Line x, Line y)
        {
            return x.Branch == y.Branch && x.Id == y.Id && x.Net == y.Net;
        }

        public int GetHashCode(Line line)
        {
            return (line.Branch + "|" + line.Id + "|" + line.Net).GetHashCode();
        }
    }

    public class RelationKey
    {
        public string ID { get; set; }
        public string Name { get; set; }
        public string PriceLevel { get; set; }
        public string Net { get; set; }
        public string ZoneFrom { get; set; }
        public List<string> Zones { get; set; } = new List<string>();
    }

    public class Ticket
    {
        public List<RelationKey> RelationKeys { get; set; } = new List<RelationKey>();
        public string TrafficNetworkId { get; set; }
        public string Units { get; set; }
    }

    public class Trip
    {
        /// <summary>
        /// Milliseconds since year 1.
        /// </summary>
        public long PlannedDepartureStamp { get; set; }
        public List<string> TariffZones { get; set; }
    }

    public class AdditionalStopInfo
    {
        public List<RelationKey> RelationKeys { get; set; } = new List<RelationKey>();
    }

    public class Odv
    {
        public AdditionalStopInfo AdditionalStopInfo { get; set; } = new AdditionalStopInfo();
    }
}

namespace Com.Evletro.Common.Efa.Content
{
    public class DateTimeSetting
    {
        public DateTime? Date { get; set; }
        public TimeSpan? Time { get; set; }
        public bool IsDepart { get; set; } = true;
    }
}

namespace Com.Evletro.Common.Comparers
{
    /// <summary>
    /// Orders lines by number, digit runs by value, so "S2" comes before "S10".
    /// </summary>
    public class NaturalOrderComparerForLines : IComparer<Line>
    {
        public int Compare(Line lhs, Line rhs)
        {
            string a = lhs?.Number ?? "", b = rhs?.Number ?? "";
            int i = 0, j = 0;
            while (i < a.Length && j < b.Length)
            {
                if (char.IsDigit(a[i]) && char.IsDigit(b[j]))
                {
                    int si = i, sj = j;
                    while (i < a.Length && char.IsDigit(a[i])) i++;
                    while (j < b.Length && char.IsDigit(b[j])) j++;
                    string da = a.Substring(si, i - si).TrimStart('0'), db = b.Substring(sj, j - sj).TrimStart('0');
                    int result = da.Length != db.Length ? da.Length.CompareTo(db.Length) : string.CompareOrdinal(da, db);
                    if (result != 0)
                        return result;
                }
                else
                {
                    int result = char.ToUpperInvariant(a[i]).CompareTo(char.ToUpperInvariant(b[j]));
                    if (result != 0)
                        return result;
                    i++;
                    j++;
                }
            }
            return (a.Length - i).CompareTo(b.Length - j);
        }
    }
}
