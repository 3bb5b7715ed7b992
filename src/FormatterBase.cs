/*
 * Base for formatters that keep their own format, number, width, style color and null text, and
 * fall back to the host document where a value is unset. A null format or a NaN number counts as
 * unset. GetPropertyCount combines the values of public non-indexer instance properties into one
 * hash through HashHelper.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;

internal abstract partial class FormatterBase : EventHostBase, IChartOwner
{
    private string format;
    private double numericValue;
    private double maximumWidth;
    private object value;
    private ArgbColor styleProvider;
    private string nullText;

    protected FormatterBase()
    {
        SetFormat(null);
        // NaN is the unset marker; because NaN never equals itself, ResolveNumericValue tests it
        // with double.IsNaN.
        SetNumericValue(double.NaN);
        SetMaximumWidth(400d);
        SetStyleProvider(NamedColors.NearTransparentBlack);
    }

    public string GetFormat()
    {
        return format;
    }

    public void SetFormat(string value)
    {
        format = value;
    }

    public double GetNumericValue()
    {
        return numericValue;
    }

    public void SetNumericValue(double value)
    {
        numericValue = value;
    }

    public double GetMaximumWidth()
    {
        return maximumWidth;
    }

    public void SetMaximumWidth(double value)
    {
        maximumWidth = value;
    }

    public Document2 GetHost()
    {
        // The parent is cast directly, so a parent of another type throws InvalidCastException. A
        // null parent gives null, and GetCulture then falls back to the current culture.
        return (Document2)GetParent();
    }

    public object GetValue()
    {
        return value;
    }

    public void SetValue(object value)
    {
        this.value = value;
    }

    public ArgbColor GetStyleProvider()
    {
        return styleProvider;
    }

    public void SetStyleProvider(ArgbColor value)
    {
        styleProvider = value;
    }

    public string GetNullText()
    {
        return nullText;
    }

    public void SetNullText(string value)
    {
        nullText = value;
    }

    protected internal string ResolveFormat()
    {
        return GetFormat() ?? GetHost().GetDefaultFormat();
    }

    protected internal double ResolveNumericValue()
    {
        if (double.IsNaN(GetNumericValue()))
        {
            return GetHost().GetDefaultNumericValue();
        }
        return GetNumericValue();
    }

    protected internal double GetWidth()
    {
        return GetMaximumWidth();
    }

    protected internal ArgbColor CreateStyle()
    {
        return GetStyleProvider().ReplaceIfWhite(GetHost().GetTextColor());
    }

    protected CultureInfo GetCulture()
    {
        if (GetHost() == null)
        {
            return CultureInfo.CurrentCulture;
        }
        return GetHost().GetCulture();
    }

    /// <summary>
    /// Despite the name, the result is a hash of property values, not a count. Properties come from
    /// the runtime type by reflection, so subclass properties are included and every getter runs on
    /// each call.
    /// </summary>
    public virtual int GetPropertyCount()
    {
        IEnumerable<PropertyInfo> properties = GetType().GetRuntimeProperties();
        Func<PropertyInfo, bool> filter = PropertyFilterCache.CachedFilter;
        // The filter delegate is stored in a static field on first use. Two threads racing here
        // would both store an equal delegate.
        if (filter == null)
        {
            filter = PropertyFilterCache.Instance.IsIncluded;
            PropertyFilterCache.CachedFilter = filter;
        }
        return HashHelper.Combine(properties.Where(filter).Select<PropertyInfo, object>(GetPropertyValue));
    }

    private object GetPropertyValue(PropertyInfo property)
    {
        return property.GetValue(this, null);
    }

    private sealed partial class PropertyFilterCache
    {
        public static Func<PropertyInfo, bool> CachedFilter;
        public static readonly PropertyFilterCache Instance = new PropertyFilterCache();

        /// <summary>Public instance properties that are not indexers.</summary>
        public bool IsIncluded(PropertyInfo property)
        {
            MethodInfo getter = property.GetMethod;
            // Indexers are left out because they need arguments to be read, and non-public or
            // static getters are skipped.
            return getter != null && getter.IsPublic && !getter.IsStatic && property.GetIndexParameters().Length == 0;
        }
    }
}
