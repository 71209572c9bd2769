/*
 * Holds an auto-scale sign flag and window width; the constructor defaults these to false and NaN.
 */
using System;

namespace DSOGraphManager {
    public struct AutoScaleInfo {
        public bool isPositive;
        public double windowWidth;

        public AutoScaleInfo(bool isPositive_ = false, double windowWidth_ = Double.NaN) {
            this.isPositive = isPositive_;
            this.windowWidth = windowWidth_;
        }
    }

}
