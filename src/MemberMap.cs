/*
 * Holds the settings for one mapped member as plain get/set pairs over private fields; nothing is
 * validated or derived. Only the member itself is set in the constructor, and it cannot be changed
 * afterwards. Until a setter runs, flags read false, order reads 0, index and rank read -1, and
 * the handler, default value, tag and expressions read null. Each instance builds its own name
 * collection and TypeHandler, so no two maps share them.
 */
using System.Linq.Expressions;
using System.Reflection;

internal sealed class MemberMap
{
	/// <summary>
	/// The member is the only value taken at construction; every other setting is left to the
	/// setters.
	/// </summary>
	public MemberMap(MemberInfo _memberInfo)
	{
		this.SetMember(_memberInfo);
	}

	public MemberInfo GetMember()
	{
		MemberMap map = this;
		MemberInfo result = map.member;
		return result;
	}

	/// <summary>
	/// Private, so the member stays fixed once the constructor has run.
	/// </summary>
	private void SetMember(MemberInfo value)
	{
		this.member = value;
	}

	/// <summary>
	/// There is no setter; callers change the collection through the returned reference.
	/// </summary>
	public MemberNameCollection GetRegistry()
	{
		MemberMap map = this;
		MemberNameCollection result = map.registry;
		return result;
	}

	public int GetOrder()
	{
		MemberMap map = this;
		int result = map.order;
		return result;
	}

	public void SetOrder(int value)
	{
		this.order = value;
	}

	public bool GetIsRequired()
	{
		MemberMap map = this;
		bool result = map.isRequired;
		return result;
	}

	public void SetIsRequired(bool value)
	{
		this.isRequired = value;
	}

	public int GetIndex()
	{
		MemberMap map = this;
		int result = map.index;
		return result;
	}

	public void SetIndex(int value)
	{
		this.index = value;
	}

	public int GetRank()
	{
		MemberMap map = this;
		int result = map.rank;
		return result;
	}

	public void SetRank(int value)
	{
		this.rank = value;
	}

	public bool GetIsIgnored()
	{
		MemberMap map = this;
		bool result = map.isIgnored;
		return result;
	}

	public void SetIsIgnored(bool value)
	{
		this.isIgnored = value;
	}

	/// <summary>
	/// Reads null until SetHandler runs; nothing here fills it from a HandlerRegistry.
	/// </summary>
	public ParameterBinder GetHandler()
	{
		MemberMap map = this;
		ParameterBinder result = map.handler;
		return result;
	}

	public void SetHandler(ParameterBinder value)
	{
		this.handler = value;
	}

	public TypeHandler GetOptions()
	{
		MemberMap map = this;
		TypeHandler result = map.options;
		return result;
	}

	public void SetOptions(TypeHandler value)
	{
		this.options = value;
	}

	public bool GetShouldSerialize()
	{
		MemberMap map = this;
		bool result = map.shouldSerialize;
		return result;
	}

	public void SetShouldSerialize(bool value)
	{
		this.shouldSerialize = value;
	}

	/// <summary>
	/// Reads null until set; a value-type default is stored boxed.
	/// </summary>
	public object GetDefaultValue()
	{
		MemberMap map = this;
		object result = map.defaultValue;
		return result;
	}

	public void SetDefaultValue(object value)
	{
		this.defaultValue = value;
	}

	public bool GetIsKey()
	{
		MemberMap map = this;
		bool result = map.isKey;
		return result;
	}

	public void SetIsKey(bool value)
	{
		this.isKey = value;
	}

	public object GetTag()
	{
		MemberMap map = this;
		object result = map.tag;
		return result;
	}

	public void SetTag(object value)
	{
		this.tag = value;
	}

	public bool GetIsReadOnly()
	{
		MemberMap map = this;
		bool result = map.isReadOnly;
		return result;
	}

	public void SetIsReadOnly(bool value)
	{
		this.isReadOnly = value;
	}

	public Expression GetValueExpression()
	{
		MemberMap map = this;
		Expression result = map.valueExpression;
		return result;
	}

	public void SetValueExpression(Expression value)
	{
		this.valueExpression = value;
	}

	public Expression GetGetterExpression()
	{
		MemberMap map = this;
		Expression result = map.getterExpression;
		return result;
	}

	public void SetGetterExpression(Expression value)
	{
		this.getterExpression = value;
	}

	public Expression GetSetterExpression()
	{
		MemberMap map = this;
		Expression result = map.setterExpression;
		return result;
	}

	public void SetSetterExpression(Expression value)
	{
		this.setterExpression = value;
	}

	public bool GetIsEnabled()
	{
		MemberMap map = this;
		bool result = map.isEnabled;
		return result;
	}

	public void SetIsEnabled(bool value)
	{
		this.isEnabled = value;
	}

	private MemberInfo member;

	/// <summary>
	/// Created per instance and never replaced.
	/// </summary>
	private readonly MemberNameCollection registry = new MemberNameCollection();

	private int order;

	private bool isRequired;

	/// <summary>
	/// -1 until SetIndex runs, which tells it apart from a real index 0.
	/// </summary>
	private int index = -1;

	/// <summary>
	/// Also -1 until set, the same as index.
	/// </summary>
	private int rank = -1;

	private bool isIgnored;

	private ParameterBinder handler;

	/// <summary>
	/// Each map gets its own TypeHandler, so changing one map's options does not affect another
	/// map.
	/// </summary>
	private TypeHandler options = new TypeHandler();

	private bool shouldSerialize;

	private object defaultValue;

	private bool isKey;

	private object tag;

	private bool isReadOnly;

	/// <summary>
	/// The three expressions stay null until their setters run; nothing in this type builds them.
	/// </summary>
	private Expression valueExpression;

	private Expression getterExpression;

	private Expression setterExpression;

	/// <summary>
	/// False until SetIsEnabled(true) is called.
	/// </summary>
	private bool isEnabled;
}
