/*
 * Reads and writes members of dynamic objects by name through cached DLR call sites. Each property
 * name gets one get site and one set site, built on first use by the memoizers and reused on later
 * calls. The site binders wrap binders obtained from MemberBinderFactory. A result equal to
 * ConditionalThrowRewriter.ThrowMarker is treated as a failed access, which the Try methods report
 * as false. The accessor also carries a MemberCollection built from the underlying type and a
 * settable name transform kept for callers.
 */
using System;
using System.Dynamic;
using System.Runtime.CompilerServices;
using iSpindel_CalroVan;

internal sealed class DynamicMemberAccessor : ContainerContractBase
{
	private readonly MemberCollection context;

	private Func<string, string> transform;

	/// <summary>
	/// Keyed by property name, so repeated accesses to one name share a single call site and the
	/// binding rules it has cached.
	/// </summary>
	private readonly Memoizer<string, CallSite<Func<CallSite, object, object>>> getSites = new Memoizer<string, CallSite<Func<CallSite, object, object>>>(CreateGetSite);

	private readonly Memoizer<string, CallSite<Func<CallSite, object, object, object>>> setSites = new Memoizer<string, CallSite<Func<CallSite, object, object, object>>>(CreateSetSite);

	public DynamicMemberAccessor(Type type)
		: base(type)
	{
		Kind = DescriptorKind.Dynamic;
		context = new MemberCollection(GetUnderlyingType());
	}

	public MemberCollection GetContext()
	{
		return context;
	}

	public Func<string, string> GetTransform()
	{
		return transform;
	}

	public void SetTransform(Func<string, string> value)
	{
		transform = value;
	}

	private static CallSite<Func<CallSite, object, object>> CreateGetSite(string propertyName)
	{
		return CallSite<Func<CallSite, object, object>>.Create(new ForwardingGetMemberBinder((GetMemberBinder)MemberBinderFactory.Instance.GetMember(propertyName, typeof(MemberBinderFactory))));
	}

	private static CallSite<Func<CallSite, object, object, object>> CreateSetSite(string propertyName)
	{
		return CallSite<Func<CallSite, object, object, object>>.Create(new ForwardingSetMemberBinder((SetMemberBinder)MemberBinderFactory.Instance.SetMember(propertyName, typeof(MemberBinderFactory))));
	}

	internal bool TryGetValue(IDynamicMetaObjectProvider provider, string propertyName, out object value)
	{
		Guard.RequireNotNull(provider, StringTable.Lookup(1354086848));
		CallSite<Func<CallSite, object, object>> site = getSites.GetOrCreate(propertyName);
		object result = site.Target(site, provider);
		// This is a reference comparison against the marker object, so any other result, including
		// null, counts as a successful read.
		if (result != ConditionalThrowRewriter.ThrowMarker)
		{
			value = result;
			return true;
		}
		value = null;
		return false;
	}

	internal bool TrySetValue(IDynamicMetaObjectProvider provider, string propertyName, object value)
	{
		Guard.RequireNotNull(provider, StringTable.Lookup(1354086848));
		CallSite<Func<CallSite, object, object, object>> site = setSites.GetOrCreate(propertyName);
		return site.Target(site, provider, value) != ConditionalThrowRewriter.ThrowMarker;
	}
}
