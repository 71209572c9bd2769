/*
 * Holds one bandwidth percentage for this filter, defaulting to 75, and passes every change on
 * through the base class's update path after revalidating it. ApplyChanges and ResetChanges run
 * synchronously on the Dispatcher thread.
 */
using System;
using System.Xml.Serialization;
using System.Windows;


using Fenlato.DSO.SystemFramework;


namespace Fenlato.DSO.DotNet.SystemFramework
{
    public class SircParams : BaseFilterParams
    {
        private double _bwPercentage = 75;
        public SircParams() : base()
        {

        }

        [System.ComponentModel.DisplayName("Bandwidth Percentage")]
        public double BandwidthPercentage
        {
            get { return _bwPercentage; }
            set
            {
                _bwPercentage = value;
                ParamsChanged = true;
                isValid();
                raise_PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("BandwidthPercentage"));

                UpdateFilterParameters();
            }
        }

        public override void ApplyChanges()
        {
            Dispatcher.Invoke(new System.Action(this.ApplyChangesFunc));
        }

        public override void ResetChanges()
        {
            Dispatcher.Invoke(new System.Action(this.ResetChangesFunc));
        }

        public override void isValid()
        {
            // Only a lower bound applies: 75 or 150 is valid, while 0 or -5 is not, and NaN fails
            // as well.
            if (BandwidthPercentage > 0)
                paramsValid = true;
            else
                paramsValid = false;
        }
    }
}
