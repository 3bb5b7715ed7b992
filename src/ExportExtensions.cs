using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;

internal static class ExportExtensions
{
	public static Node ToDocument(this Document2 document)
	{
		Node root = new Node();
		root.SetCulture(CultureInfo.InvariantCulture);
		Node node = root;
		node.AddCounter(1, "Log");
		node.AddCounter(2, "Level");
		node.AddValue("Environment", document);
		node.AddCounter(2, "Exception");
		foreach (Element3 element in document.GetAxes())
		{
			node.AddValue(element.GetType().Name, element);
		}
		node.AddCounter(2, "Tags");
		foreach (GeometryElement geometry in document.GetGeometries())
		{
			node.AddValue(geometry.GetType().Name, geometry);
		}
		node.AddCounter(2, "Breadcrumbs");
		foreach (ImageCodecBase image in document.GetSeries())
		{
			node.AddValue(image.GetType().Name, image);
			if (image is Grid grid)
			{
				List<Column2> attr = new List<Column2>
				{
					new Column2("logger", "logger", null, Alignment2.Center),
					new Column2("level", "level", null, Alignment2.Center)
				};
				node.AddGrid("Data", grid.GetPoints(), attr);
			}
		}
		AssemblyName clientAssemblyName = new AssemblyName(typeof(Document2).GetTypeInfo().Assembly.FullName);
		node.AddTitle(string.Format("Client assembly v{0}", clientAssemblyName.Version.ToString(3)));
		return node;
	}

	public static string ToDocumentString(this Document2 document)
	{
		MemoryStream stream = new MemoryStream();
		try
		{
			DocumentWriter writer = new DocumentWriter(stream);
			ToDocument(document).Save(writer);
			writer.Flush();
			// Rewinds after the flush so the reader starts at the first written byte and not at
			// the end of the stream.
			stream.Position = 0L;
			StreamReader streamReader = new StreamReader(stream);
			return streamReader.ReadToEnd();
		}
		finally
		{
			((IDisposable)stream).Dispose();
		}
	}
}
