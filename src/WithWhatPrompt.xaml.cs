/*
 * Asks the user a question whose wording the caller sets, and collects a typed answer that OK
 * leaves in place.
 */
using System.Windows;
using System.Windows.Controls;

namespace IndiaPalace
{
    /// <summary>
    /// Interaction logic for WithWhatPrompt.xaml
    /// </summary>
    public partial class WithWhatPrompt : Window
    {
        public WithWhatPrompt()
        {
            this.InitializeComponent();
            // Focuses the answer box so the user can start typing at once.
            this.textBoxResponse.Focus();
        }
        public string Response
        {
            // Returns the typed text unchanged, which may be empty.
            get { return textBoxResponse.Text; }
        }
        public string PromptText
        {
            // Write-only.
            set { labelWithWhat.Content = value; }
        }
        private void buttonOK_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
    }
}
