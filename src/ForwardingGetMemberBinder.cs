using System.Dynamic;

/// <summary>
/// Binds GetMember through the original binder, with a throwing failure turned into
/// ConditionalThrowRewriter's marker, so a missing member can be told from a null one.
/// </summary>
internal sealed class ForwardingGetMemberBinder : GetMemberBinder
{
    private readonly GetMemberBinder innerBinder;

    public ForwardingGetMemberBinder(GetMemberBinder innerBinder) : base(innerBinder.Name, innerBinder.IgnoreCase)
    {
        this.innerBinder = innerBinder;
    }

    public override DynamicMetaObject FallbackGetMember(DynamicMetaObject target, DynamicMetaObject errorSuggestion)
    {
        DynamicMetaObject original = innerBinder.Bind(target, CollectionHelper.EmptyArray<DynamicMetaObject>());
        return new DynamicMetaObject(new ConditionalThrowRewriter().Visit(original.Expression), original.Restrictions);
    }
}
