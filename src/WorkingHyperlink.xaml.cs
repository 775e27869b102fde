/*
 * A button that, when clicked, asks the shell to open NavigateUri with the system's default
 * handler for it.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace InstallerWPFUI {
	/// <summary>
	/// Interaction logic for WorkingHyperlink.xaml
	/// </summary>
	public partial class WorkingHyperlink : Button {
		public static readonly DependencyProperty NavigateUriProperty = DependencyProperty.Register("NavigateUri", typeof(String), typeof(WorkingHyperlink), new UIPropertyMetadata(null));
		public string NavigateUri {
			get { return (String)GetValue(NavigateUriProperty); }
			set { SetValue(NavigateUriProperty, value); }
		}
		public WorkingHyperlink() {
			InitializeComponent();
		}

		void hyperlink_Click(object sender, RoutedEventArgs e) {
			try {
				// Any exception from starting the process, including one for a null or empty
				// NavigateUri, is ignored.
				System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo(this.NavigateUri) { UseShellExecute = true });
			}
			catch {
			}
		}
	}
}
