/// <summary>
/// The controller a plot view uses (ChartRegistry with the plot bindings by default).
/// </summary>
internal interface IChartRegistry : ChartController
{
}
