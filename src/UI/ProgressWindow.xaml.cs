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
    public partial class ProgressWindow : Window
    {
        public ProgressWindow()
        {
            InitializeComponent();
        }

        public void UpdateProgress(int value)
        {
            pbProgress.Value = value;
        }

        public void CloseProgressBar()
        {
            Close();
        }
    }
}
