using System.Windows.Forms;

// The smallest form of DataListForm while src/DataListForm.cs is left out of the build (its plot
// view comes with the plot windows' step), so that DeviceSettingsForm compiles: an empty window in
// place of the sample plot. It goes when that file comes in.
public sealed class DataListForm : Form
{
    public DataListForm(short[] values)
    {
    }
}
