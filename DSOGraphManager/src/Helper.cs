/*
 * Sorts X ascending in place and reorders Y to keep each pair together.
 */
using System;
using ZedGraph;

namespace DSOGraphManager {
    public static class Helper {

        public static void Sort(ref double[] X, ref double[] Y) {
            Array.Sort(X, Y);
        }
    }
}
