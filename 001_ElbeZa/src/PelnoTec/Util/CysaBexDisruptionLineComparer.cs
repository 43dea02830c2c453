using System.Collections.Generic;
using Com.Evletro.Common.Comparers;
using Com.Evletro.Companion.ViewModels.Disruption;

namespace PelnoTec.Util
{
	public class CysaBexDisruptionLineComparer : IComparer<DisruptionLineViewModel>
	{
		public int Compare(DisruptionLineViewModel lhs, DisruptionLineViewModel rhs)
		{
			int lhsIdx = getIndex(lhs);
			int rhsIdx = getIndex(rhs);
			if (lhsIdx > rhsIdx)
				return 1;
			if (rhsIdx > lhsIdx)
				return -1;

			// Only reached when both lines share a group, then ordered by line number.
			return new NaturalOrderComparerForLines().Compare(lhs.Line, rhs.Line);
		}

		/// <summary>
		/// Maps a transport code to its display group.
		/// </summary>
		private int getIndex(DisruptionLineViewModel dlvm)
		{
			int lineModeTypeGroup = dlvm.MotTypeOrCode;
			if (lineModeTypeGroup < 0)
				return lineModeTypeGroup;
			// Negative codes keep their own value, so they sort ahead of every mapped group (1 to
			// 7) and stay ordered among themselves.
			if (lineModeTypeGroup == 14 || lineModeTypeGroup == 15 || lineModeTypeGroup == 16)
				return 1;

			if (lineModeTypeGroup == 0 
				|| lineModeTypeGroup == 13 
				|| lineModeTypeGroup == 18)
				return 2;

			if (lineModeTypeGroup == 1)
				return 3;

			if (lineModeTypeGroup == 2)
				return 4;

			if (lineModeTypeGroup == 3 || lineModeTypeGroup == 4)
				return 5;

			if (lineModeTypeGroup == 5 || lineModeTypeGroup == 6 || lineModeTypeGroup == 7 || lineModeTypeGroup == 19)
				return 6;

			// Any code not listed above falls into the last group.
			return 7;
		}
	}
}
