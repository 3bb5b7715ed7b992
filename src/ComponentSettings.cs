using System.ComponentModel;

/// <summary>
/// Groups option, header, summary and footer settings. Each starts as a new non-null instance, and
/// the setters store whatever they are given.
/// </summary>
[TypeConverter(typeof (ComponentSettingsConverter))]
public class ComponentSettings
{
  private GradientSettings options = new GradientSettings();
  private SettingValue header = new SettingValue();
  private SettingValue summary = new SettingValue();
  private SettingValue footer = new SettingValue();

  public GradientSettings Options()
  {
    return this.options;
  }

  public void Options(GradientSettings value)
  {
    this.options = value;
  }

  public SettingValue Header()
  {
    return this.header;
  }

  public void Header(SettingValue value)
  {
    this.header = value;
  }

  public SettingValue Summary()
  {
    return this.summary;
  }

  public void Summary(SettingValue value)
  {
    this.summary = value;
  }

  public SettingValue Footer()
  {
    return this.footer;
  }

  public void Footer(SettingValue value)
  {
    this.footer = value;
  }
}
