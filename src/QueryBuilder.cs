/*
 * Fluent configuration over the object returned by the inherited Data(): each method writes one or
 * two settings there and returns the same builder so calls chain. Three methods wrap a caller's
 * delegate in a private holder and store a lambda expression that invokes it through the holder's
 * field.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;

internal sealed class QueryBuilder<TSource, TValue> : BindingTarget
{
  /// <summary>
  /// Replaces rather than appends: the registry is cleared before the names are added, and the
  /// argument check runs first, so a rejected call leaves the earlier names in place.
  /// </summary>
  public QueryBuilder<TSource, TValue> WithNames(params string[] relationshipNames)
  {
    // An empty array is rejected with the same ArgumentNullException as null.
    if (relationshipNames == null || relationshipNames.Length == 0)
      throw new ArgumentNullException(StringTable.Lookup(1354040743));
    this.Data().GetRegistry().Clear();
    this.Data().GetRegistry().AddRange(relationshipNames);
    this.Data().SetIsRequired(true);
    return this;
  }

  public QueryBuilder<TSource, TValue> SetCapacity(int offset)
  {
    this.Data().SetOrder(offset);
    return this;
  }

  /// <summary>
  /// Three settings change together: current becomes the index, pageSize becomes the rank, and the
  /// ignored flag is set.
  /// </summary>
  public QueryBuilder<TSource, TValue> SetRange(int current, int pageSize)
  {
    this.Data().SetIndex(current);
    this.Data().SetIsIgnored(true);
    this.Data().SetRank(pageSize);
    return this;
  }

  /// <summary>
  /// Same as SetFlag(true).
  /// </summary>
  public QueryBuilder<TSource, TValue> SetFlag()
  {
    this.Data().SetShouldSerialize(true);
    return this;
  }

  public QueryBuilder<TSource, TValue> SetFlag(bool value)
  {
    this.Data().SetShouldSerialize(value);
    return this;
  }

  public QueryBuilder<TSource, TValue> AddItem(TValue value)
  {
    this.Data().SetDefaultValue(value);
    this.Data().SetIsKey(true);
    return this;
  }

  /// <summary>
  /// Same two settings as AddItem, but the default value is a string rather than a TValue.
  /// </summary>
  public QueryBuilder<TSource, TValue> AddName(string value)
  {
    this.Data().SetDefaultValue(value);
    this.Data().SetIsKey(true);
    return this;
  }

  public QueryBuilder<TSource, TValue> SetConstant(TValue value)
  {
    this.Data().SetTag(value);
    this.Data().SetIsReadOnly(true);
    return this;
  }

  public QueryBuilder<TSource, TValue> WithConverter(ParameterBinder converter)
  {
    this.Data().SetHandler(converter);
    return this;
  }

  public QueryBuilder<TSource, TValue> WithConverter<TConverter>() where TConverter : ParameterBinder => this.WithConverter(ArrayFactory.CreateInstance<TConverter>());

  /// <summary>
  /// Builds an expression equivalent to p =&gt; holder.Selector(p) and stores it as the value
  /// expression; rule is not checked for null here.
  /// </summary>
  public QueryBuilder<TSource, TValue> AddSelector(Func<Context, TValue> rule)
  {
    ParameterExpression expression = Expression.Parameter(typeof (Context), StringTable.Lookup(1354040769));
    // The field is found by name, so renaming Selector makes GetField return null and
    // Expression.Field throw.
    this.Data().SetValueExpression(Expression.Lambda<Func<Context, TValue>>(Expression.Invoke(Expression.Field(Expression.Constant(new QueryBuilder<TSource, TValue>.SelectorHolder()
    {
        Selector = rule
    }, typeof(QueryBuilder<TSource, TValue>.SelectorHolder)), typeof(QueryBuilder<TSource, TValue>.SelectorHolder).GetField("Selector")), new Expression[1] { expression }), new ParameterExpression[1]
    {
      expression
    }));
    return this;
  }

  /// <summary>
  /// Same construction as AddSelector, over a TSource parameter and the NameSelector field, stored
  /// as the getter expression.
  /// </summary>
  public QueryBuilder<TSource, TValue> AddNameSelector(Func<TSource, string> rule)
  {
    ParameterExpression expression = Expression.Parameter(typeof (TSource), StringTable.Lookup(1354040769));
    this.Data().SetGetterExpression(Expression.Lambda<Func<TSource, string>>(Expression.Invoke(Expression.Field(Expression.Constant(new QueryBuilder<TSource, TValue>.NameSelectorHolder()
    {
        NameSelector = rule
    }, typeof(QueryBuilder<TSource, TValue>.NameSelectorHolder)), typeof(QueryBuilder<TSource, TValue>.NameSelectorHolder).GetField("NameSelector")), new Expression[1] { expression }), new ParameterExpression[1]
    {
      expression
    }));
    return this;
  }

  public QueryBuilder<TSource, TValue> EnableSorting()
  {
    this.Data().SetIsEnabled(true);
    return this;
  }

  /// <summary>
  /// Same construction over a string parameter and the Filter field, stored as the setter
  /// expression.
  /// </summary>
  public QueryBuilder<TSource, TValue> AddFilter(Func<string, bool> rule)
  {
    ParameterExpression expression = Expression.Parameter(typeof (string), StringTable.Lookup(1354040769));
    this.Data().SetSetterExpression(Expression.Lambda<Func<string, bool>>(Expression.Invoke(Expression.Field(Expression.Constant(new QueryBuilder<TSource, TValue>.FilterHolder()
    {
        Filter = rule
    }, typeof(QueryBuilder<TSource, TValue>.FilterHolder)), typeof(QueryBuilder<TSource, TValue>.FilterHolder).GetField("Filter")), new Expression[1] { expression }), new ParameterExpression[1]
    {
      expression
    }));
    return this;
  }

  /// <summary>
  /// Each holder keeps one delegate in a public field, which GetField's default lookup needs in
  /// order to find it.
  /// </summary>
  private sealed class SelectorHolder
  {
    public Func<Context, TValue> Selector;
  }

  private sealed class NameSelectorHolder
  {
    public Func<TSource, string> NameSelector;
  }

  private sealed class FilterHolder
  {
    public Func<string, bool> Filter;
  }
}
