/*
 * Holds DFE filter settings for a property editor: a manual-taps switch, a tap count, a tap
 * collection and a clock delay. Setters record the change, notify listeners and call
 * UpdateFilterParameters. Only NumberOfTaps also recomputes validity, which depends on the count
 * alone. Tap values live in a collection whose reference never changes, and ClearTaps empties it
 * on the Dispatcher thread.
 */
using System;
using System.Xml.Serialization;
using System.Windows;


using Fenlato.DSO.SystemFramework;


namespace Fenlato.DSO.DotNet.SystemFramework
{
    public class DFEParams : BaseFilterParams
    {
        /// <summary>
        /// Every setting starts at zero or false, so isValid reports invalid until NumberOfTaps is
        /// set above 0.
        /// </summary>
        public DFEParams() : base()
        {
            _taps = new ObservableCollectionPropertyItem<double>();
            _numberOfTaps = 0;
            _isPNQDoubled = false;
            _clockDelay = 0;

            _isManual = false;
        }

        private ObservableCollectionPropertyItem<double> _taps;
        private int _numberOfTaps;
        private bool _isPNQDoubled;
        private double _clockDelay;

        private bool _isManual;
        [System.ComponentModel.DataAnnotations.Display(Order = 0)]
        [System.ComponentModel.DisplayName("Use Manual Taps")]
        public bool IsManual
        {
            get
            {
                return _isManual;
            }
            set
            {
                _isManual = value;
                ParamsChanged = true;
                raise_PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("IsManual"));
                UpdateFilterParameters();
            }
        }


        [System.ComponentModel.DisplayName("Number of Taps")]
        [System.ComponentModel.DataAnnotations.Display(Order = 2)]
        public int NumberOfTaps
        {
            get { return _numberOfTaps; }
            set
            {
                // No lower bound is enforced: 0 or -2 is stored and marks the parameters invalid.
                // isValid runs before the notification, so paramsValid already matches the new
                // count when PropertyChanged is raised.
                ParamsChanged = true;
                _numberOfTaps = value;
                isValid();
                raise_PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("NumberOfTaps"));
                UpdateFilterParameters();
            }
        }
        [System.ComponentModel.DisplayName("Taps")]
        [System.ComponentModel.DataAnnotations.Display(Order = 3)]
        public ObservableCollectionPropertyItem<double> Taps
        {
            // There is only a getter, so callers edit the items of this one collection instead of
            // replacing it. Nothing here keeps its item count in step with NumberOfTaps.
            get { return _taps; }
        }

        [System.ComponentModel.DisplayName("Clock Delay")]
        [System.ComponentModel.DataAnnotations.Display(Order = 4)]
        public double ClockDelay
        {
            get
            {
                return _clockDelay;
            }
            set
            {
                _clockDelay = value;
                ParamsChanged = true;
                raise_PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("ClockDelay"));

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
            paramsValid = (NumberOfTaps > 0) ? true : false;
        }

        public virtual void ClearTaps()
        {
            // Runs on the Dispatcher thread. It empties the items and raises a Taps change, but
            // leaves NumberOfTaps, ParamsChanged and validity as they were.
            Dispatcher.Invoke(new System.Action(this.ClearTapsFunc));
        }
        private void ClearTapsFunc()
        {
            _taps.Clear();
            NotifyPropertyChanged("Taps");
        }
    }
}
