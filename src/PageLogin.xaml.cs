/*
 * Login page control that exposes the email and password boxes, forwards its Next, Skip and
 * manual-register buttons as events for the host, and shows the outcome of a login attempt as
 * error text. It also reports its close-button style. Next sets the style to Disabled and
 * SetLogonResult sets it back to White, and each change raises onCloseButtonChanged so the host
 * can read GetCloseButtonStyle. All three button events are raised with this page as the sender
 * and null event args, so handlers must not read the args.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace InstallerWPFUI
{
    /// <summary>
    /// Interaction logic for PageLogin.xaml
    /// </summary>
    public partial class PageLogin : UserControl, IPageWithCustomCloseButton
    {
        public event RoutedEventHandler onNextClick;
        public event RoutedEventHandler onSkipClick;
        public event RoutedEventHandler onManualRegisterClick;
        public event EventHandler onCloseButtonChanged;

        /// <summary>
        /// Starts as White, the same style that SetLogonResult restores.
        /// </summary>
        private CloseButtonStyle closeButtonStyle = CloseButtonStyle.White;

        public string Email
        {
            get { return tbEmail.Text; }
            set { tbEmail.Text = value; }
        }

        public string Password
        {
            get { return tbPassword.Password; }
            set { tbPassword.Password = value; }
        }

        public PageLogin()
        {
            InitializeComponent();
        }

        public void SetStartKeyboardFocus()
        {
            Keyboard.Focus(tbEmail);
        }

        /// <summary>
        /// A result not listed here leaves the previous error text in place. For ServerNotResponse
        /// during a trial, the alternative part is appended to the connection message instead of
        /// replacing it.
        /// </summary>
        public void SetLogonResult(LoginResult result, bool isTrial)
        {
            switch (result)
            {
                case LoginResult.Ok:
                    tbError.Text = string.Empty;
                    break;
                case LoginResult.AccountDisabled:
                    tbError.Text = Properties.Resources.loginErrorAccauntDisabled;
                    break;
                case LoginResult.InvalidCredentials:
                    tbError.Text = Properties.Resources.loginErrorInvalidCredentials;
                    break;
                case LoginResult.NoLicenses:
                    tbError.Text = Properties.Resources.loginErrorNoLicenses;
                    break;
                case LoginResult.GeneralError:
                    tbError.Text = Properties.Resources.loginErrorGeneral;
                    break;
                case LoginResult.ServerNotResponse:
                    tbError.Text = Properties.Resources.pageLogin_ConnectionErrorTryAgainText;
                    if (isTrial)
                        tbError.Text += Properties.Resources.pageLogin_ConnectionErrorAlternativePartText;
                    break;
            }
            // This runs for every result, so the close button that Next disabled is restored once
            // a result arrives.
            SetCloseButtonStyle(CloseButtonStyle.White);
        }

        /// <summary>
        /// The style is stored before the event fires, so a handler that calls GetCloseButtonStyle
        /// reads the new value. With no handler attached, the change is only stored.
        /// </summary>
        void SetCloseButtonStyle(CloseButtonStyle style)
        {
            closeButtonStyle = style;
            if (onCloseButtonChanged != null)
                onCloseButtonChanged(this, EventArgs.Empty);
        }

        public CloseButtonStyle GetCloseButtonStyle()
        {
            return closeButtonStyle;
        }

        private void btnNext_Click(object sender, RoutedEventArgs e)
        {
            // The style is set before onNextClick is raised, so it is already Disabled while
            // handlers run.
            SetCloseButtonStyle(CloseButtonStyle.Disabled);
            if (onNextClick != null)
                onNextClick(this, null);
        }

        /// <summary>
        /// Skip and manual register leave the close-button style as it is.
        /// </summary>
        private void btnSkip_Click(object sender, RoutedEventArgs e)
        {
            if (onSkipClick != null)
                onSkipClick(this, null);
        }

        private void btnRegisterManual_Click(object sender, RoutedEventArgs e)
        {
            if (onManualRegisterClick != null)
                onManualRegisterClick(this, null);
        }
    }
}
