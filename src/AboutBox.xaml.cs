/*
 * A simple about window whose OK button handler only closes it.
 */
using System.Windows;
using System.Windows.Controls;

namespace IndiaPalace
{
    /// <summary>
    /// Interaction logic for AboutBox.xaml
    /// </summary>
    public partial class AboutBox : Window
    {
        public AboutBox()
        {
            InitializeComponent();
        }
        private void buttonOK_Click(object sender, RoutedEventArgs e)
        {
            // Closing the window also returns control to a caller waiting in ShowDialog.
            this.Close();
        }
    }
}
