/// <summary>
/// Builds a fixed set of text styles on construction and afterwards only stores them behind get/set
/// pairs. A body style gets the body font, size 11 and a vertical offset of 10. The title,
/// emphasis, monospace and code styles and the top heading are parented to it, and the quote style
/// is parented to monospace. Each heading level after the first is parented to the level above, so
/// the five headings form a chain back to the body style. Spacing, caption and font family are
/// filled in last, the latter two from the string table.
/// </summary>
internal sealed class StyleSheet
{
        private Style titleStyle;
        private Style baseStyle;
        private string caption;
        private Style emphasisStyle;
        private Style[] headingStyles;
        private BoundingBox2 spacing;
        private string fontFamily;
        private Style codeStyle;
        private Style quoteStyle;
        private Style monospaceStyle;

        public StyleSheet(string headingFont = "Arial", string bodyFont = "Verdana", string monoFont = "Courier New")
        {
            var body = new Style();
            body.SetFontName(bodyFont);
            body.SetFontSize(11.0);
            body.SetOffsetY(10.0);
            SetBaseStyle(body);
            // There are five heading levels, with index 0 the largest; the array is stored before
            // the loop below because the loop reads it back through the getter.
            var headings = new Style[5];
            SetHeadingStyles(headings);
            Style[] levels = GetHeadingStyles();
            var first = 0;
            var topHeading = new Style();
            topHeading.SetParent(GetBaseStyle());
            topHeading.SetFontName(headingFont);
            topHeading.SetRotation(12.0);
            topHeading.SetOffsetY(3.0);
            levels[first] = topHeading;
            // Levels 1 to 4 each take the level before as parent, so creating them in increasing
            // order ensures each parent is already in the array before its child refers to it.
            for (var level = 1; level < GetHeadingStyles().Length; level++)
            {
                Style[] targets = GetHeadingStyles();
                var target = level;
                var heading = new Style();
                heading.SetParent(GetHeadingStyles()[level - 1]);
                targets[target] = heading;
            }

            // Bold is set on all five levels explicitly, and only after the loop has filled every
            // slot; run earlier, this would reach null entries in slots 1 to 4.
            foreach (var heading in GetHeadingStyles())
                heading.SetBold(true);

            // Sizes step down from 16 to 11, so level 4 ends up the same size as the body text.
            GetHeadingStyles()[0].SetFontSize(16.0);
            GetHeadingStyles()[1].SetFontSize(14.0);
            GetHeadingStyles()[2].SetFontSize(13.0);
            GetHeadingStyles()[3].SetFontSize(12.0);
            GetHeadingStyles()[4].SetFontSize(11.0);
            // Only levels 0 and 1 are given an explicit visibility; levels 2 to 4 set none
            // themselves.
            GetHeadingStyles()[0].SetVisible(true);
            GetHeadingStyles()[1].SetVisible(false);

            var title = new Style();
            title.SetParent(GetBaseStyle());
            SetTitleStyle(title);

            var emphasis = new Style();
            emphasis.SetParent(GetBaseStyle());
            emphasis.SetItalic(true);
            SetEmphasisStyle(emphasis);

            var monospace = new Style();
            monospace.SetParent(GetBaseStyle());
            monospace.SetFontName(monoFont);
            // Monospace replaces the body's vertical offset of 10 with 0 and adds a horizontal
            // offset and a line spacing of 3.
            monospace.SetOffsetY(0.0);
            monospace.SetLineSpacing(3.0);
            monospace.SetOffsetX(3.0);
            SetMonospaceStyle(monospace);

            var quote = new Style();
            // Quote is parented to monospace rather than the body, so it sits one step further
            // down the chain and only adds bold.
            quote.SetParent(GetMonospaceStyle());
            quote.SetBold(true);
            SetQuoteStyle(quote);

            var code = new Style();
            code.SetParent(GetBaseStyle());
            code.SetItalic(true);
            code.SetRotation(10.0);
            code.SetOffsetY(3.0);
            SetCodeStyle(code);
            // Spacing is built from the single value 25.
            SetSpacing(new BoundingBox2(25.0));
            SetCaption(StringTable.Lookup(1354099132));
            SetFontFamily(StringTable.Lookup(1354099114));
        }

        public Style GetTitleStyle()
        {
            return titleStyle;
        }

        public void SetTitleStyle(Style value)
        {
            titleStyle = value;
        }

        public Style GetBaseStyle()
        {
            return baseStyle;
        }

        public void SetBaseStyle(Style value)
        {
            baseStyle = value;
        }

        public string GetCaption()
        {
            return caption;
        }

        public void SetCaption(string value)
        {
            caption = value;
        }

        public Style GetEmphasisStyle()
        {
            return emphasisStyle;
        }

        public void SetEmphasisStyle(Style value)
        {
            emphasisStyle = value;
        }

        public Style[] GetHeadingStyles()
        {
            return headingStyles;
        }

        public void SetHeadingStyles(Style[] value)
        {
            headingStyles = value;
        }

        public BoundingBox2 GetSpacing()
        {
            return spacing;
        }

        public void SetSpacing(BoundingBox2 value)
        {
            spacing = value;
        }

        public string GetFontFamily()
        {
            return fontFamily;
        }

        public void SetFontFamily(string value)
        {
            fontFamily = value;
        }

        public Style GetCodeStyle()
        {
            return codeStyle;
        }

        public void SetCodeStyle(Style value)
        {
            codeStyle = value;
        }

        public Style GetQuoteStyle()
        {
            return quoteStyle;
        }

        public void SetQuoteStyle(Style value)
        {
            quoteStyle = value;
        }

        public Style GetMonospaceStyle()
        {
            return monospaceStyle;
        }

        public void SetMonospaceStyle(Style value)
        {
            monospaceStyle = value;
        }
}
