/*
 * Supplies do-nothing defaults for each dynamic-object operation, taking the target as an extra
 * first argument. Every Try method returns false and sets any out result to null, and no member
 * names are listed. Subclasses override only the operations they support; a false return means
 * this forwarder did not handle the operation.
 */
#pragma warning disable
using System.Collections.Generic;
using System.Dynamic;
using System.Linq;

internal class DynamicForwarder<T0>
{
	/// <summary>
	/// Returns an empty sequence rather than null, so callers can enumerate it directly.
	/// </summary>
	public virtual IEnumerable<string> GetDynamicMemberNames(T0 v)
	{
		return Enumerable.Empty<string>();
	}

	public virtual bool TryBinaryOperation(T0 v, BinaryOperationBinder binder, object arg, out object result)
	{
		result = null;
		return false;
	}

	public virtual bool TryConvert(T0 v, ConvertBinder binder, out object result)
	{
		result = null;
		return false;
	}

	public virtual bool TryCreateInstance(T0 v, CreateInstanceBinder binder, object[] args, out object result)
	{
		result = null;
		return false;
	}

	public virtual bool TryDeleteIndex(T0 v, DeleteIndexBinder binder, object[] indexes)
	{
		return false;
	}

	public virtual bool TryDeleteMember(T0 v, DeleteMemberBinder binder)
	{
		return false;
	}

	public virtual bool TryGetIndex(T0 v, GetIndexBinder binder, object[] indexes, out object result)
	{
		result = null;
		return false;
	}

	public virtual bool TryGetMember(T0 v, GetMemberBinder binder, out object result)
	{
		result = null;
		return false;
	}

	public virtual bool TryInvoke(T0 v, InvokeBinder binder, object[] args, out object result)
	{
		result = null;
		return false;
	}

	public virtual bool TryInvokeMember(T0 v, InvokeMemberBinder binder, object[] args, out object result)
	{
		result = null;
		return false;
	}

	/// <summary>
	/// The set and delete hooks have no out value, so a false return alone reports that nothing was
	/// done.
	/// </summary>
	public virtual bool TrySetIndex(T0 v, SetIndexBinder binder, object[] indexes, object value)
	{
		return false;
	}

	public virtual bool TrySetMember(T0 v, SetMemberBinder binder, object value)
	{
		return false;
	}

	public virtual bool TryUnaryOperation(T0 v, UnaryOperationBinder binder, out object result)
	{
		result = null;
		return false;
	}
}
