/*
 * Holds descriptive and editor settings for an attribute that may be placed once on a class or
 * interface. The four flag-like settings sit in nullable internal fields, so other code can tell
 * an unset value from one set to false or to the default. The public getters turn an unset value
 * into the type's default.
 */
using System;

[AttributeUsage(AttributeTargets.Class | AttributeTargets.Interface, AllowMultiple = false)]
internal abstract class AttributeBase : Attribute
{
	private string title;

	private string category;

	private string description;

	private Type sourceType;

	private object[] sourceArguments;

	/// <summary>
	/// Cached editor built from EditorType and EditorArguments; setting either of them resets it to
	/// null so it is rebuilt for the new values.
	/// </summary>
	private StringTransform editorHost;

	/// <summary>
	/// Null means never set; IsVisible then reports false.
	/// </summary>
	internal bool? visibleFlag;

	internal bool? enabledFlag;

	/// <summary>
	/// Backing store for the Required property; null means unset, and Required then returns the
	/// enum's default value.
	/// </summary>
	internal ReferenceLoopHandling? priority;

	internal TypeNameHandling? scope;

	private Type editorType;

	private object[] editorArguments;

	public string Title
	{
		get
		{
			return this.title;
		}
		set
		{
			this.title = value;
		}
	}

	public string Category
	{
		get
		{
			return this.category;
		}
		set
		{
			this.category = value;
		}
	}

	public string Description
	{
		get
		{
			return this.description;
		}
		set
		{
			this.description = value;
		}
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

	public Type EditorType
	{
		get
		{
			return this.editorType;
		}
		set
		{
			this.editorType = value;
			this.SetEditorHost(null);
		}
	}

	public object[] EditorArguments
	{
		get
		{
			return this.editorArguments;
		}
		set
		{
			this.editorArguments = value;
			this.SetEditorHost(null);
		}
	}

	internal StringTransform GetEditorHost()
	{
		return this.editorHost;
	}

	internal void SetEditorHost(StringTransform value)
	{
		this.editorHost = value;
	}

	public bool IsVisible
	{
		get
		{
			return this.visibleFlag.GetValueOrDefault();
		}
		set
		{
			this.visibleFlag = new bool?(value);
		}
	}

	public bool IsEnabled
	{
		get
		{
			return this.enabledFlag.GetValueOrDefault();
		}
		set
		{
			this.enabledFlag = new bool?(value);
		}
	}

	public ReferenceLoopHandling Required
	{
		get
		{
			return this.priority.GetValueOrDefault();
		}
		set
		{
			this.priority = new ReferenceLoopHandling?(value);
		}
	}

	public TypeNameHandling Scope
	{
		get
		{
			return this.scope.GetValueOrDefault();
		}
		set
		{
			this.scope = new TypeNameHandling?(value);
		}
	}

	protected AttributeBase()
	{
	}

	protected AttributeBase(string title)
	{
		this.Title = title;
	}
}
