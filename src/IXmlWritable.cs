/// <summary>
/// The XML declaration node of an XML tree.
/// </summary>
internal interface IXmlWritable : IXmlAttributeContainer
{
}
