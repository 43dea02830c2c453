/*
 * Sorts disruption lines by a rank derived from each line's MotTypeOrCode, breaking ties by
 * natural ordering of the Line text.
 */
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

			// Only reached when both ranks are equal.
			return new NaturalOrderComparerForLines().Compare(lhs.Line, rhs.Line);
		}

		private int getIndex(DisruptionLineViewModel dlvm)
		{
			int motTypeOrCode = dlvm.MotTypeOrCode;
			// Negative codes are returned unchanged, so they sort before every mapped rank 1 to 7.
			if (motTypeOrCode < 0)
				return motTypeOrCode;
			if (motTypeOrCode == 14 || motTypeOrCode == 15 || motTypeOrCode == 16)
				return 1;

			if (motTypeOrCode == 0 
				|| motTypeOrCode == 13 
				|| motTypeOrCode == 18)
				return 2;

			if (motTypeOrCode == 1)
				return 3;

			if (motTypeOrCode == 2)
				return 4;

			if (motTypeOrCode == 3 || motTypeOrCode == 4)
				return 5;

			if (motTypeOrCode == 5 || motTypeOrCode == 6 || motTypeOrCode == 7 || motTypeOrCode == 19)
				return 6;

			// Unlisted codes, such as 8 or 17, share the last rank.
			return 7;
		}
	}
}
