/*
 * Holds four gradient objects, one DockPanelGradient and three TabGradient, each read and replaced
 * through a same-named pair of get and set methods, while the TypeConverter attribute hands
 * conversion of the whole object to ComponentSettingsConverter.
 */
using System.ComponentModel;

[TypeConverter(typeof (ComponentSettingsConverter))]
public class ComponentSettings
{
  /// <summary>
  /// Each field starts as a new instance, so getters return non-null until a setter stores null,
  /// which is not checked.
  /// </summary>
  private DockPanelGradient options = new DockPanelGradient();
  private TabGradient header = new TabGradient();
  private TabGradient summary = new TabGradient();
  private TabGradient footer = new TabGradient();

  public DockPanelGradient Options()
  {
    return this.options;
  }

  public void Options(DockPanelGradient value)
  {
    this.options = value;
  }

  public TabGradient Header()
  {
    return this.header;
  }

  public void Header(TabGradient value)
  {
    this.header = value;
  }

  public TabGradient Summary()
  {
    return this.summary;
  }

  public void Summary(TabGradient value)
  {
    this.summary = value;
  }

  public TabGradient Footer()
  {
    return this.footer;
  }

  public void Footer(TabGradient value)
  {
    this.footer = value;
  }
}
