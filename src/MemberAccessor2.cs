/*
 * Reads and writes one member given as MemberInfo, through delegates obtained from
 * DelegateFactory's provider. Each delegate is built on the first call to Read or Write and reused
 * after that. Any exception from building or invoking it is rethrown as a CodedException naming
 * the member and the target's type, with the original as inner exception.
 */
using System;
using System.Globalization;
using System.Reflection;

internal sealed class MemberAccessor2 : Accessor2 {
    private readonly MemberInfo member;

    private global::System.Func<object, object> getter;

    private global::System.Action<object, object> setter;

    public MemberAccessor2(MemberInfo member) {
        global::Guard.RequireNotNull(member, StringTable.Lookup(1354086520));
        this.member = member;
    }

    public void Write(object target, object value) {
        try {
            // A caller that only reads never builds a setter, and a caller that only writes never
            // builds a getter.
            if (this.setter == null) {
                this.setter = DelegateFactory.GetProvider().CreateMemberSetter<object>(this.member);
            }

            this.setter(target, value);
        }
        catch (global::System.Exception ex) {
            throw new CodedException(MessageFormatter.FormatWith(StringTable.Lookup(1354086505), CultureInfo.InvariantCulture, member.Name, target.GetType()), ex);
        }
    }

    public object Read(object target) {
        object result;
        try {
            if (this.getter == null) {
                this.getter = DelegateFactory.GetProvider().CreateMemberGetter<object>(this.member);
            }
            var instance = this.getter(target);
            result = instance;
        }
        catch (global::System.Exception ex) {
            throw new CodedException(MessageFormatter.FormatWith(StringTable.Lookup(1354086462), CultureInfo.InvariantCulture, member.Name, target.GetType()), ex);
        }

        return result;
    }
}
