/*
 * Carries per-member settings as an attribute that can be placed once on a property, field or
 * parameter. Each setting is held in a nullable field, so code reading the internal fields can
 * tell a setting left unset (null) from one set explicitly to its zero value. The public
 * properties hide that difference by returning GetValueOrDefault. Name is given through the
 * constructor, and the source and target type and argument pairs are plain references stored as
 * they are passed in.
 */
using System;

[AttributeUsage(AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.Parameter, AllowMultiple = false)]
internal sealed class MetadataAttribute : Attribute
{
	/// <summary>
	/// Internal nullable backing fields; null marks a setting that has not been given a value.
	/// </summary>
	internal NullValueHandling? mode;

	internal OutputFormat? status;

	internal ReferenceLoopHandling? level;

	internal ObjectCreationHandling? policy;

	internal TypeNameHandling? options;

	internal bool? enabled;

	/// <summary>
	/// Backs the int property named Required, which is separate from the Behavior property of type
	/// Required.
	/// </summary>
	internal int? priority;

	internal Required? behavior;

	internal bool? hidden;

	internal ReferenceLoopHandling? tier;

	internal TypeNameHandling? extraOptions;

	private Type sourceType;

	private object[] sourceArguments;

	private Type targetType;

	private object[] targetArguments;

	/// <summary>
	/// Unlike the other settings, name is not wrapped in a nullable, and the constructor stores
	/// whatever it receives, including null.
	/// </summary>
	private string name;

	public MetadataAttribute(string name)
	{
		this.Name = name;
	}

	public Type SourceType
	{
		get
		{
			return this.sourceType;
		}
		set
		{
			this.sourceType = value;
		}
	}

	public object[] SourceArguments
	{
		get
		{
			return this.sourceArguments;
		}
		set
		{
			this.sourceArguments = value;
		}
	}

	public Type TargetType
	{
		get
		{
			return this.targetType;
		}
		set
		{
			this.targetType = value;
		}
	}

	public object[] TargetArguments
	{
		get
		{
			return this.targetArguments;
		}
		set
		{
			this.targetArguments = value;
		}
	}

	public NullValueHandling Mode
	{
		get
		{
			// An unset mode reads as the enum's zero value, the same result as explicitly setting
			// that value.
			return this.mode.GetValueOrDefault();
		}
		set
		{
			this.mode = value;
		}
	}

	public OutputFormat Status
	{
		get
		{
			return this.status.GetValueOrDefault();
		}
		set
		{
			this.status = value;
		}
	}

	public ReferenceLoopHandling Level
	{
		get
		{
			return this.level.GetValueOrDefault();
		}
		set
		{
			this.level = value;
		}
	}

	public ObjectCreationHandling Policy
	{
		get
		{
			return this.policy.GetValueOrDefault();
		}
		set
		{
			this.policy = value;
		}
	}

	public TypeNameHandling Options
	{
		get
		{
			return this.options.GetValueOrDefault();
		}
		set
		{
			this.options = value;
		}
	}

	public bool IsEnabled
	{
		get
		{
			return this.enabled.GetValueOrDefault();
		}
		set
		{
			this.enabled = value;
		}
	}

	public int Required
	{
		get
		{
			return this.priority.GetValueOrDefault();
		}
		set
		{
			this.priority = value;
		}
	}

	public Required Behavior
	{
		get
		{
			return this.behavior.GetValueOrDefault();
		}
		set
		{
			this.behavior = value;
		}
	}

	public string Name
	{
		get
		{
			return this.name;
		}
		set
		{
			this.name = value;
		}
	}

	/// <summary>
	/// Tier is a second ReferenceLoopHandling kept apart from Level; ExtraOptions likewise has its own field
	/// apart from Options.
	/// </summary>
	public ReferenceLoopHandling Tier
	{
		get
		{
			return this.tier.GetValueOrDefault();
		}
		set
		{
			this.tier = value;
		}
	}

	public TypeNameHandling ExtraOptions
	{
		get
		{
			return this.extraOptions.GetValueOrDefault();
		}
		set
		{
			this.extraOptions = value;
		}
	}

	public bool IsHidden
	{
		get
		{
			return this.hidden.GetValueOrDefault();
		}
		set
		{
			this.hidden = value;
		}
	}
}
