using System.Windows;
using System.Windows.Controls;

namespace IndiaPalace
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        public MainWindow()
        {
            // Builds the controls from MainWindow.xaml; App.xaml opens this window at startup.
            InitializeComponent();
        }
    }
}
