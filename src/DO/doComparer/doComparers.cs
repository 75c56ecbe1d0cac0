/*
 * Two integer comparers that never return 0: equal values count as greater. doIntegerLessComp
 * orders larger values first, and doIntegerGreaterComp orders smaller values first.
 */
using System;
using System.Collections.Generic;

namespace DO.doComparer
{
    public class doIntegerLessComp : IComparer<int> {
        public int Compare(int x, int y) {
            int cmp = y.CompareTo(x);
            // Equal inputs return 1, so a sorted container using this comparer never sees two keys
            // as equal.
            if (cmp == 0)
                cmp = 1;
            return cmp;
		}
    }
	
    public class doIntegerGreaterComp : IComparer<int> {
        public int Compare(int x, int y) {
            int cmp = x.CompareTo(y);
            if (cmp == 0)
                cmp = 1;
            return cmp;
		}
    }
}
