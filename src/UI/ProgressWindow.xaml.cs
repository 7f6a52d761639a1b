/*
 * Code-behind for a progress window whose bar value the caller sets directly and which the caller
 * closes when the work ends.
 */
using System.Windows;

namespace NorneMex.UI
{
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
