/*
 * Maps a constructed generic type to a related generic type and a static factory method, both
 * closed over type arguments the caller supplies. A resolve call takes the source type's generic
 * definition name and finds the first table entry with that exact name. It loads the entry's
 * target type and methods type by name from the definition's assembly, then picks the first public
 * method that passes a DelegateCache filter. On any miss both outputs are null and the result is
 * false.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

[Payload(0)]
[Scope(1)]
internal static partial class GenericTypeResolver
{
	/// <summary>
	/// Table for definitions that take one type argument. Each entry holds a definition full name,
	/// a target type name and a methods type name, all read from StringTable when the class
	/// initialises. FirstOrDefault takes the first name match, so a later entry with the same
	/// definition name is never reached. The named target type needs exactly one type parameter, or
	/// MakeGenericType throws ArgumentException.
	/// </summary>
	private static readonly IList<GenericTypeResolver.ResolverEntry> SingleArgResolvers = new List<GenericTypeResolver.ResolverEntry>
	{
		new GenericTypeResolver.ResolverEntry(StringTable.Lookup(1354091734), StringTable.Lookup(1354091682), StringTable.Lookup(1354091629)),
		new GenericTypeResolver.ResolverEntry(StringTable.Lookup(1354091682), StringTable.Lookup(1354091682), StringTable.Lookup(1354091629)),
		new GenericTypeResolver.ResolverEntry(StringTable.Lookup(1354091582), StringTable.Lookup(1354091531), StringTable.Lookup(1354091991)),
		new GenericTypeResolver.ResolverEntry(StringTable.Lookup(1354091531), StringTable.Lookup(1354091531), StringTable.Lookup(1354091991)),
		new GenericTypeResolver.ResolverEntry(StringTable.Lookup(1354091937), StringTable.Lookup(1354091886), StringTable.Lookup(1354091834)),
		new GenericTypeResolver.ResolverEntry(StringTable.Lookup(1354091886), StringTable.Lookup(1354091886), StringTable.Lookup(1354091834)),
		new GenericTypeResolver.ResolverEntry(StringTable.Lookup(1354091780), StringTable.Lookup(1354091223), StringTable.Lookup(1354091165)),
		new GenericTypeResolver.ResolverEntry(StringTable.Lookup(1354091113), StringTable.Lookup(1354091113), StringTable.Lookup(1354091057)),
		new GenericTypeResolver.ResolverEntry(StringTable.Lookup(1354091223), StringTable.Lookup(1354091223), StringTable.Lookup(1354091165)),
		new GenericTypeResolver.ResolverEntry(StringTable.Lookup(1354091519), StringTable.Lookup(1354091519), StringTable.Lookup(1354091467))
	};

	/// <summary>
	/// Same layout as SingleArgResolvers, for definitions resolved with a key type and a value
	/// type; the target types and factory methods named here need two type parameters.
	/// </summary>
	private static readonly IList<GenericTypeResolver.ResolverEntry> PairArgResolvers = new List<GenericTypeResolver.ResolverEntry>
	{
		new GenericTypeResolver.ResolverEntry(StringTable.Lookup(1354091413), StringTable.Lookup(1354091359), StringTable.Lookup(1354091296)),
		new GenericTypeResolver.ResolverEntry(StringTable.Lookup(1354090735), StringTable.Lookup(1354090735), StringTable.Lookup(1354090670)),
		new GenericTypeResolver.ResolverEntry(StringTable.Lookup(1354091359), StringTable.Lookup(1354091359), StringTable.Lookup(1354091296))
	};

	/// <summary>
	/// On success, resolvedType is the target definition closed over argumentType, and accessor is
	/// built from the factory method closed over the same type. argumentType is never compared with
	/// the source type's own argument. A type that breaks the target's constraints makes
	/// MakeGenericType throw instead of returning false.
	/// </summary>
	internal static bool TryResolveSingleArg(Type sourceType, Type argumentType, [Payload(2)] [ParameterFlagAttribute2(true)] out Type resolvedType, [Payload(new byte[]
	{
		2,
		1
	})] [ParameterFlagAttribute2(true)] out ValueAccessor<object> accessor)
	{
		// A non-generic source type has no definition to look up, so it goes straight to the false
		// result.
		if (ReflectionHelper.IsGenericType(sourceType))
		{
			GenericTypeResolver.SingleNameFilter filter = new GenericTypeResolver.SingleNameFilter();
			Type genericTypeDefinition = sourceType.GetGenericTypeDefinition();
			// The comparison uses ordinary string equality, so it is exact and case-sensitive.
			filter.TargetDefinitionName = genericTypeDefinition.FullName;
			GenericTypeResolver.ResolverEntry entry = GenericTypeResolver.SingleArgResolvers.FirstOrDefault(new Func<GenericTypeResolver.ResolverEntry, bool>(filter.MatchesDefinitionName));
			if (entry != null)
			{
				// Both names are resolved only in the definition's assembly. Assembly.GetType
				// returns null for a name it cannot find, which falls through to the false result
				// instead of throwing.
				Type type = ReflectionHelper.GetAssembly(genericTypeDefinition).GetType(entry.TargetTypeName());
				Type type2 = ReflectionHelper.GetAssembly(genericTypeDefinition).GetType(entry.MethodsTypeName());
				if (type != null && type2 != null)
				{
					// The filter delegate is created on first use and kept in
					// DelegateCache.SingleArgFilter for later calls. When several public methods
					// qualify, the one taken depends on the order GetMethods reports them in.
					MethodInfo methodInfo = type2.GetMethods().FirstOrDefault(GenericTypeResolver.DelegateCache.SingleArgFilter ?? (GenericTypeResolver.DelegateCache.SingleArgFilter = new Func<MethodInfo, bool>(GenericTypeResolver.DelegateCache.Instance.IsSingleArgRangeFactory)));
					if (methodInfo != null)
					{
						resolvedType = type.MakeGenericType(new Type[]
						{
							argumentType
						});
						MethodInfo mi = methodInfo.MakeGenericMethod(new Type[]
						{
							argumentType
						});
						accessor = DelegateFactory.GetProvider().CreateMethodFactory(mi);
						return true;
					}
				}
			}
		}
		resolvedType = null;
		accessor = null;
		return false;
	}

	/// <summary>
	/// Two-argument form of TryResolveSingleArg. The target type and the factory method are both
	/// closed over keyType and then valueType, so their type parameters must be declared in that
	/// order.
	/// </summary>
	internal static bool TryResolvePairArg(Type sourceType, Type keyType, Type valueType, [ParameterFlagAttribute2(true)] [Payload(2)] out Type resolvedType, [Payload(new byte[]
	{
		2,
		1
	})] [ParameterFlagAttribute2(true)] out ValueAccessor<object> accessor)
	{
		if (ReflectionHelper.IsGenericType(sourceType))
		{
			GenericTypeResolver.PairNameFilter filter = new GenericTypeResolver.PairNameFilter();
			Type genericTypeDefinition = sourceType.GetGenericTypeDefinition();
			filter.PairDefinitionName = genericTypeDefinition.FullName;
			GenericTypeResolver.ResolverEntry entry = GenericTypeResolver.PairArgResolvers.FirstOrDefault(new Func<GenericTypeResolver.ResolverEntry, bool>(filter.MatchesDefinitionName));
			if (entry != null)
			{
				Type type = ReflectionHelper.GetAssembly(genericTypeDefinition).GetType(entry.TargetTypeName());
				Type type2 = ReflectionHelper.GetAssembly(genericTypeDefinition).GetType(entry.MethodsTypeName());
				if (type != null && type2 != null)
				{
					// Uses the two-type-parameter filter, cached in DelegateCache.PairArgFilter
					// the same way.
					MethodInfo methodInfo = type2.GetMethods().FirstOrDefault(GenericTypeResolver.DelegateCache.PairArgFilter ?? (GenericTypeResolver.DelegateCache.PairArgFilter = new Func<MethodInfo, bool>(GenericTypeResolver.DelegateCache.Instance.IsPairArgRangeFactory)));
					if (methodInfo != null)
					{
						resolvedType = type.MakeGenericType(new Type[]
						{
							keyType,
							valueType
						});
						MethodInfo mi = methodInfo.MakeGenericMethod(new Type[]
						{
							keyType,
							valueType
						});
						accessor = DelegateFactory.GetProvider().CreateMethodFactory(mi);
						return true;
					}
				}
			}
		}
		resolvedType = null;
		accessor = null;
		return false;
	}

	[Serializable]
	private sealed partial class DelegateCache
	{
        /// <summary>
        /// Filter delegates, null until a resolve method first needs one.
        /// </summary>
        [Payload(0)]
        public static Func<MethodInfo, bool> SingleArgFilter;
        [Payload(0)]
        public static Func<MethodInfo, bool> PairArgFilter;

        [Payload(0)]
        public static readonly GenericTypeResolver.DelegateCache Instance = new GenericTypeResolver.DelegateCache();

		/// <summary>
		/// The factory method takes the items as one sequence and has one type parameter for a
		/// list or set (IsSingleArgRangeFactory), two for a dictionary (IsPairArgRangeFactory).
		/// </summary>
		internal bool IsSingleArgRangeFactory(MethodInfo method)
		{
			return IsRangeFactory(method, 1);
		}

		internal bool IsPairArgRangeFactory(MethodInfo method)
		{
			return IsRangeFactory(method, 2);
		}

		/// <summary>
		/// Accepts only static generic method definitions that have exactly typeArguments type
		/// parameters and exactly one parameter built from IEnumerable&lt;&gt;. For example, static
		/// X&lt;T&gt; Build&lt;T&gt;(IEnumerable&lt;T&gt; items) passes with 1, while
		/// (IEnumerable&lt;T&gt;, IComparer&lt;T&gt;) fails the one-parameter rule. The element
		/// type inside IEnumerable&lt;&gt; is not checked.
		/// </summary>
		private static bool IsRangeFactory(MethodInfo method, int typeArguments)
		{
			if (!method.IsStatic || !method.IsGenericMethodDefinition || method.GetGenericArguments().Length != typeArguments)
			{
				return false;
			}
			ParameterInfo[] parameters = method.GetParameters();
			return parameters.Length == 1 && parameters[0].ParameterType.IsGenericType && parameters[0].ParameterType.GetGenericTypeDefinition() == typeof(IEnumerable<>);
		}
	}

	[Payload(0)]
	internal sealed partial class ResolverEntry
	{
		/// <summary>
		/// The setters are private overloads of the getters, so an entry's three names are fixed
		/// once it is constructed.
		/// </summary>
		public ResolverEntry(string definitionName, string targetTypeName, string methodsTypeName)
		{
			this.DefinitionName(definitionName);
			this.TargetTypeName(targetTypeName);
			this.MethodsTypeName(methodsTypeName);
		}

		private string definitionName;
		private string targetTypeName;
		private string methodsTypeName;

		public string DefinitionName() => definitionName;

		private void DefinitionName(string value) => definitionName = value;

		public string TargetTypeName() => targetTypeName;

		private void TargetTypeName(string value) => targetTypeName = value;

		public string MethodsTypeName() => methodsTypeName;

		private void MethodsTypeName(string value) => methodsTypeName = value;
	}

	private sealed partial class SingleNameFilter
	{
		[Payload(0)]
		public string TargetDefinitionName;

		/// <summary>
		/// Predicate state for FirstOrDefault; TargetDefinitionName must be set before the search
		/// runs.
		/// </summary>
		internal bool MatchesDefinitionName(GenericTypeResolver.ResolverEntry entry)
		{
			return entry.DefinitionName() == TargetDefinitionName;
		}
	}

	private sealed partial class PairNameFilter
	{
		[Payload(0)]
		public string PairDefinitionName;

		internal bool MatchesDefinitionName(GenericTypeResolver.ResolverEntry entry)
		{
			return entry.DefinitionName() == PairDefinitionName;
		}
	}
}
