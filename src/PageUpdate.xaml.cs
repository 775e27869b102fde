/*
 * Page offering an update: Init shows a caption and a version string, prefixing the version with a
 * space. Pressing the update button raises onUpdateClick with null event args. The page asks the
 * host window for the white close button style.
 */
using System.Windows;
using System.Windows.Controls;

namespace InstallerWPFUI {
	/// <summary>
	/// Interaction logic for PageUpdate.xaml
	/// </summary>
	public partial class PageUpdate : UserControl, IPageWithCustomCloseButton {
		public event RoutedEventHandler onUpdateClick;

		public PageUpdate() {
			InitializeComponent();
		}

		public void Init(string caption, string versionString) {
			tbCaption.Text = caption;
			tbVersion.Text = " " + versionString;
		}

		private void btnUpdate_Click(object sender, RoutedEventArgs e) {
			if (onUpdateClick != null) {
				onUpdateClick(this, null);
			}
		}

		#region IPageWithCustomCloseButton Members

		public CloseButtonStyle GetCloseButtonStyle() {
			return CloseButtonStyle.White;
		}

		#endregion
	}
}
