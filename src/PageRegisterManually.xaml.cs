/*
 * Provides a registration page where an empty code box means install a trial and any text means
 * register. The button label and the event raised both follow that rule. The host calls Init to
 * show the registration info and reads RegistrationCode after onRegisterClick. It then calls
 * SetRegisterCodeState to show or hide the invalid-code notice.
 */
using System.Windows;
using System.Windows.Controls;

namespace InstallerWPFUI
{
    /// <summary>
    /// Interaction logic for PageRegisterManually.xaml
    /// </summary>
    public partial class PageRegisterManually : UserControl
    {
        public string RegistrationCode
        {
            get { return tbRegistrationCode.Text; }
        }

        #region --- Handlers ---

        public event RoutedEventHandler onRegisterClick;
        public event RoutedEventHandler onSkipClick;

        public PageRegisterManually()
        {
            InitializeComponent();

            // Sets the empty-box label up front, because TextChanged has not fired yet.
            btnNext.Content = Properties.Resources.pageRegisterManually_InstallTrialButtonContent;
        }

        #endregion

        #region --- Methods ---

        public void Init(string regInfo)
        {
            tbRegInfo.Text = regInfo;
        }

        private void tbRegistrationCode_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (string.IsNullOrEmpty(tbRegistrationCode.Text))
            {
                btnNext.Content = Properties.Resources.pageRegisterManually_InstallTrialButtonContent;
            }
            else
            {
                btnNext.Content = Properties.Resources.pageRegisterManually_RegisterButtonContent;
            }
        }

        public void SetRegisterCodeState(bool isValid)
        {
            // Hidden keeps the notice's layout space, so the page does not shift.
            tbInvalidCode.Visibility = isValid ? Visibility.Hidden : Visibility.Visible;
        }

        private void btnNext_Click(object sender, RoutedEventArgs e)
        {
            // Uses the same emptiness test as the label, so a click always matches what the button
            // says; a whitespace-only code still counts as a code.
            if (string.IsNullOrEmpty(tbRegistrationCode.Text))
            {
                if (onSkipClick != null)
                {
                    // Both events pass null arguments, so handlers must not read e.
                    onSkipClick(this, null);
                }
            }
            else
            {
                if (onRegisterClick != null)
                {
                    onRegisterClick(this, null);
                }
            }
        }
        #endregion
    }
}
