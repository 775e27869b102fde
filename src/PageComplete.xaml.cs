/*
 * The final installer page, which reports the outcome of the operation. Init stores the core link,
 * may add up to two demo launch buttons (only when there is no error and no warnings), and sets
 * the finish button label and the result message for the install type. Warnings appear in a memo
 * box together with a Save Log button, which passes the chosen path to transferToCore.SaveLog, so
 * Init must run before that button is used.
 */
using System;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Collections.Generic;
using Microsoft.Win32;
using Helpers;

namespace InstallerWPFUI
{
    public partial class PageComplete : UserControl
    {
        public event RoutedEventHandler onFinishClick;

        private ITransferToCore transferToCore;
        
        public PageComplete()
        {
            InitializeComponent();
            // Hidden until ShowWarnings has warnings to show.
            btnSaveLog.Visibility = System.Windows.Visibility.Collapsed;
        }

        private void btnFinish_Click(object sender, RoutedEventArgs e)
        {
            if (onFinishClick != null)
                onFinishClick(this, null);
        }


        public void Init(
            InstallType installType,
            ProcessErrorType error,
            Dictionary<string, string> demos,
            string warnings,
            ITransferToCore transferToCore)
        {
            this.transferToCore = transferToCore;

            // Demos are only accepted on a clean result; an error or a non-empty warning text
            // together with demos throws.
            if (demos != null && demos.Count > 0)
            {
                if (error != ProcessErrorType.None || (!string.IsNullOrEmpty(warnings)))
                    throw new Exception("PageComplete.Init check parameters: ProcessErrorType error, Dictionary<string, string> demos, string warnings");

                PreparePageWithDemos(demos);
            }

            if (installType == InstallType.Remove)
                btnFinish.Content = Properties.Resources.pageComplete_ReturnToStartButtonContent;
            else
                btnFinish.Content = Properties.Resources.pageComplete_FinishButtonContent;

            // On failure the method returns early, so no warnings box is shown.
            if (error != ProcessErrorType.None)
            {
                tbCompleteMessage.Text = "Installation failed";
                return;
            }

            switch (installType)
            {
                case InstallType.Install:
                    tbCompleteMessage.Text = Properties.Resources.pageComplete_InstallCompleteText;
                    break;
                case InstallType.Modify:
                    tbCompleteMessage.Text = Properties.Resources.pageComplete_InstallCompleteText;
                    break;
                case InstallType.Remove:
                    tbCompleteMessage.Text = Properties.Resources.pageComplete_RemoveCompleteText;
                    break;
                case InstallType.Repair:
                    tbCompleteMessage.Text = Properties.Resources.pageComplete_InstallCompleteText;
                    break;
                case InstallType.Update:
                    tbCompleteMessage.Text = Properties.Resources.pageComplete_UpdateCompleteText;
                    break;
                case InstallType.Register:
                    tbCompleteMessage.Text = Properties.Resources.pageComplete_RegisterCompleteText;
                    break;
                // Any other install type leaves the message text as it was.
                default:
                    break;
            }

            if (warnings != null && warnings.Length > 0)
                ShowWarnings(warnings);
        }

        /// <summary>
        /// Fills the two fixed demo slots in dictionary order, with the key as the label and the
        /// value as the launch target in Tag; three or more entries throw. Each label TextBlock's
        /// Parent must be a Button.
        /// </summary>
        private void PreparePageWithDemos(Dictionary<string, string> demos)
        {
            if (demos.Count > 2)
                throw new Exception("PageComplete.PreparePageWithDemos - Demos max count 2!");

            rowDefinitionMainTitle.Height = new GridLength(1, GridUnitType.Auto);

            textBlockDemosTitle.Visibility = System.Windows.Visibility.Visible;
            panelDemosButtons.Visibility = System.Windows.Visibility.Visible;

            TextBlock[] demoButtons = new TextBlock[] { btnDemo1Text, btnDemo2Text };
            Button button;
            int i = 0;

            foreach (KeyValuePair<string, string> demo in demos)
            {
                button = (Button)demoButtons[i].Parent;
                button.Visibility = System.Windows.Visibility.Visible;
                button.Click += new RoutedEventHandler(DemoButton_Click);
                button.Tag = demo.Value;
                demoButtons[i].Text = demo.Key;
                i++;
            }
        }

        private void DemoButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Shell execution lets the target be any file or link the shell can open, not only
                // an executable. Any failure is reported in a message box instead of being thrown.
                Process.Start(new ProcessStartInfo((string)((Button)sender).Tag) { UseShellExecute = true });
            }
            catch
            {
                MessageBox.Show("Cannot start demo.", "Error", MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        /// <summary>
        /// Adds a 250-unit-high memo in grid row 2 and sets rows 0 and 1 to size to content, so row
        /// 2 takes the remaining space.
        /// </summary>
        void ShowWarnings(string warnings)
        {
            btnSaveLog.Visibility = Visibility.Visible;

            ExtendedTextBox etb = new ExtendedTextBox();

            etb.Style = (Style)Resources.MergedDictionaries[0]["TextBoxMemoStyle"];
            etb.Text = warnings;

            etb.Margin = new Thickness(0, 10, 0, 40);
            etb.VerticalAlignment = VerticalAlignment.Stretch;
            etb.SetValue(Grid.RowProperty, 2);
            etb.BorderThickness = new Thickness(1);
            etb.VerticalAlignment = VerticalAlignment.Center;
            etb.Height = 250;

            panelContent.RowDefinitions[0].Height = new GridLength(1, GridUnitType.Auto);
            panelContent.RowDefinitions[1].Height = new GridLength(1, GridUnitType.Auto);
            panelContent.RowDefinitions[2].Height = new GridLength(1, GridUnitType.Star);

            panelContent.Children.Add(etb);
        }

        private void btnSaveLog_Click(object sender, RoutedEventArgs e)
        {
            SaveFileDialog sfd = new SaveFileDialog();
            sfd.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
            sfd.Filter = string.Format("{0}|*.log", Properties.Resources.openFileDialog_filterText);
            sfd.DefaultExt = "log";
            sfd.FileName = "DXperience";

            // ShowDialog returns a nullable bool; only a confirmed dialog (true) saves, and
            // cancelling does nothing.
            if ((bool)sfd.ShowDialog())
            {
                transferToCore.SaveLog(sfd.FileName);
            }
        }
    }
}
