/*
 * Builds a PDF document in memory and writes it to a stream. Each object gets its number from its
 * place in one list. Drawing calls append formatted lines to the content of the page added last.
 * Fonts, images and graphics states are registered lazily, on first use, into resource
 * dictionaries that every page shares, and each is cached by key so it is created once. AddPage or
 * SetPageSize must run before any drawing call or Write throws, and Save fills in the page tree,
 * writes every object while noting where it starts, and ends with a cross-reference table and
 * trailer built from those positions.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

internal sealed partial class PdfDocument
{
    // Document level objects
    private readonly PdfObject catalog;
    /// <summary>
    /// Gets its page count and page list only when Save runs, and every page object points back to
    /// it.
    /// </summary>
    private readonly PdfObject pages;
    private readonly PdfObject info;
    /// <summary>
    /// One resources object serves every page and holds the three dictionaries below as they are,
    /// not copies, so names registered after a page is added are still in it when Save writes it.
    /// </summary>
    private readonly PdfObject resources;

    // Resource dictionaries shared by all pages
    private readonly Dictionary<string, object> fonts;
    /// <summary>
    /// Maps generated image names to their objects, and its count sets the number in the next image
    /// name.
    /// </summary>
    private readonly Dictionary<string, object> xObjects;
    /// <summary>
    /// Its count just before each addition becomes the suffix of the next state name, so state
    /// numbering starts at 0.
    /// </summary>
    private readonly Dictionary<string, object> extGStates;

    // Content of the page being drawn
    private PdfObject currentContent;

    // Remember current font
    private FontMetrics2 currentFont;
    /// <summary>
    /// SetFont sets this together with currentFont, and DrawText and TryGetFontMetrics read both,
    /// so a font change only affects later calls.
    /// </summary>
    private double currentFontSize;

    /// <summary>
    /// Only AddPage sets these, so they describe the latest page and stay 0 until a page exists.
    /// </summary>
    private double pageWidth;
    private double pageHeight;

    /// <summary>
    /// An object's number is its index here plus one; CreateObject keeps this true and Save's
    /// cross-reference table depends on it.
    /// </summary>
    private readonly List<PdfObject> objects = new List<PdfObject>();
    /// <summary>
    /// Maps each distinct value given to SetTextRise to the name of the state made for it, so
    /// repeating a value adds no new object.
    /// </summary>
    private readonly Dictionary<double, string> textRiseStates = new Dictionary<double, string>();
    /// <summary>
    /// Works like textRiseStates, but for SetTextLeading, with its own separate map.
    /// </summary>
    private readonly Dictionary<double, string> textLeadingStates = new Dictionary<double, string>();
    /// <summary>
    /// Filled on the first DrawText with a font, so a font used only for measuring never becomes an
    /// object.
    /// </summary>
    private readonly Dictionary<FontMetrics2, string> fontNames = new Dictionary<FontMetrics2, string>();
    /// <summary>
    /// Keyed by the image passed to DrawImage, so a repeated key reuses the name and the data is
    /// embedded only once.
    /// </summary>
    private readonly Dictionary<FontMetrics, string> imageNames = new Dictionary<FontMetrics, string>();
    /// <summary>
    /// Pages in the order they were added; Save writes this list and its count into the pages
    /// object.
    /// </summary>
    private readonly IList<PdfObject> pageList = new List<PdfObject>();

    /// <summary>
    /// Creation order fixes the object numbers: info is 1, catalog 2, pages 3 and resources 4, so
    /// the first page's content and page objects become 5 and 6.
    /// </summary>
    public PdfDocument()
    {
        info = CreateObject();
        // The info object is stamped with the local creation time, and the setters below add
        // further entries to it.
        info.Set(StringTable.Lookup(1354097743), DateTime.Now);

        catalog = CreateObject(PdfWriter.PdfObjectKind.Catalog);
        pages = CreateObject(PdfWriter.PdfObjectKind.Pages);
        catalog.Set(StringTable.Lookup(1354097723), pages);

        fonts = new Dictionary<string, object>();
        xObjects = new Dictionary<string, object>();
        extGStates = new Dictionary<string, object>();

        resources = CreateObject();
        resources.Set(StringTable.Lookup(1354097704), new string[]
        {
            StringTable.Lookup(1354097695),
            StringTable.Lookup(1354097682),
            StringTable.Lookup(1354097670),
            StringTable.Lookup(1354098164),
            StringTable.Lookup(1354098154)
        });
        resources.Set(StringTable.Lookup(1354098136), fonts);
        resources.Set(StringTable.Lookup(1354098124), xObjects);
        resources.Set(StringTable.Lookup(1354098115), extGStates);

        // Until SetFont is called, text uses the primary palette's selection with bold and italic
        // both off, at size 12.
        currentFont = ColorPalettes.GetPrimaryPalette().Select(false, false);
        currentFontSize = 12d;
    }

    public double PageWidth()
    {
        return pageWidth;
    }

    private void SetPageWidth(double value)
    {
        pageWidth = value;
    }

    public double PageHeight()
    {
        return pageHeight;
    }

    private void SetPageHeight(double value)
    {
        pageHeight = value;
    }

    // Document information

    public void SetTitle(string value)
    {
        // Each info value goes through EscapeString before it is stored, so it must not be null,
        // and calling a setter again overwrites the earlier entry.
        info.Set(StringTable.Lookup(1354098092), EscapeString(value));
    }

    public void SetAuthor(string value)
    {
        info.Set(StringTable.Lookup(1354098081), EscapeString(value));
    }

    public void SetSubject(string value)
    {
        info.Set(StringTable.Lookup(1354098071), EscapeString(value));
    }

    public void SetKeywords(string value)
    {
        info.Set(StringTable.Lookup(1354098054), EscapeString(value));
    }

    public void SetCreator(string value)
    {
        info.Set(StringTable.Lookup(1354098038), EscapeString(value));
    }

    public void SetProducer(string value)
    {
        info.Set(StringTable.Lookup(1354098021), EscapeString(value));
    }

    // Graphics state

    public void SetFlatness(double value)
    {
        // Graphics state setters write straight into the current page's content, so they throw
        // when no page has been added yet.
        Write(StringTable.Lookup(1354098005), value);
    }

    public void SetLineCap(LineCap cap)
    {
        // The enum's integer value is what gets written as the operand.
        Write(StringTable.Lookup(1354097984), (int)cap);
    }

    public void SetLineJoin(Alignment3 join)
    {
        Write(StringTable.Lookup(1354097972), (int)join);
    }

    public void SetMiterLimit(double value)
    {
        Write(StringTable.Lookup(1354097960), value);
    }

    public void SetDashPattern(double[] dashes, double phase)
    {
        // One line is built in pieces: WriteRaw adds the opening and each value without a line
        // break, and the closing Write with the phase ends the line.
        WriteRaw(StringTable.Lookup(1354098348));
        for (int i = 0; i < dashes.Length; i++)
        {
            // The separator goes only between values and never before the first one.
            if (i > 0)
            {
                WriteRaw(StringTable.Lookup(1354052743));
            }

            WriteRaw(StringTable.Lookup(1354097947), dashes[i]);
        }

        Write(StringTable.Lookup(1354097924), phase);
    }

    public void ResetDashPattern()
    {
        // With an empty array only the opening and the phase part are written, with no dash values
        // between them.
        SetDashPattern(new double[0], 0d);
    }

    // Path construction

    public void MoveTo(double x, double y)
    {
        Write(StringTable.Lookup(1354097392), x, y);
    }

    public void LineTo(double x, double y)
    {
        Write(StringTable.Lookup(1354097366), x, y);
    }

    /// <summary>
    /// Appends a cubic Bézier curve to the current path.
    /// </summary>
    public void CurveTo(double x1, double y1, double x2, double y2, double x3, double y3)
    {
        Write(StringTable.Lookup(1354097332), x1, y1, x2, y2, x3, y3);
    }

    public void ClosePath()
    {
        Write(StringTable.Lookup(1354097262));
    }

    public void Stroke()
    {
        Write(StringTable.Lookup(1354097254));
    }

    // Transformations

    public void Translate(double x, double y)
    {
        // Translate writes the matrix (1, 0, 0, 1, x, y) and Scale writes (x, 0, 0, y, 0, 0), each
        // through Transform, which adds one more matrix line to the content.
        Transform(1d, 0d, 0d, 1d, x, y);
    }

    public void Scale(double x, double y)
    {
        Transform(x, 0d, 0d, y, 0d, 0d);
    }

    public void Transform(double a, double b, double c, double d, double e, double f)
    {
        Write(StringTable.Lookup(1354097246), a, b, c, d, e, f);
    }

    public void SetLineWidth(double width)
    {
        Write(StringTable.Lookup(1354097167), width);
    }

    public void RotateAbout(double x, double y, double angle)
    {
        // The order centers the rotation on (x, y): move the origin there, rotate, move it back;
        // for (10, 20, 90) the matrices written are (1, 0, 0, 1, 10, 20), about (0, 1, -1, 0, 0,
        // 0), then (1, 0, 0, 1, -10, -20).
        Translate(x, y);
        Rotate(angle);
        Translate(-x, -y);
    }

    public void Rotate(double angle)
    {
        // Degrees become radians, so 90 gives π/2; its cosine in double is a tiny value near zero
        // rather than exactly 0.
        double radians = angle / 180d * Math.PI;
        Transform(Math.Cos(radians), Math.Sin(radians), -Math.Sin(radians), Math.Cos(radians), 0d, 0d);
    }

    public void SetTextRise(double value)
    {
        NumberClosure closure = new NumberClosure();
        closure.owner = this;
        closure.value = value;
        // The closure carries this document and the value so that the state is created only when
        // the cache misses, and a second SetTextRise with the same value writes the same name.
        string name = GetOrAdd(closure.value, textRiseStates, closure.CreateName);
        Write(StringTable.Lookup(1354097652), name);
    }

    public void SetTextLeading(double value)
    {
        NumberClosureB closure = new NumberClosureB();
        closure.owner = this;
        closure.value = value;
        // Uses the same caching as SetTextRise but its own map and NumberClosureB, so equal values
        // given to the two methods make two separate states, both written with the same format.
        string name = GetOrAdd(closure.value, textLeadingStates, closure.CreateName);
        Write(StringTable.Lookup(1354097652), name);
    }

    // Path painting

    public void SetClipRule(bool flag)
    {
        // Each flag chooses one of two fixed strings, and nothing is stored in the document's
        // state.
        Write(flag ? StringTable.Lookup(1354071168) : StringTable.Lookup(1354097632));
    }

    public void SetFillRule(bool flag)
    {
        Write(flag ? StringTable.Lookup(1354097616) : StringTable.Lookup(1354097624));
    }

    /// <summary>
    /// When stroke is set, the flag chooses from one pair and the method returns early; otherwise
    /// the flag chooses from the other pair.
    /// </summary>
    public void PaintPath(bool flag, bool stroke)
    {
        if (stroke)
        {
            Write(flag ? StringTable.Lookup(1354097602) : StringTable.Lookup(1354097609));
            return;
        }

        Write(flag ? StringTable.Lookup(1354097587) : StringTable.Lookup(1354097595));
    }

    public void SetStrokeFlag(bool flag)
    {
        Write(flag ? StringTable.Lookup(1354097571) : StringTable.Lookup(1354097579));
    }

    public void BeginText()
    {
        Write(StringTable.Lookup(1354060690));
    }

    public void EndText()
    {
        Write(StringTable.Lookup(1354097556));
    }

    // Shapes

    public void AppendRectangle(double x, double y, double width, double height)
    {
        Write(StringTable.Lookup(1354097548), x, y, width, height);
    }

    public void AppendRectangleOutline(double x, double y, double width, double height)
    {
        Write(StringTable.Lookup(1354097497), x, y, width, height);
    }

    /// <summary>
    /// Everything goes into one line: a true flag ends it with the same string PaintPath(false,
    /// false) writes, and a false flag with the one SetClipRule(false) writes.
    /// </summary>
    public void DrawRectangle(double x, double y, double width, double height, bool flag)
    {
        Write(StringTable.Lookup(1354097441), x, y, width, height,
            flag ? StringTable.Lookup(1354097595) : StringTable.Lookup(1354097632));
    }

    public void DrawRectangleFlag(double x, double y, double width, double height, bool flag)
    {
    }

    public void AppendRoundedRectangle(double x, double y, double width, double height)
    {
        Write(StringTable.Lookup(1354096874), x, y, width, height);
    }

    /// <summary>
    /// The circle becomes its bounding box, so center (50, 50) with radius 10 gives a box at (40,
    /// 40) that is 20 by 20.
    /// </summary>
    public void FillCircle(double x, double y, double radius, bool flag)
    {
        FillRoundedRectangle(x - radius, y - radius, radius * 2d, radius * 2d, flag);
    }

    /// <summary>
    /// Builds the same bounding box as FillCircle but hands it to FillEllipse, which ends with
    /// SetFillRule(false).
    /// </summary>
    public void StrokeCircle(double x, double y, double radius)
    {
        FillEllipse(x - radius, y - radius, radius * 2d, radius * 2d);
    }

    public void FillRoundedRectangle(double x, double y, double width, double height, bool flag)
    {
        // The ellipse path is appended first; a false flag then ends it with SetClipRule(true) and
        // paints nothing, while a true flag paints it with PaintPath(true, false).
        AppendEllipse(x, y, width, height);
        if (!flag)
        {
            SetClipRule(true);
            return;
        }

        PaintPath(true, false);
    }

    public void FillEllipse(double x, double y, double width, double height)
    {
        AppendEllipse(x, y, width, height);
        SetFillRule(false);
    }

    public void AppendEllipse(double x, double y, double width, double height)
    {
        // Four Bézier quarters approximate the ellipse
        double kappaX = width * 0.5 * 0.5522848;
        // Each control point lies 0.5522848 of a half-axis from an extreme point; for a width of
        // 100 the half-axis is 50 and kappaX is about 27.61.
        double kappaY = height * 0.5 * 0.5522848;
        double right = x + width;
        double bottom = y + height;
        double centerX = x + width * 0.5;
        double centerY = y + height * 0.5;
        // The path starts at the middle of the left edge and passes the smaller-y point, the right
        // point and the larger-y point before returning; each curve starts where the last one
        // ended, so no LineTo is needed.
        MoveTo(x, centerY);
        CurveTo(x, centerY - kappaY, centerX - kappaX, y, centerX, y);
        CurveTo(centerX + kappaX, y, right, centerY - kappaY, right, centerY);
        CurveTo(right, centerY + kappaY, centerX + kappaX, bottom, centerX, bottom);
        CurveTo(centerX - kappaX, bottom, x, centerY + kappaY, x, centerY);
    }

    // Text

    public void SetFont(string name, double size, bool bold, bool italic)
    {
        // Only the choice is stored here, and no font object is made until DrawText needs one.
        currentFont = ResolveFont(name, bold, italic);
        currentFontSize = size;
    }

    public void DrawText(double x, double y, string text)
    {
        // Null or empty text writes nothing and does not register the font.
        if (string.IsNullOrEmpty(text))
        {
            return;
        }

        // The first use of a font calls RegisterCurrentFont, so each distinct font gets one font
        // object and one name.
        string font = GetOrAdd(currentFont, fontNames, RegisterCurrentFont);
        Write(StringTable.Lookup(1354096817));
        Write(StringTable.Lookup(1354096810), font, currentFontSize);
        // Encoding runs before escaping so that the escape characters are not encoded; EncodeText
        // returns the text unchanged, so only escaping alters it.
        text = EncodeText(text, currentFont.GetEncoding());
        text = EscapeString(text);
        // The given y is lowered by the cap height taken as thousandths of the font size, so a cap
        // height of 700 at size 12 moves it down by 8.4.
        y -= currentFont.GetCapHeight() * currentFontSize / 1000d;
        Write(StringTable.Lookup(1354096786), x, y);
        Write(StringTable.Lookup(1354096753), text);
        Write(StringTable.Lookup(1354096742));
    }

    public void TryGetFontMetrics(string text, out double width, out double height)
    {
        if (string.IsNullOrEmpty(text))
        {
            width = 0d;
            height = 0d;
            return;
        }

        // Measures with the current font and size, so call SetFont first to measure text as it
        // will be drawn.
        currentFont.MeasureText(text, currentFontSize, out width, out height);
    }

    // Images

    public void DrawImage(FontMetrics image)
    {
        ImageClosure closure = new ImageClosure();
        closure.owner = this;
        closure.image = image;
        // The null check comes after the closure is filled, and a null image registers nothing.
        if (closure.image == null)
        {
            throw new ArgumentNullException(StringTable.Lookup(1354096735));
        }

        // A repeated image reuses its name, so its data is encoded and embedded only once however
        // many times it is drawn.
        string name = GetOrAdd(closure.image, imageNames, closure.CreateName);
        Write(StringTable.Lookup(1354096722), name);
    }

    // Colors

    public void SetFillColorRgb(double red, double green, double blue)
    {
        // Color components are written as given, with no clamping.
        Write(StringTable.Lookup(1354096711), red, green, blue);
    }

    public void SetFillColorCmyk(double cyan, double magenta, double yellow, double black)
    {
        Write(StringTable.Lookup(1354096665), cyan, magenta, yellow, black);
    }

    public void SetStrokeColorRgb(double red, double green, double blue)
    {
        Write(StringTable.Lookup(1354097125), red, green, blue);
    }

    // PAGE SETUP

    public void SetPageSize(PageSizeKind size, PageOrientation orientation)
    {
        // Any size other than the three handled keeps NaN, and AddPage then records NaN
        // dimensions.
        double width = double.NaN;
        double height = double.NaN;
        switch (size)
        {
            case PageSizeKind.A4:
                width = 595d;
                height = 842d;
                break;
            case PageSizeKind.A3:
                width = 842d;
                height = 1190d;
                break;
            case PageSizeKind.Letter:
                width = 612d;
                height = 792d;
                break;
        }

        // Any orientation other than Portrait swaps the pair, so A4 landscape adds a page 842 wide
        // and 595 high.
        if (orientation == PageOrientation.Portrait)
        {
            AddPage(width, height);
            return;
        }

        AddPage(height, width);
    }

    public void AddPage(double width, double height)
    {
        SetPageWidth(width);
        SetPageHeight(height);
        // A new content object replaces the previous one, so all later drawing goes to this page
        // and earlier pages can no longer receive content.
        currentContent = CreateObject();
        // The content object is made before the page object and so gets the lower number; the page
        // refers to the pages object, this content and the shared resources.
        PdfObject page = CreateObject(PdfWriter.PdfObjectKind.Page);
        page.Set(StringTable.Lookup(1354097087), pages);
        // The page box runs from the origin to the given width and height.
        page.Set(StringTable.Lookup(1354097069), new double[] { 0d, 0d, width, height });
        page.Set(StringTable.Lookup(1354097053), currentContent);
        page.Set(StringTable.Lookup(1354097037), resources);
        pageList.Add(page);
    }

    public void Save(Stream stream)
    {
        using (PdfWriter writer = new PdfWriter(stream))
        {
            // The page count and page list are filled in only here, from the pages added so far.
            pages.Set(StringTable.Lookup(1354097022), pageList.Count);
            pages.Set(StringTable.Lookup(1354097011), pageList);
            writer.WriteLine(StringTable.Lookup(1354096999), new object[0]);

            // Write all objects and remember where they start
            Dictionary<PdfObject, long> offsets = new Dictionary<PdfObject, long>();
            foreach (PdfObject obj in objects)
            {
                // Each object's writer position is recorded before the object is written, so it
                // marks where that object starts.
                offsets.Add(obj, writer.GetPosition());
                obj.WriteTo(writer);
            }

            // Cross reference table
            long xrefPosition = writer.GetPosition();
            writer.WriteLine(StringTable.Lookup(1354096982), new object[0]);
            // The count is the number of objects plus one, since the PDF format counts the
            // reserved object 0, and the trailer below uses the same number.
            writer.WriteLine(StringTable.Lookup(1354096969), new object[] { objects.Count + 1 });
            writer.WriteLine(StringTable.Lookup(1354096957), new object[0]);
            // Positions are listed in list order, which matches the object numbers because
            // CreateObject numbers objects by their place in the list.
            foreach (PdfObject obj in objects)
            {
                writer.WriteLine(StringTable.Lookup(1354096935), new object[] { offsets[obj] });
            }

            // Trailer
            writer.WriteLine(StringTable.Lookup(1354096901), new object[0]);
            // The trailer points to the catalog and info objects made in the constructor.
            Dictionary<string, object> trailer = new Dictionary<string, object>
            {
                { StringTable.Lookup(1354100475), objects.Count + 1 },
                { StringTable.Lookup(1354100463), catalog },
                { StringTable.Lookup(1354100451), info }
            };
            writer.WriteDictionary(trailer);
            writer.WriteNewLine();
            writer.WriteLine(StringTable.Lookup(1354100439), new object[0]);
            // The position recorded before the cross-reference table is written near the end so a
            // reader can find the table.
            writer.WriteLine(StringTable.Lookup(1354098406), new object[] { xrefPosition });
            writer.WriteFormat(StringTable.Lookup(1354100423), new object[0]);
        }
    }

    // Non public members

    private static string EncodeText(string text, FontEncoding encoding)
    {
        return text;
    }

    private static string EscapeString(string value)
    {
        // The first replacement runs before the other two, so text the later two insert is not
        // changed by it; the pair wrapped around the result is the pair the second and third
        // replacements target, so only that outer pair is left as given.
        value = value.Replace(StringTable.Lookup(1354066194), StringTable.Lookup(1354090560));
        value = value.Replace(StringTable.Lookup(1354043773), StringTable.Lookup(1354100411));
        value = value.Replace(StringTable.Lookup(1354043765), StringTable.Lookup(1354100396));
        return StringTable.Lookup(1354043773) + value + StringTable.Lookup(1354043765);
    }

    private static string EncodeAscii85(byte[] data)
    {
        Ascii85Encoder encoder = new Ascii85Encoder();
        encoder.buffer = new byte[5];
        // Output capacity is estimated at five characters for every four bytes.
        encoder.output = new StringBuilder(data.Length * 5 / 4);
        Action<int, uint> writeGroup = encoder.WriteGroup;
        // Bytes gather most significant first into a 32-bit tuple, and count says how many of the
        // current four are held.
        uint tuple = 0u;
        int count = 0;
        foreach (byte b in data)
        {
            // The fourth byte fills the low eight bits and completes the group: an all-zero group
            // becomes the single 'z', any other group gives five digits, and then tuple and count
            // reset.
            if (count >= 3)
            {
                tuple |= b;
                if (tuple == 0u)
                {
                    encoder.output.Append('z');
                }
                else
                {
                    writeGroup(encoder.buffer.Length, tuple);
                }

                tuple = 0u;
                count = 0;
            }
            else
            {
                // Byte k of a group is shifted left by 24 - 8k bits, so bytes 0x01 and 0x02 give
                // the tuple 0x01020000.
                tuple |= (uint)b << (24 - count * 8);
                count++;
            }
        }

        // A trailing group of 1 to 3 bytes keeps zeros in its missing low bytes and writes count +
        // 1 digits, so 2 leftover bytes give 3 characters.
        if (count > 0)
        {
            writeGroup(count + 1, tuple);
        }

        // The end marker follows the last group, and empty input gives only the marker.
        encoder.output.Append(StringTable.Lookup(1354100389));
        return encoder.output.ToString();
    }

    private static FontMetrics2 ResolveFont(string name, bool bold, bool italic)
    {
        if (name != null)
        {
            // The name is lowered first so matching ignores case, and a null name skips the
            // matching.
            name = name.ToLower();
        }

        if (name != null)
        {
            if (name == StringTable.Lookup(1354100382) || name == StringTable.Lookup(1354100370))
            {
                return ColorPalettes.GetPrimaryPalette().Select(bold, italic);
            }

            if (name == StringTable.Lookup(1354100354) || name == StringTable.Lookup(1354100342))
            {
                return ColorPalettes.GetSecondaryPalette().Select(bold, italic);
            }

            if (name == StringTable.Lookup(1354100316) || name == StringTable.Lookup(1354100306))
            {
                return ColorPalettes.GetTertiaryPalette().Select(bold, italic);
            }
        }

        // A null name, or one matching none of the six, falls back to the primary palette, as does
        // either name of the first pair.
        return ColorPalettes.GetPrimaryPalette().Select(bold, italic);
    }

    /// <summary>
    /// create runs only on a miss and its result is stored before returning, so each key causes at
    /// most one registration.
    /// </summary>
    private static TValue GetOrAdd<TKey, TValue>(TKey key, Dictionary<TKey, TValue> cache, Func<TValue> create)
    {
        TValue value;
        if (cache.TryGetValue(key, out value))
        {
            return value;
        }

        value = create();
        cache[key] = value;
        return value;
    }

    private PdfObject CreateObject()
    {
        // The number is taken from the list size before adding, so numbers start at 1 and rise by
        // one with no gaps.
        PdfObject obj = new PdfObject(objects.Count + 1);
        objects.Add(obj);
        return obj;
    }

    private PdfObject CreateObject(PdfWriter.PdfObjectKind kind)
    {
        PdfObject obj = CreateObject();
        // The kind is stored under one fixed key.
        obj.Set(StringTable.Lookup(1354100284), kind);
        return obj;
    }

    private string CreateExtGState(string key, object value)
    {
        PdfObject state = CreateObject(PdfWriter.PdfObjectKind.ExtGState);
        state.Set(key, value);
        // The suffix is the count before adding, so the first state gets suffix 0 and the next
        // gets 1.
        string name = StringTable.Lookup(1354100272) + extGStates.Count.ToString();
        extGStates.Add(name, state);
        return name;
    }

    private string RegisterImage(FontMetrics source)
    {
        // The index is read before the image is added to xObjects, so the first image gets 1; an
        // alpha mask is not added to xObjects and does not move the index on.
        int index = xObjects.Count + 1;
        PdfObject image = CreateObject(PdfWriter.PdfObjectKind.XObject);
        image.Set(StringTable.Lookup(1354100266), StringTable.Lookup(1354100249));
        image.Set(StringTable.Lookup(1354100238), source.GetWidth());
        image.Set(StringTable.Lookup(1354100227), source.GetHeight());
        image.Set(StringTable.Lookup(1354100721), StringTable.Lookup(1354069760) + source.GetColorSpace().ToString());
        image.Set(StringTable.Lookup(1354100707), source.GetBitsPerComponent());
        image.Set(StringTable.Lookup(1354100686), source.GetInterpolate());
        // Its digits lie between '!' and 'u' or are 'z', so none of them is a brace that the
        // AppendFormat inside Append would parse.
        string data = EncodeAscii85(source.GetData());
        // WriteTo sets this length entry again from the content's length when the object is
        // written.
        image.Set(StringTable.Lookup(1354097780), data.Length);
        image.Set(StringTable.Lookup(1354100662), StringTable.Lookup(1354100644));
        image.Append(data, new object[0]);
        string name = StringTable.Lookup(1354100249) + index.ToString();
        xObjects.Add(name, image);

        // Only a source with alpha data gets a mask: a second XObject with the same size, bits and
        // interpolation but its own color space, linked from the image under one key.
        if (source.GetAlphaData() != null)
        {
            PdfObject mask = CreateObject(PdfWriter.PdfObjectKind.XObject);
            mask.Set(StringTable.Lookup(1354100266), StringTable.Lookup(1354100249));
            mask.Set(StringTable.Lookup(1354100238), source.GetWidth());
            mask.Set(StringTable.Lookup(1354100227), source.GetHeight());
            mask.Set(StringTable.Lookup(1354100721), StringTable.Lookup(1354100625));
            mask.Set(StringTable.Lookup(1354100707), source.GetBitsPerComponent());
            mask.Set(StringTable.Lookup(1354100686), source.GetInterpolate());
            string maskData = EncodeAscii85(source.GetAlphaData());
            mask.Set(StringTable.Lookup(1354097780), maskData.Length);
            mask.Set(StringTable.Lookup(1354100662), StringTable.Lookup(1354100644));
            mask.Append(maskData, new object[0]);
            image.Set(StringTable.Lookup(1354100611), mask);
        }

        return name;
    }

    private string RegisterFont(FontMetrics2 font)
    {
        PdfObject descriptor = null;
        // A font whose descriptor equals the default value gets no descriptor object and no width
        // entries, only the three name entries.
        if (font.GetDescriptor() != default(FontDescriptor))
        {
            descriptor = CreateObject(PdfWriter.PdfObjectKind.FontDescriptor);
            descriptor.Set(StringTable.Lookup(1354100592), font.GetAscender());
            descriptor.Set(StringTable.Lookup(1354100582), font.GetDescender());
            descriptor.Set(StringTable.Lookup(1354100567), font.GetCapHeight());
            descriptor.Set(StringTable.Lookup(1354100550), font.GetStemV());
            descriptor.Set(StringTable.Lookup(1354100539), font.GetMissingWidths());
            descriptor.Set(StringTable.Lookup(1354100523), font.GetFlags());
            descriptor.Set(StringTable.Lookup(1354100502), font.GetItalicAngle());
            descriptor.Set(StringTable.Lookup(1354100491), font.GetXMin());
            descriptor.Set(StringTable.Lookup(1354099962), StringTable.Lookup(1354069760) + font.GetBaseFont());
        }

        PdfObject fontObject = CreateObject(PdfWriter.PdfObjectKind.Font);
        fontObject.Set(StringTable.Lookup(1354100266), StringTable.Lookup(1354069760) + font.GetDescriptor().ToString());
        fontObject.Set(StringTable.Lookup(1354099946), StringTable.Lookup(1354069760) + font.GetEncoding().ToString());
        fontObject.Set(StringTable.Lookup(1354099930), StringTable.Lookup(1354069760) + font.GetFontName());
        if (descriptor != null)
        {
            fontObject.Set(StringTable.Lookup(1354099914), descriptor);
        }

        if (font.GetDescriptor() != default(FontDescriptor))
        {
            fontObject.Set(StringTable.Lookup(1354099888), font.GetFirstChar());
            // The last character comes from the width count, so a first character of 32 with 95
            // widths gives 126.
            fontObject.Set(StringTable.Lookup(1354099873), font.GetFirstChar() + font.GetWidths().Length - 1);
            fontObject.Set(StringTable.Lookup(1354099857), font.GetWidths());
        }

        // Names are numbered from 1 by how many fonts already exist, so each call makes a new
        // name; DrawText's cache keeps a font from being registered twice.
        int index = fonts.Count + 1;
        string name = StringTable.Lookup(1354099847) + index.ToString();
        fonts.Add(name, fontObject);
        return name;
    }

    /// <summary>
    /// Every drawing call ends here or in WriteRaw, and both throw until AddPage or SetPageSize has
    /// made page content; Write ends the line and WriteRaw does not.
    /// </summary>
    private void Write(string format, params object[] args)
    {
        if (currentContent == null)
        {
            throw new InvalidOperationException(StringTable.Lookup(1354099832));
        }

        currentContent.AppendLine(format, args);
    }

    private void WriteRaw(string format, params object[] args)
    {
        if (currentContent == null)
        {
            throw new InvalidOperationException(StringTable.Lookup(1354099832));
        }

        currentContent.Append(format, args);
    }

    private string RegisterCurrentFont()
    {
        return RegisterFont(currentFont);
    }

    internal sealed partial class PdfObject : PdfWriter.IPdfReference
    {
        private readonly Dictionary<string, object> entries;
        private readonly int id;
        private readonly StringBuilder content;

        public PdfObject(int id)
        {
            this.id = id;
            content = new StringBuilder();
            entries = new Dictionary<string, object>();
        }

        public int GetObjectNumber()
        {
            return id;
        }

        public void Set(string key, object value)
        {
            // Setting a key again replaces its value.
            entries[key] = value;
        }

        public void Append(string format, params object[] args)
        {
            // Formatting uses the invariant culture, so numbers are written with a '.' decimal
            // point whatever the machine's culture.
            content.AppendFormat(System.Globalization.CultureInfo.InvariantCulture, format, args);
        }

        public void AppendLine(string format, params object[] args)
        {
            Append(format, args);
            content.Append('\n');
        }

        /// <summary>
        /// Writes the object: its dictionary, then its content as a stream when it has any, with
        /// the stream's length set in the dictionary under the same key RegisterImage uses.
        /// </summary>
        public void WriteTo(PdfWriter writer)
        {
            writer.WriteLine("{0} 0 obj", id);
            if (content.Length > 0)
            {
                // The length is set before the dictionary is written so that it covers all
                // appended content, replacing any length set earlier.
                entries[StringTable.Lookup(1354097780)] = content.Length;
            }
            writer.WriteDictionary(entries);
            writer.WriteNewLine();
            if (content.Length > 0)
            {
                writer.WriteLine("stream");
                writer.Write(content.ToString());
                writer.WriteNewLine();
                writer.WriteLine("endstream");
            }
            writer.WriteLine("endobj");
        }
    }

    // The fill opacity, a graphics state of its own for each value.
    private sealed partial class NumberClosure
    {
        public PdfDocument owner;
        public double value;

        public string CreateName()
        {
            return owner.CreateExtGState("/ca", value);
        }
    }

    // The stroke opacity, a graphics state of its own for each value.
    private sealed partial class NumberClosureB
    {
        public PdfDocument owner;
        public double value;

        public string CreateName()
        {
            return owner.CreateExtGState("/CA", value);
        }
    }

    private sealed partial class ImageClosure
    {
        public PdfDocument owner;
        public FontMetrics image;

        public string CreateName()
        {
            // Kept in a closure so that RegisterImage runs only when GetOrAdd misses.
            return owner.RegisterImage(image);
        }
    }

    private sealed partial class Ascii85Encoder
    {
        /// <summary>
        /// EncodeAscii85 makes it five long, one slot for each base-85 digit of a group.
        /// </summary>
        public byte[] buffer;
        public StringBuilder output;

        /// <summary>
        /// Writes the first count of the five base-85 digits of a group, most significant first;
        /// a last group of n bytes writes n + 1 digits.
        /// </summary>
        public void WriteGroup(int count, uint tuple)
        {
            for (int i = buffer.Length - 1; i >= 0; i--)
            {
                // Digits are filled from the least significant end, each being the remainder mod
                // 85 offset from '!', so a tuple of 85 fills the buffer with '!', '!', '!', '"',
                // '!'.
                buffer[i] = (byte)(tuple % 85u + '!');
                tuple /= 85u;
            }
            for (int i = 0; i < count; i++)
            {
                output.Append((char)buffer[i]);
            }
        }
    }
}
