using System.ComponentModel;

/// <summary>
/// Lets a property grid expand a ComponentSettings value into its parts.
/// </summary>
internal sealed class ComponentSettingsConverter : ExpandableObjectConverter
{
}
