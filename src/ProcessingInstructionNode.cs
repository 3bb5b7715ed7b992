using System.Xml.Linq;

internal sealed class ProcessingInstructionNode : NodeAdapter
{
	private XProcessingInstruction GetInstruction()
	{
		XProcessingInstruction instruction = (XProcessingInstruction)GetWrappedNode();
		return instruction;
	}

	public override string Children()
	{
		string target = GetInstruction().Target;
		return target;
	}

	public override string Descendants()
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
