/*
 * Writes a vector drawing as XML markup through the base writer. The constructor opens the
 * document and root element, each shape, text and image method writes one element, and Finish
 * closes the root. Style strings come from FormatStyle and colors from FormatColor, and every
 * number is formatted with the unit string under the invariant culture. BeginGroup and EndGroup
 * bracket shapes in a clipped group, and while a group is open each shape method adds a reference
 * to its clip id. All markup names and fragments come from StringTable lookups.
 */
using System;
using System.Globalization;
using System.IO;
using System.Text;

internal sealed class SvgWriter : XmlWriterBase
{
	/// <summary>
	/// Set by WriteFooter so that Finish does not write the closing markup a second time.
	/// </summary>
	private bool isFinished;

	/// <summary>
	/// Id of the open group's clip region; it is null outside a group, and then WriteClipPath
	/// writes nothing.
	/// </summary>
	private string clipPath;

	/// <summary>
	/// Decides whether WriteHeader writes the document start and doctype, and whether WriteFooter
	/// ends the document.
	/// </summary>
	private bool showLabels;

	/// <summary>
	/// Serves as the numeric format string for every double written, and is also spliced between
	/// looked-up fragments to build composite format strings.
	/// </summary>
	private string unit;

	/// <summary>
	/// Starts at 1 and only increases, so each BeginGroup on one writer gets a distinct clip id
	/// suffix.
	/// </summary>
	private int clipPathCounter = 1;

	public SvgWriter(Stream stream, double width, double height, bool showLabels = true)
		: base(stream)
	{
		// The flag and the unit are set before WriteHeader because the header reads both: the flag
		// chooses whether a document start is written, and FormatNumber formats width and height
		// with the unit.
		SetShowLabels(showLabels);
		SetUnit(StringTable.Lookup(1353981825));
		WriteHeader(width, height);
	}

	public bool GetShowLabels()
	{
		return showLabels;
	}

	public void SetShowLabels(bool value)
	{
		showLabels = value;
	}

	public string GetUnit()
	{
		return unit;
	}

	public void SetUnit(string value)
	{
		unit = value;
	}

	/// <summary>
	/// Calls base.Finish every time but writes the footer only if it has not already been written.
	/// Each BeginGroup must have its EndGroup before this, because the footer closes one element,
	/// and that element is the root only when no group is open.
	/// </summary>
	public override void Finish()
	{
		if (!isFinished)
		{
			WriteFooter();
		}
		base.Finish();
	}

	public void WriteFooter()
	{
		// Closes the root element that WriteHeader opened.
		WriteEndElement();
		if (GetShowLabels())
		{
			WriteEndDocument();
		}
		isFinished = true;
	}

	/// <summary>
	/// Appends fill fragments from the brush, then stroke fragments from the pen. A transparent
	/// color gets a single fragment and skips everything else for that color, so thickness, line
	/// join and dashes are ignored when the pen is transparent.
	/// </summary>
	public string FormatStyle(ArgbColor brush, ArgbColor pen, double thickness, double[] dashArray, Alignment3 lineJoin)
	{
		StringBuilder stringBuilder = new StringBuilder();
		if (brush.IsTransparent())
		{
			stringBuilder.AppendFormat(StringTable.Lookup(1353981814));
		}
		else
		{
			stringBuilder.AppendFormat(StringTable.Lookup(1353981799), FormatColor(brush));
			if (brush.GetAlpha() != byte.MaxValue)
			{
				// Opacity is added only below full alpha, as alpha divided by 255: an alpha of 128
				// gives about 0.502.
				stringBuilder.AppendFormat(CultureInfo.InvariantCulture, StringTable.Lookup(1353981783), brush.GetAlpha() / 255.0);
			}
		}
		if (pen.IsTransparent())
		{
			stringBuilder.AppendFormat(StringTable.Lookup(1353981759));
		}
		else
		{
			string format = StringTable.Lookup(1353981738) + GetUnit() + StringTable.Lookup(1354101360);
			stringBuilder.AppendFormat(CultureInfo.InvariantCulture, format, FormatColor(pen), thickness);
			// Only Round and Bevel add a join fragment; any other Alignment3 value writes none.
			if (lineJoin == Alignment3.Round)
			{
				stringBuilder.AppendFormat(StringTable.Lookup(1353981700));
			}
			else if (lineJoin == Alignment3.Bevel)
			{
				stringBuilder.AppendFormat(StringTable.Lookup(1353981161));
			}
			if (pen.GetAlpha() != byte.MaxValue)
			{
				stringBuilder.AppendFormat(CultureInfo.InvariantCulture, StringTable.Lookup(1353981134), pen.GetAlpha() / 255.0);
			}
			if (dashArray != null && dashArray.Length != 0)
			{
				stringBuilder.Append(StringTable.Lookup(1353981104));
				for (int i = 0; i < dashArray.Length; i++)
				{
					// The first dash value gets an empty prefix and each later one gets the
					// looked-up separator, so {4, 2} yields two entries with one separator between
					// them.
					stringBuilder.AppendFormat(CultureInfo.InvariantCulture, StringTable.Lookup(1354103544), (i > 0) ? StringTable.Lookup(1353981081) : string.Empty, dashArray[i]);
				}
			}
		}
		return stringBuilder.ToString();
	}

