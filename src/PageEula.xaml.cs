/*
 * Shows all EULA texts joined in one text box and raises onInstallClick when the accept button is
 * clicked. It reports a white close button through IPageWithCustomCloseButton, and
 * LockInstallButton can disable acceptance.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;

namespace InstallerWPFUI
{
    public partial class PageEula : UserControl, IPageWithCustomCloseButton
    {
        public Button btnInstall;

        public event RoutedEventHandler onInstallClick;

        const string eulaTitle = "This EULA covers the following DevExpress Technologies. Please read the entire EULA carefully - and go from one EULA to the next EULA in text";
        /// <summary>
        /// Puts a rule line between texts, with a blank line above and below it.
        /// </summary>
        string eulaSeparator = string.Format("{0}{0}======================================================={0}{0}", Environment.NewLine);

        public PageEula()
        {
            InitializeComponent();
        }

        public void SetEula(string[] eulas)
        {
            // Two texts get one separator between them, and a single text gets none.
            EulaText = string.Join(eulaSeparator, eulas);
        }

        string EulaText
        {
            get
            {
                return this.textBoxEula.Text;
            }
            set
            {
                // Unchanged text skips resetting the presenter's content.
                if (this.textBoxEula.Text == value)
                    return;
                this.textBoxEula.Text = value;
                licensePresenter.Content = eulaContent;
            }
        }

        public CloseButtonStyle GetCloseButtonStyle()
        {
            return CloseButtonStyle.White;
        }

        public void LockInstallButton()
        {
            this.btnAcceptInstall.IsEnabled = false;
        }

        private void btnAcceptInstall_Click(object sender, RoutedEventArgs e)
        {
            if (onInstallClick != null)
                onInstallClick(this, null);
        }
    }
}
