/*
 * Holds the window size for moving-average smoothing. Setting it stores the value, marks the
 * change, recomputes validity, notifies listeners and triggers a filter update. The size must be
 * above 0 to be valid, and it starts at 0, so a new instance is invalid until a size is set.
 */
using System;
using System.Xml.Serialization;
using System.Windows;


using Fenlato.DSO.SystemFramework;

namespace Fenlato.DSO.DotNet.SystemFramework
{
    public class MovingAverageWindowSmoothingParameters : BaseFilterParams
    {
        public MovingAverageWindowSmoothingParameters() : base()
        {
            _windowSize = 0;
        }

        private int _windowSize;

        public int WindowSize
        {
            get
            {
                return _windowSize;
            }

            set
            {
                // Negative sizes are stored too and simply fail isValid.
                _windowSize = value;
                ParamsChanged = true;
                isValid();
                raise_PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("WindowSize"));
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
            paramsValid = (WindowSize > 0) ? true : false;
        }
    }
}
