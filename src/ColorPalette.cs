/*
 * Loads an XML colour-scheme document from a byte array and copies named colours from one fixed
 * scheme into a DockPanelColorPalette. The constructor parses the bytes once into an XDocument
 * that lives as long as the object. Initialize then makes one GetColor call per palette slot. Each
 * GetColor call searches that document afresh and returns the face or highlight colour of the
 * named entry, or Transparent when the name is absent. The constructor must run before Initialize.
 * Initialize overwrites every slot it assigns, so a slot whose name is missing becomes Transparent
 * rather than keeping its earlier value.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Xml.Linq;

/// <summary>
/// Reads colour schemes from an XML document and pushes each named colour into the matching parts
/// of a DockPanelColorPalette.
/// </summary>
internal sealed class ColorPalette : IPaletteFactory
{
    /// <summary>
    /// Set only in the constructor and read by every GetColor call; each call walks the scheme's
    /// Color elements again, since nothing is cached.
    /// </summary>
    private XDocument document;

    /// <summary>
    /// The bytes go through a StreamReader, which takes its encoding from a byte-order mark or
    /// defaults to UTF-8. Malformed XML therefore makes XDocument.Load throw during construction,
    /// before Initialize is ever reached.
    /// </summary>
    public ColorPalette(byte[] data)
    {
        this.document = XDocument.Load(new StreamReader(new MemoryStream(data)));
    }

    /// <summary>
    /// Each assignment resolves one colour name through GetColor. The second argument picks the
    /// entry's face child (false) or highlight child (true). A name missing from the scheme does
    /// not leave the slot alone: it sets the slot to Transparent.
    /// </summary>
    public void Initialize(DockPanelColorPalette palette)
    {
        // The default and hovered auto-hide strips take the same three colours with different
        // colour names, so their call order within each group decides which name lands in which slot.
        palette.AutoHideStripDefault.Background = this.GetColor("button_faceoff", false);
        palette.AutoHideStripDefault.Border = this.GetColor("button_leaderboard", false);
        palette.AutoHideStripDefault.Text = this.GetColor("button_options", false);
        // These three names come from StringTable.Lookup with numeric keys. Whatever text that
        // returns is matched against Color names exactly like a literal, and an unmatched result
        // gives Transparent.
        palette.AutoHideStripHovered.Background = this.GetColor(StringTable.Lookup(1353998173), false);
        palette.AutoHideStripHovered.Border = this.GetColor(StringTable.Lookup(1353998135), false);
        palette.AutoHideStripHovered.Text = this.GetColor(StringTable.Lookup(1353998096), false);
        // The highlight-suffixed name goes to Background and the plain name to Text, so the suffix
        // here does not mark a hover colour.
        palette.CommandBarMenuDefault.Background = this.GetColor("dynamic_buttons_background_highlight", false);
        palette.CommandBarMenuDefault.Text = this.GetColor("dynamic_buttons_background", false);
        // The popup's eight default slots each take a distinct numeric_slider or text_field name,
        // so editing one XML entry affects only one slot here.
        palette.CommandBarMenuPopupDefault.Arrow = this.GetColor("numeric_slider_cursor", false);
        palette.CommandBarMenuPopupDefault.BackgroundBottom = this.GetColor("numeric_slider_cursor_background", false);
        palette.CommandBarMenuPopupDefault.BackgroundTop = this.GetColor("numeric_slider_line", false);
        palette.CommandBarMenuPopupDefault.Border = this.GetColor("numeric_slider_number", false);
        palette.CommandBarMenuPopupDefault.Checkmark = this.GetColor("numeric_slider_number_disabled", false);
        palette.CommandBarMenuPopupDefault.CheckmarkBackground = this.GetColor("numeric_slider_value_background", false);
        palette.CommandBarMenuPopupDefault.IconBackground = this.GetColor("text_field_highlight", false);
        palette.CommandBarMenuPopupDefault.Separator = this.GetColor("text_field_selection", false);
        // Only these three disabled slots are assigned; this method touches no other part of
        // CommandBarMenuPopupDisabled.
        palette.CommandBarMenuPopupDisabled.Checkmark = this.GetColor("scrollpane_scrollbar_button", false);
        palette.CommandBarMenuPopupDisabled.CheckmarkBackground = this.GetColor("scrollpane_scrollbar_button_background", false);
        palette.CommandBarMenuPopupDisabled.Text = this.GetColor("scrollpane_scrollbar_slider", false);
        palette.CommandBarMenuPopupHovered.Arrow = this.GetColor("spectator_chat_background", false);
        palette.CommandBarMenuPopupHovered.Checkmark = this.GetColor("spectator_chat_banner", false);
        palette.CommandBarMenuPopupHovered.CheckmarkBackground = this.GetColor("spectator_chat_button", false);
        palette.CommandBarMenuPopupHovered.ItemBackground = this.GetColor("spectator_chat_outline", false);
        // The same entry feeds ItemBackground just above through its face child and Text here
        // through its highlight child. One XML Color element thus drives two slots, and both its
        // face and highlight children must exist.
        palette.CommandBarMenuPopupHovered.Text = this.GetColor("spectator_chat_outline", true);
        palette.CommandBarMenuTopLevelHeaderHovered.Background = this.GetColor("tabbed_pane_tab_background", false);
        palette.CommandBarMenuTopLevelHeaderHovered.Border = this.GetColor("tabbed_pane_tab_background_highlight", false);
        palette.CommandBarMenuTopLevelHeaderHovered.Text = this.GetColor("tabbed_pane_tab_background_selected", false);
        palette.CommandBarToolbarDefault.Background = this.GetColor("table_button", false);
        palette.CommandBarToolbarDefault.Border = this.GetColor("table_column_1", false);
        palette.CommandBarToolbarDefault.Grip = this.GetColor("table_column_2", false);
        // table_column_4 is passed to OverflowButtonBackground and table_column_3 to Tray further
        // down, so names and setters do not follow numeric order here.
        palette.CommandBarToolbarDefault.OverflowButtonBackground = this.GetColor("table_column_4", false);
        palette.CommandBarToolbarDefault.OverflowButtonGlyph = this.GetColor("table_header_button", false);
        palette.CommandBarToolbarDefault.Separator = this.GetColor("table_header_column", false);
        palette.CommandBarToolbarDefault.SeparatorAccent = this.GetColor("table_header_column_cursor", false);
        palette.CommandBarToolbarDefault.Tray = this.GetColor("table_column_3", false);
        // The checked button's three slots follow the entry order of the vertical_scroll names:
        // border to Background, dot to Border, active dot to Text.
        palette.CommandBarToolbarButtonChecked.Background = this.GetColor("vertical_scroll_border", false);
        palette.CommandBarToolbarButtonChecked.Border = this.GetColor("vertical_scroll_dot", false);
        palette.CommandBarToolbarButtonChecked.Text = this.GetColor("vertical_scroll_dot_active", false);
        // Border takes the highlight variant and Text the base name, which reverses the usual
        // base-then-highlight order of the groups around it.
        palette.CommandBarToolbarButtonCheckedHovered.Border = this.GetColor("map_vote_panel_background_highlight", false);
        palette.CommandBarToolbarButtonCheckedHovered.Text = this.GetColor("map_vote_panel_background", false);
        palette.CommandBarToolbarButtonDefault.Arrow = this.GetColor("document_background", false);
        palette.CommandBarToolbarButtonHovered.Arrow = this.GetColor("lobby_menu_right_panel_background", false);
        palette.CommandBarToolbarButtonHovered.Separator = this.GetColor("lobby_menu_title", false);
        palette.CommandBarToolbarButtonPressed.Arrow = this.GetColor("member_list_mate_panel", false);
        palette.CommandBarToolbarButtonPressed.Background = this.GetColor("member_list_player_panel", false);
        palette.CommandBarToolbarButtonPressed.Text = this.GetColor("member_list_scroll_panel", false);
        palette.CommandBarToolbarOverflowHovered.Background = this.GetColor("text_field_background", false);
        palette.CommandBarToolbarOverflowHovered.Glyph = this.GetColor("text_field_outline", false);
        palette.CommandBarToolbarOverflowPressed.Background = this.GetColor("text_field_display_panel", false);
        palette.CommandBarToolbarOverflowPressed.Glyph = this.GetColor("text_field_panel_outline", false);
        palette.OverflowButtonDefault.Glyph = this.GetColor("panel_background", false);
        palette.OverflowButtonHovered.Background = this.GetColor("checkboxradiobutton_text", false);
        palette.OverflowButtonHovered.Border = this.GetColor("checkboxradiobutton_text_highlight", false);
        palette.OverflowButtonHovered.Glyph = this.GetColor("checkboxradiobutton_text_selected", false);
        palette.OverflowButtonPressed.Background = this.GetColor("list_item_text", false);
        palette.OverflowButtonPressed.Border = this.GetColor("list_item_text_highlight", false);
        palette.OverflowButtonPressed.Glyph = this.GetColor("list_item_text_selected", false);
        // The menu_normal, menu_highlight and menu_select names map to Background, Button and Text
        // in that order; the inactive tab below repeats the pattern with the menu_item names.
        palette.TabSelectedActive.Background = this.GetColor("menu_normal", false);
        palette.TabSelectedActive.Button = this.GetColor("menu_highlight", false);
        palette.TabSelectedActive.Text = this.GetColor("menu_select", false);
        palette.TabSelectedInactive.Background = this.GetColor("menu_item_disabled", false);
        palette.TabSelectedInactive.Button = this.GetColor("menu_item_highlight", false);
        palette.TabSelectedInactive.Text = this.GetColor("menu_item_selected", false);
        // Text receives the no-outline headline before Background receives the outlined one; the
        // pairing is by name, not by position.
        palette.TabUnselected.Text = this.GetColor("pane_headline_no_outline", false);
        palette.TabUnselected.Background = this.GetColor("pane_headline", false);
        palette.TabUnselectedHovered.Background = this.GetColor("table_column_text_normal", false);
        palette.TabUnselectedHovered.Button = this.GetColor("table_column_text_highlight", false);
        palette.TabUnselectedHovered.Text = this.GetColor("table_column_text_selected", false);
        palette.TabButtonSelectedActiveHovered.Background = this.GetColor("tabbed_pane_tab_text", false);
        palette.TabButtonSelectedActiveHovered.Border = this.GetColor("tabbed_pane_tab_text_highlight", false);
        palette.TabButtonSelectedActiveHovered.Glyph = this.GetColor("tabbed_pane_tab_text_selected", false);
        // The pressed tab-button names come from StringTable.Lookup, like the hovered strip above,
        // and fall back to Transparent when the returned text matches no Color entry.
        palette.TabButtonSelectedActivePressed.Background = this.GetColor(StringTable.Lookup(1353991278), false);
        palette.TabButtonSelectedActivePressed.Border = this.GetColor(StringTable.Lookup(1353991236), false);
        palette.TabButtonSelectedActivePressed.Glyph = this.GetColor(StringTable.Lookup(1353991192), false);
        palette.TabButtonSelectedInactiveHovered.Background = this.GetColor("table_header_text", false);
        palette.TabButtonSelectedInactiveHovered.Border = this.GetColor("table_header_text_highlight", false);
        palette.TabButtonSelectedInactiveHovered.Glyph = this.GetColor("table_header_text_selected", false);
        palette.TabButtonUnselectedTabHoveredButtonPressed.Background = this.GetColor("table_text", false);
        palette.TabButtonUnselectedTabHoveredButtonPressed.Border = this.GetColor("table_text_highlight", false);
        palette.TabButtonUnselectedTabHoveredButtonPressed.Glyph = this.GetColor("table_text_selected", false);
        palette.TabButtonUnselectedTabHoveredButtonHovered.Background = this.GetColor(StringTable.Lookup(1353990884), false);
        palette.TabButtonUnselectedTabHoveredButtonHovered.Border = this.GetColor(StringTable.Lookup(1353990853), false);
        palette.TabButtonUnselectedTabHoveredButtonHovered.Glyph = this.GetColor(StringTable.Lookup(1353990812), false);
        palette.TabButtonSelectedInactivePressed.Background = this.GetColor(StringTable.Lookup(1353990778), false);
        palette.TabButtonSelectedInactivePressed.Border = this.GetColor(StringTable.Lookup(1353990746), false);
        palette.TabButtonSelectedInactivePressed.Glyph = this.GetColor(StringTable.Lookup(1353990704), false);
        palette.MainWindowActive.Background = this.GetColor("vertical_chat", false);
        palette.MainWindowStatusBarDefault.Background = this.GetColor("vertical_chat_background", false);
        palette.MainWindowStatusBarDefault.Highlight = this.GetColor("mate_chat_background", false);
        // Same pairing as spectator_chat_outline: mate_chat_background's face child sets Highlight
        // and its highlight child sets HighlightText.
        palette.MainWindowStatusBarDefault.HighlightText = this.GetColor("mate_chat_background", true);
        palette.MainWindowStatusBarDefault.ResizeGrip = this.GetColor("vertical_chat_message_background", false);
        palette.MainWindowStatusBarDefault.ResizeGripAccent = this.GetColor("vertical_chat_name_background", false);
        palette.MainWindowStatusBarDefault.Text = this.GetColor("vertical_chat_name_tab_background", false);
        palette.ToolWindowCaptionActive.Background = this.GetColor("button_text", false);
        palette.ToolWindowCaptionActive.Button = this.GetColor("button_text_disabled", false);
        palette.ToolWindowCaptionActive.Grip = this.GetColor("button_text_highlight", false);
        palette.ToolWindowCaptionActive.Text = this.GetColor("button_text_pressed", false);
        palette.ToolWindowCaptionInactive.Background = this.GetColor("radio_text", false);
        palette.ToolWindowCaptionInactive.Button = this.GetColor("radio_text_disabled", false);
        palette.ToolWindowCaptionInactive.Grip = this.GetColor("radio_text_highlight", false);
        palette.ToolWindowCaptionInactive.Text = this.GetColor("radio_text_selected", false);
        palette.ToolWindowCaptionButtonActiveHovered.Background = this.GetColor("vertical_chat_message_text", false);
        palette.ToolWindowCaptionButtonActiveHovered.Border = this.GetColor("vertical_chat_message_text_highlight", false);
        palette.ToolWindowCaptionButtonActiveHovered.Glyph = this.GetColor("vertical_chat_message_text_selected", false);
        palette.ToolWindowCaptionButtonPressed.Background = this.GetColor("vertical_chat_name_text", false);
        palette.ToolWindowCaptionButtonPressed.Border = this.GetColor("vertical_chat_name_text_highlight", false);
        palette.ToolWindowCaptionButtonPressed.Glyph = this.GetColor("vertical_chat_name_text_selected", false);
        palette.ToolWindowCaptionButtonInactiveHovered.Background = this.GetColor("vertical_chat_name_tab_text", false);
        palette.ToolWindowCaptionButtonInactiveHovered.Border = this.GetColor("vertical_chat_name_tab_text_highlight", false);
        palette.ToolWindowCaptionButtonInactiveHovered.Glyph = this.GetColor("vertical_chat_name_tab_text_selected", false);
        palette.ToolWindowTabSelectedActive.Background = this.GetColor("text_field_text", false);
        palette.ToolWindowTabSelectedActive.Text = this.GetColor("text_field_text_disabled", false);
        // This copies the value just set on the active tab, so it must stay after that line above;
        // moving it earlier would copy whatever the active tab held before.
        palette.ToolWindowTabSelectedInactive.Background = palette.ToolWindowTabSelectedActive.Background;
        // Only Background is shared with the active tab; Text resolves its own name.
        palette.ToolWindowTabSelectedInactive.Text = this.GetColor("lobby_menu_players_online_panel_text", false);
        palette.ToolWindowTabUnselected.Text = this.GetColor("paragraph_text", false);
        palette.ToolWindowTabUnselected.Background = this.GetColor("label_text", false);
        palette.ToolWindowTabUnselectedHovered.Background = this.GetColor("text_field_label_text", false);
        palette.ToolWindowTabUnselectedHovered.Text = this.GetColor("text_field_label_text_disabled", false);
        // These two colours are set directly on the palette rather than on a nested state group,
        // again using names returned by StringTable.Lookup.
        palette.ToolWindowBorder = this.GetColor(StringTable.Lookup(1353993804), false);
        palette.ToolWindowSeparator = this.GetColor(StringTable.Lookup(1353993777), false);
        // The dock target's seven slots each take a separate toast name, so a scheme missing any
        // of them leaves that part of the target transparent.
        palette.DockTarget.Background = this.GetColor("toast_error_background", false);
        palette.DockTarget.Border = this.GetColor("toast_error_warning_background", false);
        palette.DockTarget.ButtonBackground = this.GetColor("toast_error_border", false);
        palette.DockTarget.ButtonBorder = this.GetColor("toast_info_background", false);
        palette.DockTarget.GlyphArrow = this.GetColor("toast_info_border", false);
        palette.DockTarget.GlyphBackground = this.GetColor("toast_warning_background", false);
        palette.DockTarget.GlyphBorder = this.GetColor("toast_warning_border", false);
    }

    /// <summary>
    /// Follows Root, then ColorSchemes, then the Default element named by a fixed string, then the
    /// first Color with a matching name, then its face or highlight child, then that child's color
    /// attribute. Example: an entry named panel_background with a face child whose color is 2D2D30,
    /// read with highlight false, becomes "#2D2D30", which gives R 45, G 45, B 48.
    /// </summary>
    private System.Drawing.Color GetColor(string name, bool highlight)
    {
        // The root must have a ColorSchemes child, or Elements is called on null and throws. Only
        // the first Default whose name matches is used, so later duplicates are never read.
        var scheme = this.document.Root.Element("ColorSchemes").Elements("Default").FirstOrDefault<XElement>(delegate (XElement a)
        {
            // Every Default element checked before the match needs a name attribute; Attribute
            // returns null otherwise, and reading Value from it throws.
            return a.Attribute("name").Value == "Slammin Guns";
        });
        string text;
        // With no matching scheme every call returns Transparent, so Initialize then clears every
        // slot it assigns.
        if (scheme == null)
        {
            text = null;
        }
        else
        {
            // The first Color element with the requested name wins; each Color scanned before it
            // must carry a name attribute for the comparison to run.
            XElement colorElement = (from a in scheme.Elements("Color")
                                     where a.Attribute("name").Value == name
                                     select a).FirstOrDefault<XElement>();
            // The null-conditional only covers a missing colour entry. If the entry exists but
            // lacks the requested child or that child lacks a color attribute, the chained calls
            // throw.
            text = colorElement?.Element(highlight ? "highlight" : "face").Attribute("color").Value;
        }
        string hex = text;
        if (hex == null)
        {
            // Transparent has alpha 0, so an unresolved slot draws nothing visible.
            return Color.Transparent;
        }
        // The attribute stores hex digits without a leading hash, which is added here so FromHtml
        // parses it as an HTML hex colour.
        return ColorTranslator.FromHtml("#" + hex);
    }
}
