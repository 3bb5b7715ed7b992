/*
 * Adapts an XML processing instruction to the node interface, reading its name from the
 * instruction's target and its value from its data.
 */
using System.Xml.Linq;

internal sealed class ProcessingInstructionNode : NodeAdapter
{
	public ProcessingInstructionNode(XProcessingInstruction instruction) : base(instruction)
	{
	}

	private XProcessingInstruction GetInstruction()
	{
		// Casts back to the instruction that was given to the constructor.
		XProcessingInstruction instruction = (XProcessingInstruction)WrappedObject();
		return instruction;
	}

	public override string Name()
	{
		string target = GetInstruction().Target;
		return target;
	}

	public override string Value()
	{
		string data = GetInstruction().Data;
		return data;
	}

	public override void SetName(string value)
	{
		XProcessingInstruction instruction = GetInstruction();
		string data = value;
		instruction.Data = data;
	}
}
