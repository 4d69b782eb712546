/*
 * A WPF user control that shows four strings passed to its constructor as the text of its named
 * elements.
 */
using System.Windows;
using System.Windows.Controls;

namespace TimeRec
{
    /// <summary>
    /// AggReport.xaml の相互作用ロジック
    /// </summary>
    public partial class AggReport : UserControl
    {
        public AggReport(string name, string code, string year, string month)
        {
            InitializeComponent();
            // These assignments must follow InitializeComponent, which creates the named elements
            // from the XAML.
            this.empName.Text = name;
            this.empCode.Text = code;
            this.selYear.Text = year;
            this.selMonth.Text = month;
        }
    }
}
