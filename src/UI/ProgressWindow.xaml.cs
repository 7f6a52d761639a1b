using System.Windows;
using System.Windows.Controls;


namespace NorneMex.UI
{
    public partial class RecordsWindow : Window
    {

    }
    public partial class ProgressBarWindow : Window
    {

    }
}
