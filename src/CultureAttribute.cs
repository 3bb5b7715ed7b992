/*
 * Attribute that tags one property or field with a culture, which is resolved by name once and
 * then returned unchanged by GetCulture.
 */
using System;
using System.Globalization;

[AttributeUsage(AttributeTargets.Property | AttributeTargets.Field, AllowMultiple = false, Inherited = true)]
internal sealed class CultureAttribute : Attribute
{
    private CultureInfo culture;

    public CultureAttribute(string name)
    {
        // An unknown culture name makes GetCultureInfo throw, so a bad name fails when the
        // attribute is constructed.
        SetCulture(CultureInfo.GetCultureInfo(name));
    }

    public CultureInfo GetCulture()
    {
        return culture;
    }

    private void SetCulture(CultureInfo what)
    {
        culture = what;
    }
}
