/*
 * Page showing a list of running processes and a Continue button that raises onContinueClick with
 * null event args; it asks for the white close button.
 */
using System.Windows;
using System.Windows.Controls;

namespace InstallerWPFUI {
	/// <summary>
	/// Interaction logic for PageActiveProcesses.xaml
	/// </summary>
	public partial class PageActiveProcesses : UserControl, IPageWithCustomCloseButton {
		public event RoutedEventHandler onContinueClick;

		public PageActiveProcesses() {
			InitializeComponent();
		}

		public void SetActiveProcesses(string[] processes) {
			// CR LF puts each process name on its own line.
			tbProcesses.Text = string.Join("\r\n", processes);
		}

		public CloseButtonStyle GetCloseButtonStyle() {
			return CloseButtonStyle.White;
		}

		private void btnContinue_Click(object sender, RoutedEventArgs e) {
			if (onContinueClick != null) {
				onContinueClick(this, null);
			}
		}
	}
}
