using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Xml.Linq;

/// <summary>
/// Reads colour schemes from an XML document and pushes each named colour into the matching parts
/// of a ThemePalette.
/// </summary>
internal sealed class ColorPalette : HostContext
{
    private XDocument document;

    /// <summary>
    /// The bytes are parsed as a whole XML document, so malformed data throws here rather than when
    /// colours are applied; a null array throws as well.
    /// </summary>
    public ColorPalette(byte[] data)
    {
        this.document = XDocument.Load(new StreamReader(new MemoryStream(data)));
    }

    /// <summary>
    /// Each setter receives a colour looked up by name; a name absent from the scheme yields
    /// Color.Transparent instead of failing, so a partial scheme still applies.
    /// </summary>
    public void ApplyScheme(ThemePalette palette)
    {
        // The first and second elements take the same three setters with different colour names,
        // so their call order within each group decides which name lands in which slot.
        palette.GetFirstElement().ciy(this.GetColor("button_faceoff", false));
        palette.GetFirstElement().ciz(this.GetColor("button_leaderboard", false));
        palette.GetFirstElement().cja(this.GetColor("button_options", false));
        palette.GetSecondElement().ciy(this.GetColor(StringTable.Lookup(1353998173), false));
        palette.GetSecondElement().ciz(this.GetColor(StringTable.Lookup(1353998135), false));
        palette.GetSecondElement().cja(this.GetColor(StringTable.Lookup(1353998096), false));
        palette.GetDataBinder().kpz(this.GetColor("dynamic_buttons_background_highlight", false));
        palette.GetDataBinder().kqa(this.GetColor("dynamic_buttons_background", false));
        palette.GetPainter().ohm(this.GetColor("numeric_slider_cursor", false));
        palette.GetPainter().ohn(this.GetColor("numeric_slider_cursor_background", false));
        palette.GetPainter().oho(this.GetColor("numeric_slider_line", false));
        palette.GetPainter().ohp(this.GetColor("numeric_slider_number", false));
        palette.GetPainter().ohq(this.GetColor("numeric_slider_number_disabled", false));
        palette.GetPainter().ohr(this.GetColor("numeric_slider_value_background", false));
        palette.GetPainter().ohs(this.GetColor("text_field_highlight", false));
        palette.GetPainter().oht(this.GetColor("text_field_selection", false));
        palette.GetRenderer().jgr(this.GetColor("scrollpane_scrollbar_button", false));
        palette.GetRenderer().jgs(this.GetColor("scrollpane_scrollbar_button_background", false));
        palette.GetRenderer().jgt(this.GetColor("scrollpane_scrollbar_slider", false));
        palette.GetRefreshTimer().mpv(this.GetColor("spectator_chat_background", false));
        palette.GetRefreshTimer().mpw(this.GetColor("spectator_chat_banner", false));
        palette.GetRefreshTimer().mpx(this.GetColor("spectator_chat_button", false));
        palette.GetRefreshTimer().mpy(this.GetColor("spectator_chat_outline", false));
        // The same name is read twice: false takes the face colour and true the highlight child of
        // the same Color element.
        palette.GetRefreshTimer().mpz(this.GetColor("spectator_chat_outline", true));
        palette.GetResultCache().ckx(this.GetColor("tabbed_pane_tab_background", false));
        palette.GetResultCache().cky(this.GetColor("tabbed_pane_tab_background_highlight", false));
        palette.GetResultCache().ckz(this.GetColor("tabbed_pane_tab_background_selected", false));
        palette.GetEventHandler().cpv(this.GetColor("table_button", false));
        palette.GetEventHandler().cpw(this.GetColor("table_column_1", false));
        palette.GetEventHandler().cpx(this.GetColor("table_column_2", false));
        // table_column_4 is passed to cpy and table_column_3 to cqc further down, so names and
        // setters do not follow numeric order here.
        palette.GetEventHandler().cpy(this.GetColor("table_column_4", false));
        palette.GetEventHandler().cpz(this.GetColor("table_header_button", false));
        palette.GetEventHandler().cqa(this.GetColor("table_header_column", false));
        palette.GetEventHandler().cqb(this.GetColor("table_header_column_cursor", false));
        palette.GetEventHandler().cqc(this.GetColor("table_column_3", false));
        palette.GetFactory().hdm(this.GetColor("vertical_scroll_border", false));
        palette.GetFactory().hdn(this.GetColor("vertical_scroll_dot", false));
        palette.GetFactory().hdo(this.GetColor("vertical_scroll_dot_active", false));
        palette.GetServiceProvider().fcb(this.GetColor("map_vote_panel_background_highlight", false));
        palette.GetServiceProvider().fcc(this.GetColor("map_vote_panel_background", false));
        palette.GetController().jiu(this.GetColor("document_background", false));
        palette.GetMonitor().ksk(this.GetColor("lobby_menu_right_panel_background", false));
        palette.GetMonitor().ksl(this.GetColor("lobby_menu_title", false));
        palette.GetScheduler().mtg(this.GetColor("member_list_mate_panel", false));
        palette.GetScheduler().mth(this.GetColor("member_list_player_panel", false));
        palette.GetScheduler().mti(this.GetColor("member_list_scroll_panel", false));
        palette.GetFirstMapper().oji(this.GetColor("text_field_background", false));
        palette.GetFirstMapper().ojj(this.GetColor("text_field_outline", false));
        palette.GetSecondMapper().oji(this.GetColor("text_field_display_panel", false));
        palette.GetSecondMapper().ojj(this.GetColor("text_field_panel_outline", false));
        palette.GetCollection().gzt(this.GetColor("panel_background", false));
        palette.GetFirstBrush().gml(this.GetColor("checkboxradiobutton_text", false));
        palette.GetFirstBrush().gmm(this.GetColor("checkboxradiobutton_text_highlight", false));
        palette.GetFirstBrush().gmn(this.GetColor("checkboxradiobutton_text_selected", false));
        palette.GetSecondBrush().gml(this.GetColor("list_item_text", false));
        palette.GetSecondBrush().gmm(this.GetColor("list_item_text_highlight", false));
        palette.GetSecondBrush().gmn(this.GetColor("list_item_text_selected", false));
        palette.GetFirstPen().elk(this.GetColor("menu_normal", false));
        palette.GetFirstPen().ell(this.GetColor("menu_highlight", false));
        palette.GetFirstPen().elm(this.GetColor("menu_select", false));
        palette.GetSecondPen().elk(this.GetColor("menu_item_disabled", false));
        palette.GetSecondPen().ell(this.GetColor("menu_item_highlight", false));
        palette.GetSecondPen().elm(this.GetColor("menu_item_selected", false));
        // ofu receives the no-outline headline before oft receives the outlined one; the pairing
        // is by name, not by position.
        palette.GetLayout().ofu(this.GetColor("pane_headline_no_outline", false));
        palette.GetLayout().oft(this.GetColor("pane_headline", false));
        palette.GetThirdPen().elk(this.GetColor("table_column_text_normal", false));
        palette.GetThirdPen().ell(this.GetColor("table_column_text_highlight", false));
        palette.GetThirdPen().elm(this.GetColor("table_column_text_selected", false));
        palette.GetThirdBrush().gml(this.GetColor("tabbed_pane_tab_text", false));
        palette.GetThirdBrush().gmm(this.GetColor("tabbed_pane_tab_text_highlight", false));
        palette.GetThirdBrush().gmn(this.GetColor("tabbed_pane_tab_text_selected", false));
        palette.GetFourthBrush().gml(this.GetColor(StringTable.Lookup(1353991278), false));
        palette.GetFourthBrush().gmm(this.GetColor(StringTable.Lookup(1353991236), false));
        palette.GetFourthBrush().gmn(this.GetColor(StringTable.Lookup(1353991192), false));
        palette.GetFifthBrush().gml(this.GetColor("table_header_text", false));
        palette.GetFifthBrush().gmm(this.GetColor("table_header_text_highlight", false));
        palette.GetFifthBrush().gmn(this.GetColor("table_header_text_selected", false));
        palette.GetSixthBrush().gml(this.GetColor("table_text", false));
        palette.GetSixthBrush().gmm(this.GetColor("table_text_highlight", false));
        palette.GetSixthBrush().gmn(this.GetColor("table_text_selected", false));
        palette.GetSeventhBrush().gml(this.GetColor(StringTable.Lookup(1353990884), false));
        palette.GetSeventhBrush().gmm(this.GetColor(StringTable.Lookup(1353990853), false));
        palette.GetSeventhBrush().gmn(this.GetColor(StringTable.Lookup(1353990812), false));
        palette.GetEighthBrush().gml(this.GetColor(StringTable.Lookup(1353990778), false));
        palette.GetEighthBrush().gmm(this.GetColor(StringTable.Lookup(1353990746), false));
        palette.GetEighthBrush().gmn(this.GetColor(StringTable.Lookup(1353990704), false));
        palette.GetGradient().iyv(this.GetColor("vertical_chat", false));
        palette.GetBorder().lzx(this.GetColor("vertical_chat_background", false));
        palette.GetBorder().lzy(this.GetColor("mate_chat_background", false));
        // As with the chat outline, the highlight child of mate_chat_background fills a separate
        // setter.
        palette.GetBorder().lzz(this.GetColor("mate_chat_background", true));
        palette.GetBorder().maa(this.GetColor("vertical_chat_message_background", false));
        palette.GetBorder().mab(this.GetColor("vertical_chat_name_background", false));
        palette.GetBorder().mac(this.GetColor("vertical_chat_name_tab_background", false));
        palette.GetFirstStyle().kmm(this.GetColor("button_text", false));
        palette.GetFirstStyle().kmn(this.GetColor("button_text_disabled", false));
        palette.GetFirstStyle().kmo(this.GetColor("button_text_highlight", false));
        palette.GetFirstStyle().kmp(this.GetColor("button_text_pressed", false));
        palette.GetSecondStyle().kmm(this.GetColor("radio_text", false));
        palette.GetSecondStyle().kmn(this.GetColor("radio_text_disabled", false));
        palette.GetSecondStyle().kmo(this.GetColor("radio_text_highlight", false));
        palette.GetSecondStyle().kmp(this.GetColor("radio_text_selected", false));
        palette.GetNinthBrush().gml(this.GetColor("vertical_chat_message_text", false));
        palette.GetNinthBrush().gmm(this.GetColor("vertical_chat_message_text_highlight", false));
        palette.GetNinthBrush().gmn(this.GetColor("vertical_chat_message_text_selected", false));
        palette.GetTenthBrush().gml(this.GetColor("vertical_chat_name_text", false));
        palette.GetTenthBrush().gmm(this.GetColor("vertical_chat_name_text_highlight", false));
        palette.GetTenthBrush().gmn(this.GetColor("vertical_chat_name_text_selected", false));
        palette.GetEleventhBrush().gml(this.GetColor("vertical_chat_name_tab_text", false));
        palette.GetEleventhBrush().gmm(this.GetColor("vertical_chat_name_tab_text_highlight", false));
        palette.GetEleventhBrush().gmn(this.GetColor("vertical_chat_name_tab_text_selected", false));
        palette.GetFirstPanel().jeh(this.GetColor("text_field_text", false));
        palette.GetFirstPanel().jei(this.GetColor("text_field_text_disabled", false));
        // This copies the value just set on the first panel, so it must stay after the jeh call
        // above; moving it earlier would copy whatever the first panel held before.
        palette.GetSecondPanel().jeh(palette.GetFirstPanel().jeh());
        palette.GetSecondPanel().jei(this.GetColor("lobby_menu_players_online_panel_text", false));
        palette.GetToolbar().mol(this.GetColor("paragraph_text", false));
        palette.GetToolbar().mok(this.GetColor("label_text", false));
        palette.GetThirdPanel().jeh(this.GetColor("text_field_label_text", false));
        palette.GetThirdPanel().jei(this.GetColor("text_field_label_text_disabled", false));
        palette.SetSecondaryColor(this.GetColor(StringTable.Lookup(1353993804), false));
        palette.SetPrimaryColor(this.GetColor(StringTable.Lookup(1353993777), false));
        palette.GetAnimator().llm(this.GetColor("toast_error_background", false));
        palette.GetAnimator().lln(this.GetColor("toast_error_warning_background", false));
        palette.GetAnimator().llo(this.GetColor("toast_error_border", false));
        palette.GetAnimator().llp(this.GetColor("toast_info_background", false));
        palette.GetAnimator().llq(this.GetColor("toast_info_border", false));
        palette.GetAnimator().llr(this.GetColor("toast_warning_background", false));
        palette.GetAnimator().lls(this.GetColor("toast_warning_border", false));
    }