	/// <summary>
	/// Converts the bounding box to a center and half sizes: x 10 with width 20 gives a center of
	/// 20 and a half width of 10.
	/// </summary>
	public void WriteLabel(double x, double y, double width, double height, string style)
	{
		WriteStartElement(StringTable.Lookup(1353981073));
		WriteAttribute(StringTable.Lookup(1353981063), x + width / 2.0);
		WriteAttribute(StringTable.Lookup(1353981048), y + height / 2.0);
		WriteAttribute(StringTable.Lookup(1353981041), width / 2.0);
		WriteAttribute(StringTable.Lookup(1353981034), height / 2.0);
		WriteAttribute(StringTable.Lookup(1354098869), style);
		// Adds the clip reference only while a group is open; every shape method calls this before
		// closing its element.
		WriteClipPath();
		WriteEndElement();
	}

	public void BeginGroup(double x, double y, double width, double height)
	{
		// The post-increment hands out the current counter value, so the first group on a writer
		// uses suffix 1.
		int id = clipPathCounter++;
		// Set before any markup is written so that the same value also becomes the id attribute of
		// the clip definition below.
		this.clipPath = StringTable.Lookup(1353981027) + id.ToString();
		// This outer element stays open after the method returns; EndGroup closes it, and shapes
		// written in between become its children.
		WriteStartElement(StringTable.Lookup(1354095507));
		WriteAttribute(StringTable.Lookup(1353981010), StringTable.Lookup(1353980994));
		WriteStartElement(StringTable.Lookup(1353981027));
		WriteAttribute(StringTable.Lookup(1354085508), clipPath);
		WriteStartElement(StringTable.Lookup(1353980976));
		WriteAttribute(StringTable.Lookup(1354040769), x);
		WriteAttribute(StringTable.Lookup(1354053423), y);
		WriteAttribute(StringTable.Lookup(1354100105), width);
		WriteAttribute(StringTable.Lookup(1353980971), height);
		// These two calls close the rectangle and the clip definition, leaving only the outer
		// group open.
		WriteEndElement();
		WriteEndElement();
	}

	public void EndGroup()
	{
		WriteEndElement();
		// Clears the clip id instead of restoring an enclosing group's id, so once an inner nested
		// group closes, shapes in the outer group carry no clip reference.
		clipPath = null;
	}

	public void WriteImage(double srcX, double srcY, double srcWidth, double srcHeight, double destX, double destY, double destWidth, double destHeight, ImageFile image)
	{
		// Scales the whole image so that the source rectangle lands on the destination: srcX 50,
		// srcWidth 100, destWidth 200, destX 0 and image width 400 give x -100 and width 800. Zero
		// source sizes give infinite or NaN doubles rather than an exception.
		double x = destX - srcX / srcWidth * destWidth;
		double width = image.GetWidth() / srcWidth * destWidth;
		double y = destY - srcY / srcHeight * destHeight;
		double height = image.GetHeight() / srcHeight * destHeight;
		// The clip group cuts the scaled image back to the destination rectangle, so only the
		// source region stays visible.
		BeginGroup(destX, destY, destWidth, destHeight);
		WriteEmbeddedImage(x, y, width, height, image);
		EndGroup();
	}

	public void WriteEmbeddedImage(double x, double y, double width, double height, ImageFile image)
	{
		WriteStartElement(StringTable.Lookup(1353980952));
		WriteAttribute(StringTable.Lookup(1354040769), x);
		WriteAttribute(StringTable.Lookup(1354053423), y);
		WriteAttribute(StringTable.Lookup(1354100105), width);
		WriteAttribute(StringTable.Lookup(1353980971), height);
		WriteAttribute(StringTable.Lookup(1353980940), StringTable.Lookup(1353981430));
		// The whole source byte array is base64 encoded into the attribute, so on every call the
		// markup grows by about four characters per three bytes.
		byte[] array = image.GetSourceBytes();
		StringBuilder stringBuilder = new StringBuilder(StringTable.Lookup(1353981417));
		stringBuilder.Append(StringTable.Lookup(1353981405));
		stringBuilder.Append(StringTable.Lookup(1353981389));
		stringBuilder.Append(Convert.ToBase64String(array));
		// Written through the four-argument WriteAttribute overload with two looked-up strings and
		// null, the same overload WriteHeader uses for its final attribute.
		WriteAttribute(StringTable.Lookup(1353981372), StringTable.Lookup(1354098920), null, stringBuilder.ToString());
		WriteClipPath();
		WriteEndElement();
	}

