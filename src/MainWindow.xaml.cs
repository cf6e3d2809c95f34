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
            // The game reports its ended state back through owner.
            mainUserControl1.owner = this;
        }
        public void EnableSaveGameMenuItem(bool enable)
        {
            menuItemSaveGame.IsEnabled = enable;
        }
        private void menuItemLoadGame_Click(object sender, RoutedEventArgs e)
        {
            mainUserControl1.LoadGame();
        }
        private void menuItemSaveGame_Click(object sender, RoutedEventArgs e)
        {
            // Redraws so an error from the save shows at once.
            mainUserControl1.verb_save();
            mainUserControl1.InvalidateVisual();
        }
        private void menuItemAbout_Click(object sender, RoutedEventArgs e)
        {
            AboutBox aboutBox = new AboutBox();
            aboutBox.Owner = this;
            aboutBox.ShowDialog();
        }
    }
}
