using System;

internal static class TypeMatcher
{
	/// <summary>
	/// Returns whether two types match structurally; num counts matched levels, so a higher score
	/// means a closer match. Two null types score 1 at once.
	/// </summary>
	public static bool MatchTypes(Type type, Type type2, out int num)
	{
		num = 0;
		if (type == null && type2 == null)
		{
			num = 1;
			return true;
		}
		// Two nulls are caught above, so here only one side is null.
		if (type == null || type2 == null)
		{
			return false;
		}
		// By-ref, pointer and array wrappers must appear on both sides; the match recurses into
		// element types and takes the inner score.
		if (type.IsByRef)
		{
			if (!type2.IsByRef)
			{
				return false;
			}
			return MatchTypes(type.GetElementType(), type2.GetElementType(), out num);
		}
		else
		{
			if (type2.IsByRef)
			{
				return false;
			}
			if (type.IsPointer)
			{
				if (!type2.IsPointer)
				{
					return false;
				}
				return MatchTypes(type.GetElementType(), type2.GetElementType(), out num);
			}
			else
			{
				if (type2.IsPointer)
				{
					return false;
				}
				if (type.IsArray)
				{
					if (!type2.IsArray)
					{
						return false;
					}
					// int[] and int[,] differ only by rank, so rank is compared before the element
					// types.
					if (type.GetArrayRank() != type2.GetArrayRank())
					{
						return false;
					}
					return MatchTypes(type.GetElementType(), type2.GetElementType(), out num);
				}
				else if (type2.IsArray)
				{
					return false;
				}
				else if (type.IsGenericType != type2.IsGenericType)
				{
					return false;
				}
				else
				{
					if (type.IsGenericType)
					{
						Type genericTypeDefinition;
						// An open definition has no definition of its own to fetch, so it is used
						// as it stands.
						if (type.IsGenericTypeDefinition)
						{
							genericTypeDefinition = type;
						}
						else
						{
							genericTypeDefinition = type.GetGenericTypeDefinition();
						}
						Type genericTypeDefinition2;
						if (type2.IsGenericTypeDefinition)
						{
							genericTypeDefinition2 = type2;
						}
						else
						{
							genericTypeDefinition2 = type2.GetGenericTypeDefinition();
						}
						if (genericTypeDefinition != genericTypeDefinition2)
						{
							return false;
						}
						Type[] genericArguments = type.GetGenericArguments();
						Type[] genericArguments2 = type2.GetGenericArguments();
						if (genericArguments.Length != genericArguments2.Length)
						{
							return false;
						}
						for (int k = 0; k < genericArguments.Length; k++)
						{
							int num2;
							// An argument that fails to match adds nothing but does not fail the
							// whole match, so List<int> and List<string> still match, with a lower
							// score.
							if (MatchTypes(genericArguments[k], genericArguments2[k], out num2))
							{
								num += num2;
							}
						}
					}
					else if (type != type2)
					{
						return false;
					}
					// Each generic or plain level adds one, e.g. List<int> against itself scores 1
					// + 1 = 2.
					num++;
					return true;
				}
			}
		}
	}
}