    /// <summary>
    /// Returns the colour named by name from the scheme called "Slammin Guns" under
    /// ColorSchemes/Default, picking the highlight or face child.
    /// </summary>
    private System.Drawing.Color GetColor(string name, bool highlight)
    {
        // A missing root or ColorSchemes element throws, as does a Default element with no name
        // attribute; only a missing matching scheme is handled as null.
        var scheme = this.document.Root.Element("ColorSchemes").Elements("Default").FirstOrDefault<XElement>(delegate (XElement a)
        {
            return a.Attribute("name").Value == "Slammin Guns";
        });
        string text;
        // With no matching scheme every colour falls back to transparent.
        if (scheme == null)
        {
            text = null;
        }
        else
        {
            // If several Color elements share a name, the first in document order wins.
            XElement colorElement = (from a in scheme.Elements("Color")
                                     where a.Attribute("name").Value == name
                                     select a).FirstOrDefault<XElement>();
            // A missing Color element yields null, but a Color element without the requested child
            // or without a color attribute throws.
            text = colorElement?.Element(highlight ? "highlight" : "face").Attribute("color").Value;
        }
        string hex = text;
        if (hex == null)
        {
            return Color.Transparent;
        }
        // The stored value carries no leading '#', so it is added here; "FF8000" becomes "#FF8000"
        // and parses as an opaque orange. Text that is not a valid HTML colour throws.
        return ColorTranslator.FromHtml("#" + hex);
    }
}
