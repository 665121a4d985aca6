/*
 * Modal popup shown by the chat command when no chat tool is installed; its button closes it.
 */
using System.Windows;
using System.Windows.Controls;

namespace IxvaVan.JalveraAccessNotifier
{
    /// <summary>
    /// Interaction logic for ChatMessagePopUp.xaml
    /// </summary>
    public partial class ChatMessagePopUp : Window
    {
        public ChatMessagePopUp()
        {
            InitializeComponent();
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
    }
}
