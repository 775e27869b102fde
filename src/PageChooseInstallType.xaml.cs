/*
 * Lets the user pick an install action and reports the choice to a listener through onNextClick.
 * Init fills the caption and version text. SetIsRegister decides which optional button, Register
 * or Modify, leads the action panel. The Next button and the action buttons all raise the same
 * event. Action buttons pass the chosen InstallType as the event's Source, while Next forwards its
 * original arguments unchanged.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace InstallerWPFUI
{
    public partial class PageChooseInstallType : UserControl, IPageWithCustomCloseButton
    {
        public event RoutedEventHandler onNextClick;

        public PageChooseInstallType()
        {
            InitializeComponent();
        }

        public void Init(string caption, string versionString)
        {
            tbCaption.Text = caption;
            // A space is always prefixed, so a null or empty version still leaves a single space
            // here, unlike PageInstall.Init, which clears the field.
            tbVersion.Text = " " + versionString;
        }

        void btnNext_Click(object sender, RoutedEventArgs e)
        {
            if (onNextClick != null)
            {
                onNextClick(this, e);
            }
        }

        public void SetIsRegister(bool isRegister, bool isRegisterAvailable)
        {
            // Both optional buttons are taken out first so each call starts from the same panel;
            // the branches below put at most one of them back, at index 0.
            panelActions.Children.Remove(btnRegister);
            panelActions.Children.Remove(btnModify);

            // Register mode puts Modify first. Otherwise Register goes first only when
            // isRegisterAvailable is true, so with false neither optional button is shown.
            if (isRegister)
            {
                if (panelActions.Children[0] == btnRegister)
                    panelActions.Children.Remove(btnRegister);

                if (panelActions.Children[0] != btnModify)
                    panelActions.Children.Insert(0, btnModify);
            }
            else
            {
                if (isRegisterAvailable && panelActions.Children[0] != btnRegister)
                    panelActions.Children.Insert(0, btnRegister);

                if (panelActions.Children[0] == btnModify)
                    panelActions.Children.Remove(btnModify);
            }
        }

        private void btnAction_Click(object sender, RoutedEventArgs e)
        {
            InstallType installType = InstallType.Register;
            // The clicked button's Tag picks the type; a missing or unmatched Tag keeps the
            // Register default set above.
            switch (((Button)sender).Tag as string)
            {
                case "Register":
                    installType = InstallType.Register;
                    break;
                case "Modify":
                    installType = InstallType.Modify;
                    break;
                case "Remove":
                    installType = InstallType.Remove;
                    break;
                case "Repair":
                    installType = InstallType.Repair;
                    break;
            }

            if (onNextClick != null)
            {
                // The InstallType is boxed into the args' Source, so listeners read the choice
                // from e.Source; the sender is this page.
                onNextClick(this, new RoutedEventArgs(e.RoutedEvent, installType));
            }
        }

        public CloseButtonStyle GetCloseButtonStyle()
        {
            return CloseButtonStyle.White;
        }
    }
}
