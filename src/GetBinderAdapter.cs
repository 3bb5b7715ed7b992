using System;
using System.Dynamic;

/// <summary>
/// Presents an invoke-member operation as a get-member of the same name, so the member can be
/// fetched first and then invoked.
/// </summary>
internal sealed class GetBinderAdapter : GetMemberBinder
{
    internal GetBinderAdapter(InvokeMemberBinder binder) : base(binder.Name, binder.IgnoreCase)
    {
    }

    public override DynamicMetaObject FallbackGetMember(DynamicMetaObject target, DynamicMetaObject errorSuggestion)
    {
        if (errorSuggestion == null)
        {
            throw new NotSupportedException();
        }
        return errorSuggestion;
    }
}