	public void WriteLine(Point2D p1, Point2D p2, string text)
	{
		WriteStartElement(StringTable.Lookup(1353981360));
		WriteAttribute(StringTable.Lookup(1353981355), p1.X());
		WriteAttribute(StringTable.Lookup(1353981340), p1.Y());
		WriteAttribute(StringTable.Lookup(1354052357), p2.X());
		WriteAttribute(StringTable.Lookup(1353981333), p2.Y());
		// The text argument goes under the same attribute name that WriteLabel and WriteRectangle
		// use for their style strings, as does borderColor in the polyline and polygon methods.
		WriteAttribute(StringTable.Lookup(1354098869), text);
		WriteClipPath();
		WriteEndElement();
	}

	public void WritePolyline(System.Collections.Generic.IEnumerable<Point2D> points, string borderColor)
	{
		WriteStartElement(StringTable.Lookup(1353981326));
		// The polyline and polygon methods share one points attribute name and one formatter, and
		// differ only in element name.
		WriteAttribute(StringTable.Lookup(1353981308), FormatPoints(points));
		WriteAttribute(StringTable.Lookup(1354098869), borderColor);
		WriteClipPath();
		WriteEndElement();
	}

	public void WritePolygon(System.Collections.Generic.IEnumerable<Point2D> points, string borderColor)
	{
		WriteStartElement(StringTable.Lookup(1353981297));
		WriteAttribute(StringTable.Lookup(1353981308), FormatPoints(points));
		WriteAttribute(StringTable.Lookup(1354098869), borderColor);
		WriteClipPath();
		WriteEndElement();
	}

	public void WriteRectangle(double x, double y, double width, double height, string style)
	{
		WriteStartElement(StringTable.Lookup(1353980976));
		WriteAttribute(StringTable.Lookup(1354040769), x);
		WriteAttribute(StringTable.Lookup(1354053423), y);
		WriteAttribute(StringTable.Lookup(1354100105), width);
		WriteAttribute(StringTable.Lookup(1353980971), height);
		WriteAttribute(StringTable.Lookup(1354098869), style);
		WriteClipPath();
		WriteEndElement();
	}

	public void WriteArrow(Point2D location, string label, ArgbColor foreColor, string fontType, double fontSize, double fontWeight, double rotationAngle, HorizontalAlign horizontalAlign, VerticalAlign verticalAlign)
	{
		WriteStartElement(StringTable.Lookup(1353981280));
		string text = StringTable.Lookup(1353981275);
		// Vertical alignment starts from a looked-up default, which Middle or Bottom replaces;
		// vertical Middle and horizontal Center share one looked-up value.
		if (verticalAlign == VerticalAlign.Middle)
		{
			text = StringTable.Lookup(1353981257);
		}
		if (verticalAlign == VerticalAlign.Bottom)
		{
			text = StringTable.Lookup(1353981246);
		}
		WriteAttribute(StringTable.Lookup(1353981229), text);
		string text2 = StringTable.Lookup(1353981205);
		if (horizontalAlign == HorizontalAlign.Center)
		{
			text2 = StringTable.Lookup(1353981257);
		}
		if (horizontalAlign == HorizontalAlign.Right)
		{
			text2 = StringTable.Lookup(1353981193);
		}
		WriteAttribute(StringTable.Lookup(1353981187), text2);
		string format = StringTable.Lookup(1353980653) + GetUnit() + StringTable.Lookup(1353980633) + GetUnit() + StringTable.Lookup(1353980621);
		string text3 = string.Format(CultureInfo.InvariantCulture, format, location.X(), location.Y());
		// Rotation is appended to the position only when it is nonzero; negative angles also
		// count, because the test uses the absolute value.
		if (Math.Abs(rotationAngle) > 0.0)
		{
			text3 += string.Format(CultureInfo.InvariantCulture, StringTable.Lookup(1353980614), rotationAngle);
		}
		WriteAttribute(StringTable.Lookup(1354044574), text3);
		// Font family, size and weight are each written only when given: the family when it is not
		// null, size and weight when strictly positive, so 0 omits the attribute.
		if (fontType != null)
		{
			WriteAttribute(StringTable.Lookup(1353980593), fontType);
		}
		if (fontSize > 0.0)
		{
			WriteAttribute(StringTable.Lookup(1353980579), fontSize);
		}
		if (fontWeight > 0.0)
		{
			WriteAttribute(StringTable.Lookup(1353980563), fontWeight);
		}
		// A transparent fore color writes a fixed looked-up value and no opacity; otherwise
		// opacity is written only below full alpha, as in FormatStyle.
		if (foreColor.IsTransparent())
		{
			WriteAttribute(StringTable.Lookup(1353980541), StringTable.Lookup(1353981430));
		}
		else
		{
			WriteAttribute(StringTable.Lookup(1353980541), FormatColor(foreColor));
			if (foreColor.GetAlpha() != byte.MaxValue)
			{
				WriteAttribute(StringTable.Lookup(1353980528), foreColor.GetAlpha() / 255.0);
			}
		}
		// The clip reference goes in before WriteString so that every attribute comes before the
		// label text in the element.
		WriteClipPath();
		WriteString(label);
		WriteEndElement();
	}

