/*
 * Collects the install destination folder and passes on the install click from an embedded EULA
 * page only when a folder path is present. With an empty path it marks the text box invalid
 * through its Tag, using a localized word read lazily from resources. Otherwise it clears that
 * mark and raises its own onInstallClick. A folder browser dialog can fill in the path, and the
 * install-button lock and EULA text are forwarded to the embedded page.
 */
using System.Windows;
using System.Windows.Controls;

namespace InstallerWPFUI
{
    /// <summary>
    /// Interaction logic for PageDestination.xaml
    /// </summary>
    public partial class PageDestination : UserControl, IPageWithCustomCloseButton
    {
        public event RoutedEventHandler onInstallClick;

        private string invalidStateWord;
        /// <summary>
        /// Set once in the constructor and returned unchanged by GetCloseButtonStyle.
        /// </summary>
        private CloseButtonStyle closeButtonStyle;

        public string Destination
        {
            get { return tbDestination.Text; }
            set { tbDestination.Text = value; }
        }

        public PageDestination()
        {
            InitializeComponent();
            // The embedded page's install click is intercepted here so the path check runs before
            // this page's own event fires.
            pageEula.onInstallClick += new RoutedEventHandler(pageEula_onInstallClick);
            closeButtonStyle = CloseButtonStyle.Silver;
        }

        public void SetEula(string[] eulas)
        {
            pageEula.SetEula(eulas);
        }


        void pageEula_onInstallClick(object sender, RoutedEventArgs e)
        {
            if (string.IsNullOrEmpty(tbDestination.Text))
            {
                if (string.IsNullOrEmpty(invalidStateWord))
                {
                    // Looked up once from the first merged dictionary and cached, so later
                    // empty-path clicks reuse the same word.
                    invalidStateWord = (string)this.Resources.MergedDictionaries[0]["InvalidStateString"];
                }
                // The Tag carries the invalid-state word for the text box, and onInstallClick is
                // not raised.
                tbDestination.Tag = invalidStateWord;
            }
            else
            {
                if (!string.IsNullOrEmpty((string)tbDestination.Tag))
                {
                    tbDestination.Tag = string.Empty;
                }
                if (onInstallClick != null)
                {
                    // Subscribers receive this page as sender and null event args.
                    onInstallClick(this, null);
                }
            }
        }

        private void btnBrowse_Click(object sender, RoutedEventArgs e)
        {
            System.Windows.Forms.FolderBrowserDialog folderDialog = new System.Windows.Forms.FolderBrowserDialog();
            // The dialog opens at the current path; on cancel the text box keeps its old value.
            folderDialog.SelectedPath = Destination;
            if (folderDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                tbDestination.Text = folderDialog.SelectedPath;
            }
        }

        public void LockInstallButton()
        {
            pageEula.LockInstallButton();
        }

        #region IPageWithCustomCloseButton Members

        public CloseButtonStyle GetCloseButtonStyle()
        {
            return closeButtonStyle;
        }

        #endregion

        private void tbDestination_TextChanged(object sender, TextChangedEventArgs e)
        {
        }
    }
}
