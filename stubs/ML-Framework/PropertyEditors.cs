// Replacement for the property-editor types of the maker's ML WPF UI framework (assembly ML-Framework),
// with only what this project names: BaseFilterParams' [Editor] attribute marks its brush with them.
namespace ML
{
    /// <summary>Marks a type as an editor the property grid can use for a property's value.</summary>
    public interface IPropertyEditor
    {
    }

    /// <summary>The editor for a solid-colour brush property.</summary>
    public class SolidBrushEditor : IPropertyEditor
    {
    }
}
