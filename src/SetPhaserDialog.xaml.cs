/*
 * Lets the user choose between two phaser settings with a pair of radio buttons. Setting converts
 * to and from the buttons' checked state, so a value can be written before the window is shown and
 * read after it closes.
 */
using System.Windows;
using System.Windows.Controls;

namespace IndiaPalace
{
    /// <summary>
    /// Interaction logic for SetPhaserDialog.xaml
    /// </summary>
    public partial class SetPhaserDialog : Window
    {
        public SetPhaserDialog()
        {
            InitializeComponent();
        }
        public MainUserControl.PhaserSetting Setting
        {
            set
            {
                // Any value other than Blast checks the Stun button.
                if (value == MainUserControl.PhaserSetting.Blast)
                    radioButtonBlast.IsChecked = true;
                else
                    radioButtonStun.IsChecked = true;
            }
            get
            {
                // Only the Blast button is read, so when it is unchecked the result is Stun.
                return radioButtonBlast.IsChecked.Value ? MainUserControl.PhaserSetting.Blast : MainUserControl.PhaserSetting.Stun;
            }
        }

        private void buttonOK_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
    }
}
