/*
 * Shows an install screen with a caption, an optional version and an annotation text, and turns
 * its two buttons into the onInstallTrialClick and onInstallRegisterClick events, each raised with
 * this page as sender and null args.
 */
using System.Windows;
using System.Windows.Controls;

namespace InstallerWPFUI
{
    public partial class PageInstall: UserControl, IPageWithCustomCloseButton
    {
        public event RoutedEventHandler onInstallTrialClick;
        public event RoutedEventHandler onInstallRegisterClick;

        public PageInstall()
        {
            InitializeComponent();
        }

        bool isUpdate;
        public void Init(string caption, string versionString, string annotation)
        {
            tbCaption.Text = caption;
            // A null or empty version clears the field instead of leaving a lone space.
            if (string.IsNullOrEmpty(versionString))
            {
                tbVersion.Text = string.Empty;
            }
            else
            {
                tbVersion.Text = " " + versionString;
            }
            tbMainText.Text = annotation;
        }

        public void Init(string caption, string annotation)
        {
            // Passing an empty version routes to the branch above that clears the version text.
            Init(caption, string.Empty, annotation);
        }

        public void SetRegisteredDisabled()
        {
            // Nothing in this class enables the button again, so it stays disabled for the life of
            // this page instance.
            btnInstallRegister.IsEnabled = false;
        }

        void btnInstallRegister_Click(object sender, RoutedEventArgs e)
        {
            if (onInstallRegisterClick != null)
            {
                // Args are null, so listeners tell trial from register only by which event fired,
                // not by anything in the arguments.
                onInstallRegisterClick(this, null);
            }
        }

        void btnInstallTrial_Click(object sender, RoutedEventArgs e)
        {
            if (onInstallTrialClick != null)
            {
                onInstallTrialClick(this, null);
            }
        }

        public CloseButtonStyle GetCloseButtonStyle()
        {
            return CloseButtonStyle.White;
        }
    }
}
