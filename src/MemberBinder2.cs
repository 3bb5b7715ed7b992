/*
 * Uses reflection to build a name-keyed table of getter and setter delegates for a type's public
 * instance members, plus an optional instance creator. CreateFromMethod gets the delegates from
 * the shared provider. It records each member's underlying type and stores one binding per
 * requested name. Get, Set and GetMemberType then look the binding up by that name, and the
 * dictionary indexer throws for names that were never bound.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;

internal sealed class MemberBinder2
{
	private readonly ValueAccessor<object> creator;

	private readonly IDictionary<string, ValueBinding> members;

	private MemberBinder2(ValueAccessor<object> creator)
	{
		this.members = new Dictionary<string, ValueBinding>();
		this.creator = creator;
	}

	public ValueAccessor<object> GetInstance()
	{
		return this.creator;
	}

	public IDictionary<string, ValueBinding> GetAccessors()
	{
		return this.members;
	}

	public object Get(object target, string name)
	{
		return this.GetAccessors()[name].Converter()(target);
	}

	public void Set(object target, string name, object value)
	{
		this.GetAccessors()[name].Assigner()(target, value);
	}

	public Type GetMemberType(string name)
	{
		return this.GetAccessors()[name].TargetType();
	}

	public static MemberBinder2 Create(Type type, string[] memberNames)
	{
		return CreateFromMethod(type, null, memberNames);
	}

	public static MemberBinder2 CreateFromMethod(Type type, MethodBase method, string[] memberNames)
	{
		MemberAccessorFactory provider = DelegateFactory.GetProvider();
		ValueAccessor<object> instanceFactory = null;
		// An explicit method takes precedence as the creator. Otherwise a default constructor is
		// wrapped to ignore its arguments. If neither exists, the creator stays null.
		if (method != null)
		{
			instanceFactory = provider.CreateMethodFactory(method);
		}
		else if (ReflectionHelper3.HasDefaultConstructor(type, false))
		{
			Func<object> factory = provider.CreateDefaultFactory<object>(type);
			instanceFactory = args => factory();
		}
		MemberBinder2 binder = new MemberBinder2(instanceFactory);
		string[] array = memberNames;
		foreach (string text in array)
		{
			MemberInfo[] array2 = type.GetMember(text, BindingFlags.Instance | BindingFlags.Public);
			// A name must resolve to exactly one public instance member. Missing names and
			// overloaded method names both throw here.
			if (array2.Length != 1)
			{
				throw new ArgumentException(MessageFormatter.FormatWith(StringTable.Lookup(1354090793), CultureInfo.InvariantCulture, text));
			}
			MemberInfo member = array2.Single<MemberInfo>();
			ValueBinding item = new ValueBinding();
			MemberTypes memberType = ReflectionHelper.MemberType(member);
			switch (memberType)
			{
			case MemberTypes.Method:
			{
				MethodInfo methodInfo = (MethodInfo)member;
				if (!methodInfo.IsPublic)
				{
					break;
				}
				ParameterInfo[] parameters = methodInfo.GetParameters();
				// A parameterless method with a return value becomes the getter. A void method
				// with one parameter becomes the setter. Any other signature is bound with
				// neither, yet its binding is still stored.
				if (parameters.Length == 0 && methodInfo.ReturnType != typeof(void))
				{
					InvokerDelegate<object, object> getterCall = provider.CreateMethodCall<object>(methodInfo);
					item.Converter(target => getterCall(target));
				}
				else if (parameters.Length == 1 && methodInfo.ReturnType == typeof(void))
				{
					InvokerDelegate<object, object> setterCall = provider.CreateMethodCall<object>(methodInfo);
					item.Assigner((target, arg) => setterCall(target, arg));
				}
				break;
			}
			case MemberTypes.Field:
			case MemberTypes.Property:
			{
				// Fields and properties get a getter and a setter only where they can be read or
				// written, so a read-only property ends up with a getter alone.
				if (ReflectionHelper3.CanReadMemberValue(member, false))
				{
					item.Converter(provider.CreateMemberGetter<object>(member));
				}
				if (ReflectionHelper3.CanSetMemberValue(member, false, false))
				{
					item.Assigner(provider.CreateMemberSetter<object>(member));
				}
				break;
			}
			default:
				// Other member kinds, such as events or nested types, are rejected with an
				// exception.
				throw new ArgumentException(MessageFormatter.FormatWith(StringTable.Lookup(1354102517), CultureInfo.InvariantCulture, ReflectionHelper.MemberType(member), member.Name));
			}
			item.TargetType(ReflectionHelper3.GetMemberUnderlyingType(member));
			// The indexer overwrites, so a name repeated in memberNames keeps the last binding
			// built for it.
			binder.GetAccessors()[text] = item;
		}
		return binder;
	}
}
