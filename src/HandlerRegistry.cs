/*
 * Maps each Type to the ParameterBinder that handles it; the constructor fills the map with
 * built-in defaults. ResolveHandler first tries an exact lookup. On a miss, it builds a binder for
 * enums, Nullable<>, arrays and several generic collection shapes, and stores that binder in the
 * map. Types that fit none of these get an uncached ErrorBinder (non-generic enumerables) or
 * BaseConverter. GetMemberHandler lets a MemberConverterAttribute override this choice by type.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reflection;

internal sealed class HandlerRegistry
{
	public HandlerRegistry()
	{
		this.RegisterDefaults();
	}

	public void Register(Type type, ParameterBinder handler)
	{
		if (type == null)
		{
			throw new ArgumentNullException(StringTable.Lookup(1354053363));
		}
		if (handler == null)
		{
			throw new ArgumentNullException(StringTable.Lookup(1354053350));
		}
		// The indexer replaces any handler already stored for the type, so a later Register
		// overrides a default.
		this.handlers[type] = handler;
	}

	public void Register<T>(ParameterBinder handler)
	{
		if (handler == null)
		{
			throw new ArgumentNullException(StringTable.Lookup(1354053337));
		}
		this.handlers[typeof(T)] = handler;
	}

	public void Unregister(Type type)
	{
		if (type == null)
		{
			throw new ArgumentNullException(StringTable.Lookup(1354053324));
		}
		// Removing a type with no handler does nothing.
		this.handlers.Remove(type);
	}

	public void Unregister<T>()
	{
		this.Unregister(typeof(T));
	}

	public ParameterBinder ResolveHandler(Type type)
	{
		if (type == null)
		{
			throw new ArgumentNullException(StringTable.Lookup(1354053319));
		}
		ParameterBinder handler;
		if (this.handlers.TryGetValue(type, out handler))
		{
			return handler;
		}
		if (typeof(Enum).IsAssignableFrom(type))
		{
			// Stores the new binder, then recurses; the second call finds it in the map and
			// returns it, so later calls skip building.
			this.Register(type, new EnumStringConverter(type));
			return this.ResolveHandler(type);
		}
		// A non-generic type gets null here, so none of the open-generic comparisons below can
		// match it.
		Type definition = type.IsGenericType ? type.GetGenericTypeDefinition() : null;
		if (definition == typeof(Nullable<>))
		{
			// NullableHandler is given this registry along with the type.
			this.Register(type, new NullableHandler(type, this));
			return this.ResolveHandler(type);
		}
		if (type.IsArray)
		{
			this.Register(type, new ArrayValueConverter());
			return this.ResolveHandler(type);
		}
		// The order of these checks matters. For example, List<int> implements IEnumerable, but
		// the List<> branch catches it before the IEnumerable check below.
		if (definition == typeof(Dictionary<,>) || definition == typeof(IDictionary<,>))
		{
			this.Register(type, new DictionaryHandler());
			return this.ResolveHandler(type);
		}
		if (definition == typeof(List<>) || definition == typeof(Collection<>))
		{
			this.Register(type, new ListHandler());
			return this.ResolveHandler(type);
		}
		if (definition == typeof(IList<>) || definition == typeof(ICollection<>) || definition == typeof(IEnumerable<>))
		{
			this.Register(type, new ListValueConverter());
			return this.ResolveHandler(type);
		}
		// This check is reached only after the exact lookup. string is IEnumerable, but it is
		// registered in the defaults and never gets here. HashSet<int> matches no branch above and
		// lands here. A new ErrorBinder is returned on each call and is not stored.
		if (typeof(IEnumerable).IsAssignableFrom(type))
		{
			return new ErrorBinder();
		}
		// BaseConverter is also created fresh on each call and is not stored.
		return new BaseConverter();
	}

	public ParameterBinder GetMemberHandler(MemberInfo member)
	{
		// A converter named in a MemberConverterAttribute on the member takes priority over one chosen by
		// type.
		MemberConverterAttribute attribute = member.GetCustomAttribute<MemberConverterAttribute>();
		if (attribute != null)
		{
			return attribute.GetConverter();
		}
		// Falls back to a lookup by the member's type, which may add a new entry to the map.
		return this.ResolveHandler(ReflectionHelper2.GetMemberType(member));
	}

	public ParameterBinder GetHandler<T>()
	{
		return this.ResolveHandler(typeof(T));
	}

	private void RegisterDefaults()
	{
		this.Register(typeof(System.Numerics.BigInteger), new BigIntegerConverter());
		this.Register(typeof(bool), new BooleanParser());
		this.Register(typeof(byte), new ByteParser());
		// Because byte[] has its own entry, it resolves to this hex converter and never reaches
		// the array branch in ResolveHandler.
		this.Register(typeof(byte[]), new BinaryStringConverter(BinaryEncoding.Hexadecimal | BinaryEncoding.HexInclude0x));
		this.Register(typeof(char), new CharParser());
		this.Register(typeof(DateTime), new DateTimeParser());
		this.Register(typeof(DateTimeOffset), new DateTimeOffsetParser());
		this.Register(typeof(decimal), new DecimalParser());
		this.Register(typeof(double), new DoubleParser());
		this.Register(typeof(float), new SingleParser());
		this.Register(typeof(Guid), new GuidConverter());
		this.Register(typeof(short), new Int16Parser());
		this.Register(typeof(int), new Int32Handler());
		this.Register(typeof(long), new LongStringConverter());
		this.Register(typeof(sbyte), new iSpindel_CalroVan.SByteStringConverter());
		this.Register(typeof(string), new StringHandler());
		this.Register(typeof(TimeSpan), new TimeSpanParser());
		this.Register(typeof(Type), new TypeNameConverter());
		this.Register(typeof(ushort), new UInt16Parser());
		this.Register(typeof(uint), new UnsignedIntParser());
		this.Register(typeof(ulong), new UInt64Parser());
		// These exact non-generic interface types resolve here; other non-generic enumerables get
		// ErrorBinder.
		this.Register(typeof(System.Collections.IList), new ValueConverter());
		this.Register(typeof(System.Collections.ICollection), new ValueConverter());
		this.Register(typeof(System.Collections.IEnumerable), new ValueConverter());
		this.Register(typeof(System.Collections.IDictionary), new DictionaryConverter());
	}

	private readonly Dictionary<Type, ParameterBinder> handlers = new Dictionary<Type, ParameterBinder>();
}
