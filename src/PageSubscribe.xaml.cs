/*
 * Subscription form control that exposes the entered first name, surname, email and mailing
 * checkbox as read-only values. It raises onNextClick with this page as the sender and null args,
 * so the host can read those values.
 */
using System.Windows;
using System.Windows.Controls;

namespace InstallerWPFUI
{
    /// <summary>
    /// Interaction logic for PageSubscribe.xaml
    /// </summary>
    public partial class PageSubscribe : UserControl
    {
        public event RoutedEventHandler onNextClick;

        public string UserName
        {
            get { return tbUserName.Text; }
        }

        public string UserSurname
        {
            get { return tbUserSurname.Text; }
        }

        public string UserEmail
        {
            get { return tbUserEmail.Text; }
        }

        public bool IsNeedSendEmails
        {
            // A null or false IsChecked gives false.
            get { return cbNeedSendEmails.IsChecked == true; }
        }

        public PageSubscribe()
        {
            InitializeComponent();
        }

        private void btnNext_Click(object sender, RoutedEventArgs e)
        {
            if (onNextClick != null)
                onNextClick(this, null);
        }
    }
}