	protected string FormatColor(ArgbColor color)
	{
		// A color equal to NamedColors.Black returns a fixed looked-up string. Any other color
		// formats red, green and blue through fragments joined with the unit string, leaving out
		// alpha, which callers add separately as opacity.
		if (color.Equals(NamedColors.Black))
		{
			return StringTable.Lookup(1353980515);
		}
		return string.Format(string.Concat(new string[7]
		{
			StringTable.Lookup(1353980503),
			GetUnit(),
			StringTable.Lookup(1353980633),
			GetUnit(),
			StringTable.Lookup(1353980485),
			GetUnit(),
			StringTable.Lookup(1353980621)
		}), color.GetRed(), color.GetGreen(), color.GetBlue());
	}

	/// <summary>
	/// Formats doubles with the unit format string and the invariant culture, so the decimal
	/// separator is a period under any current culture, then passes the text to the string
	/// overload.
	/// </summary>
	protected void WriteAttribute(string name, double value)
	{
		WriteAttribute(name, value.ToString(GetUnit(), CultureInfo.InvariantCulture));
	}

	private void WriteClipPath()
	{
		if (clipPath != null)
		{
			WriteAttribute(StringTable.Lookup(1353980473), string.Format(StringTable.Lookup(1353980457), clipPath));
		}
	}

	/// <summary>
	/// NaN maps to the caller's default, so WriteHeader writes a fallback width or height instead
	/// of NaN text.
	/// </summary>
	private string FormatNumber(double value, string defaultValue)
	{
		if (!double.IsNaN(value))
		{
			return value.ToString(GetUnit(), CultureInfo.InvariantCulture);
		}
		return defaultValue;
	}

	private string FormatPoints(System.Collections.Generic.IEnumerable<Point2D> locations)
	{
		StringBuilder stringBuilder = new StringBuilder();
		string format = StringTable.Lookup(1354101393) + GetUnit() + StringTable.Lookup(1353980633) + GetUnit() + StringTable.Lookup(1353980441);
		foreach (Point2D location in locations)
		{
			stringBuilder.AppendFormat(CultureInfo.InvariantCulture, format, location.X(), location.Y());
		}
		// Trim removes whitespace that the per-point format leaves at either end; an empty point
		// sequence gives an empty string.
		return stringBuilder.ToString().Trim();
	}

	private void WriteHeader(double width, double height)
	{
		// A document start and doctype are written only when labels are on; otherwise the output
		// begins with the root element.
		if (GetShowLabels())
		{
			WriteStartDocument(false);
			WriteDocType(StringTable.Lookup(1353980434), StringTable.Lookup(1353980420), StringTable.Lookup(1353980906), null);
		}
		// The root element opened here stays open until the WriteEndElement in WriteFooter.
		WriteStartElement(StringTable.Lookup(1353980434), StringTable.Lookup(1353980849));
		WriteAttribute(StringTable.Lookup(1354100105), FormatNumber(width, StringTable.Lookup(1353980818)));
		WriteAttribute(StringTable.Lookup(1353980971), FormatNumber(height, StringTable.Lookup(1353980818)));
		WriteAttribute(StringTable.Lookup(1353980805), StringTable.Lookup(1353980795));
		WriteAttribute(StringTable.Lookup(1354070815), StringTable.Lookup(1353981372), null, StringTable.Lookup(1353980781));
	}
}
