/// <summary>
/// An element node of an XML tree.
/// </summary>
internal interface IXmlElement : IXmlAttributeContainer
{
}
