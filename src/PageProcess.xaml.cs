/*
 * Shows progress for an install operation, with optional download and install progress bars. Init
 * must run once before use. It removes the first two children of the progress panel when downloads
 * are not shown, and it picks the caption for Modify, Remove, Repair or Update; other install
 * types keep the default text. SetProgress then updates the chosen bar, and the stop button raises
 * onCloseClick.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Win32;

namespace InstallerWPFUI
{
    /// <summary>
    /// Interaction logic for PageProcess.xaml
    /// </summary>
    public partial class PageProcess : UserControl
    {
        public event RoutedEventHandler onCloseClick;

        private bool isInited;
        /// <summary>
        /// Stays true until Init, so download progress is accepted before Init runs.
        /// </summary>
        private bool isShowDownload = true;

        public PageProcess()
        {
            InitializeComponent();
            btnStop.Click += new RoutedEventHandler(btnStop_Click);
        }

        public bool IsInited
        {
            get { return isInited; }
        }

        public void Init(InstallType installType, bool isDownload)
        {
            if (IsInited)
            {
                // A second call would remove two more panel children, so it is rejected.
                throw new InvalidOperationException("PageProcess already init");
            }
            isInited = true;
            isShowDownload = isDownload;
            if (!isShowDownload)
            {
                panelProgresses.Children.RemoveAt(0);
                // The second RemoveAt(0) removes the element that was at index 1, so together they
                // drop the first two children.
                panelProgresses.Children.RemoveAt(0);
            }

            switch (installType)
            {
                case InstallType.Modify:
                    tbInstallProgressText.Text = Properties.Resources.pageProcess_ModifyProcessText;
                    break;
                case InstallType.Remove:
                    tbInstallProgressText.Text = Properties.Resources.pageProcess_RemoveProcessText;
                    break;
                case InstallType.Repair:
                    tbInstallProgressText.Text = Properties.Resources.pageProcess_RepairProcessText;
                    break;
                case InstallType.Update:
                    tbInstallProgressText.Text = Properties.Resources.pageProcess_UpdateProcessText;
                    break;
            }
        }

        public void SetProgress(ProgressAction action, int value, int maxValue)
        {
            switch (action)
            {
                case ProgressAction.Download:
                    if (!isShowDownload)
                    {
                        // The download bar's panel children were removed in Init, so download
                        // updates are refused.
                        throw new InvalidOperationException("Install without download!");
                    }
                    // The bar shows value against maxValue, so a value of 30 with a maxValue of
                    // 120 fills a quarter of the bar.
                    pbDownload.Maximum = maxValue;
                    pbDownload.Value = value;
                    break;
                case ProgressAction.Install:
                    pbInstall.Maximum = maxValue;
                    pbInstall.Value = value;
                    break;
            }
        }

        void btnStop_Click(object sender, RoutedEventArgs e)
        {
            if (onCloseClick != null)
            {
                // The sender is this page and the args are null.
                onCloseClick(this, null);
            }
        }
    }
}
