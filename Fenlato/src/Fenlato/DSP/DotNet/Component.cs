/*
 * Wraps a native component linked into its parent circuit's native circuit, and raises
 * PropertyChanged on name changes. renameComponent enforces unique names across the parent circuit
 * and any reference circuit, and it reports the outcome as a message string instead of throwing.
 */
using System.ComponentModel;

namespace Fenlato.DSP.DotNet
{
    public partial class Component : INotifyPropertyChanged
    {
        unsafe Fenlato.DSP.Component* _nativeComponent;

        public Circuit ParentCircuit;
        public Circuit ReferenceCircuit;

        public bool IsFromDifferentCircuit;

        unsafe public Component(Circuit parent)
        {
            ReferenceCircuit = null;
            IsFromDifferentCircuit = false;
            _nativeComponent = null;
            // The native component is connected only if this allocation returned non-null;
            // otherwise it stays null.
            var tempComponent = (Fenlato.DSP.Component*)Module1.@new(168UL);
            if (tempComponent != null)
                _nativeComponent = Module1.ConnectComponent(tempComponent, parent.GetNativeCircuit(), null);
            ParentCircuit = parent;
        }

        /// <summary>
        /// This constructor leaves both the native component and ParentCircuit null, so
        /// renameComponent would fail on it.
        /// </summary>
        unsafe public Component()
        {
            ReferenceCircuit = null;
            IsFromDifferentCircuit = false;
            _nativeComponent = null;
        }

        private string _name;
        public string Name
        {
            get { return _name; }
            set
            {
                // The event fires on every assignment, even when the name is unchanged.
                _name = value;
                raise_PropertyChanged(this, new PropertyChangedEventArgs("Name"));
            }
        }

        unsafe public Fenlato.DSP.Component* getNativeComponent()
        {
            return _nativeComponent;
        }

        public string renameComponent(string newName)
        {
            // An empty name is rejected; null is not equal to "" and goes on to the duplicate
            // checks.
            if (newName == "")
                return "Please enter the new component name";
            else
            {
                foreach (var component in ParentCircuit.Components)
                {
                    // Skipping this instance by reference lets a component keep its own name:
                    // renaming R1 to R1 succeeds.
                    if (component != this && component.Name == newName)
                        return "There exists another component in the circuit with the same name";
                }

                // The reference circuit is checked only when it is set, with the same
                // self-exclusion rule.
                if (ReferenceCircuit != null)
                {
                    foreach (var component in ReferenceCircuit.Components)
                    {
                        if (component != this && component.Name == newName)
                            return "There exists another component in the circuit with the same name";
                    }
                }

                this.Name = newName;
                return "Component has been renamed successfully";
            }
        }

        public virtual event PropertyChangedEventHandler PropertyChanged;

        protected virtual void raise_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                handler(sender, e);
            }
        }
    }
}
