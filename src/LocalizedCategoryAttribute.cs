/*
 * Category attribute whose display text is looked up by category name in the shared resources,
 * using the LocalizedStrings culture.
 */
using System;
using System.ComponentModel;

[AttributeUsage(AttributeTargets.All)]
internal sealed class LocalizedCategoryAttribute : CategoryAttribute
{
    protected override string GetLocalizedString(string value)
    {
        return LocalizedStrings.GetResourceManager().GetString(value, LocalizedStrings.GetCulture());
    }
}
