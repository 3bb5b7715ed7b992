/*
 * Supplies a delegate that, on each call, builds an ExpandoObject from the reader's current
 * record, mapping every column name to its field text.
 */
using System;
using System.Collections.Generic;
using System.Dynamic;

internal sealed class ExpandoRecordFactory : ExpressionBuilderBase
{
	public ExpandoRecordFactory(BindingEvaluator reader) : base(reader)
	{
	}

	protected override Delegate CreateDelegate(Type type)
	{
		Func<object> factory = new Func<object>(this.BuildExpandoObject);
		return factory;
	}

	protected object BuildExpandoObject()
	{
		ExpandoObject record = new ExpandoObject();
		IDictionary<string, object> fields = record;
		// With a header, each name comes from the header entry passed through the configured
		// formatter together with its column index.
		if (this.GetReader().GetContext().headerRecord != null)
		{
			for (int index = 0; index < this.GetReader().GetContext().headerRecord.Length; index++)
			{
				string name = this.GetReader().GetContext().headerRecord[index];
				name = this.GetReader().GetConfiguration().GetPropertyNameFormatter().Invoke(name, index);
				string field;
				this.GetReader().TryGetField<string>(index, out field);
				// ExpandoObject rejects duplicate keys with ArgumentException, so two columns
				// whose formatted names match fail here.
				fields.Add(name, field);
			}
		}
		else
		{
			for (int index = 0; index < this.GetReader().GetContext().currentRecord.Length; index++)
			{
				// Without a header, each name is a string-table prefix plus the 1-based column
				// index, so the first column ends in 1.
				string name = string.Concat(StringTable.Lookup(1354042870), (index + 1).ToString());
				string field = this.GetReader().GetField(index);
				fields.Add(name, field);
			}
		}
		return record;
	}
}
