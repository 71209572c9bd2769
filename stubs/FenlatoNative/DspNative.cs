// Stand-in for the native S-parameter side behind Fenlato's Fenlato.DSP.DotNet wrappers
// (SParamSetup, Circuit, Component, SParamStateMachine, SParamDataSource): their native structs
// and the live half of Module1. A circuit keeps its components in order, as the wrapper does.
namespace Fenlato.DSP
{
    /// <summary>The S-parameter setup: the circuits created in it.</summary>
    public unsafe struct SParam
    {
        internal int CircuitCount;
    }

    /// <summary>A circuit: its setup and its components, in order.</summary>
    public unsafe struct Circuit
    {
        internal SParam* Parent;
        internal int ComponentCount;
        internal Component** Components;
    }

    /// <summary>A component of a circuit, and the circuit it refers to, if any.</summary>
    public unsafe struct Component
    {
        internal Circuit* Parent, Reference;
    }

    public struct SParamStateMachine
    {
        internal int State;
    }

    public struct SParamDataSource
    {
        internal int Count;
    }
}

internal unsafe partial class Module1
{
    internal static Fenlato.DSP.SParam* CreateSParam()
    {
        return (Fenlato.DSP.SParam*)@new((ulong)sizeof(Fenlato.DSP.SParam));
    }

    internal static Fenlato.DSP.Circuit* CreateCircuit(Fenlato.DSP.SParam* sparam)
    {
        var circuit = (Fenlato.DSP.Circuit*)@new((ulong)sizeof(Fenlato.DSP.Circuit));
        circuit->Parent = sparam;
        sparam->CircuitCount++;
        return circuit;
    }

    /// <summary>Frees the circuit's component list; the caller then deletes the circuit itself.</summary>
    internal static void ReleaseCircuit(Fenlato.DSP.Circuit* circuit)
    {
        FreeBlock(circuit->Components);
        circuit->Components = null;
        circuit->ComponentCount = 0;
        circuit->Parent->CircuitCount--;
    }

    /// <summary>Sets up component in circuit, as its last component, and returns it.</summary>
    internal static Fenlato.DSP.Component* ConnectComponent(Fenlato.DSP.Component* component, Fenlato.DSP.Circuit* circuit, Fenlato.DSP.Circuit* reference)
    {
        component->Parent = circuit;
        component->Reference = reference;
        var components = (Fenlato.DSP.Component**)@new((ulong)((circuit->ComponentCount + 1) * sizeof(System.IntPtr)));
        for (int i = 0; i < circuit->ComponentCount; i++)
            components[i] = circuit->Components[i];
        components[circuit->ComponentCount++] = component;
        FreeBlock(circuit->Components);
        circuit->Components = components;
        return component;
    }

    /// <summary>Swaps the component at index with its right (or left) neighbour (shiftPositions).</summary>
    internal static void ShiftPositions(Fenlato.DSP.Circuit* circuit, int index, bool shiftRight)
    {
        int other = shiftRight ? index + 1 : index - 1;
        if (other < 0 || other >= circuit->ComponentCount || index >= circuit->ComponentCount)
            return;
        var component = circuit->Components[index];
        circuit->Components[index] = circuit->Components[other];
        circuit->Components[other] = component;
    }
}
