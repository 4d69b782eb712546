/*
 * WPF user control that loads its XAML layout, then puts the given year and month strings into two
 * named fields.
 */
using System.Windows;
using System.Windows.Controls;
using MySql.Data.MySqlClient;

namespace TimeRec
{
    /// <summary>
    /// DkkLogReport.xaml の相互作用ロジック
    /// </summary>
    public partial class DkkLogReport : UserControl
    {
        public DkkLogReport(string year, string month)
        {
            // Must run first, because selYear and selMonth are created by this XAML load.
            InitializeComponent();
            selYear.Text = year;
            selMonth.Text = month;
        }
    }
}
