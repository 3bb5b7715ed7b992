/*
 * Gives subclasses protected helpers that pass straight through to a single XmlWriter, created
 * over the given stream with indentation and UTF-8 encoding. Finish flushes buffered output, and a
 * subclass can override it to write closing content. Dispose runs Finish only on its first call.
 */
using System;
using System.IO;
using System.Text;
using System.Xml;

internal abstract class XmlWriterBase : IDisposable
{
  private readonly XmlWriter writer;
  private bool disposed;

  protected XmlWriterBase(Stream stream)
  {
    XmlWriter created = XmlWriter.Create(stream, new XmlWriterSettings {Indent = true, Encoding = Encoding.UTF8});
    writer = created;
  }

  public virtual void Finish()
  {
    Flush();
  }

  public void Dispose()
  {
    Dispose(true);
    System.GC.SuppressFinalize(this);
  }

  public void Flush()
  {
    this.writer.Flush();
  }

  protected void WriteAttribute(string name, string value)
  {
    this.writer.WriteAttributeString(name, value);
  }

  protected void WriteAttribute(string localName, string ns, string prefix, string value)
  {
    this.writer.WriteAttributeString(localName, ns, prefix, value);
  }

  protected void WriteDocType(string name, string pubid, string sysid, string subset)
  {
    this.writer.WriteDocType(name, pubid, sysid, subset);
  }

  protected void WriteElement(string localName, string value)
  {
    this.writer.WriteElementString(localName, value);
  }

  protected void WriteEndDocument()
  {
    this.writer.WriteEndDocument();
  }

  protected void WriteEndElement()
  {
    this.writer.WriteEndElement();
  }

  protected void WriteRaw(string text)
  {
    this.writer.WriteRaw(text);
  }

  protected void WriteStartDocument(bool standalone)
  {
    this.writer.WriteStartDocument(standalone);
  }

  protected void WriteStartElement(string localName)
  {
    this.writer.WriteStartElement(localName);
  }

  protected void WriteStartElement(string localName, string ns)
  {
    this.writer.WriteStartElement(localName, ns);
  }

  protected void WriteString(string text)
  {
    this.writer.WriteString(text);
  }

  /// <summary>
  /// disposed is set on every call, so a second Dispose skips Finish. A call with false marks the
  /// object disposed without finishing it.
  /// </summary>
  private void Dispose(bool cleanUpObjects)
  {
    if (!disposed)
    {
      if (cleanUpObjects)
      {
        Finish();
      }
    }
    disposed = true;
  }
}
