/*
 * Message page with text, an optional picture and an exit button whose click raises onExitClick.
 * InitWithLink does the work; the Init overloads pass an empty url and default the button text to
 * Exit and the picture to shown.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using Helpers;

namespace InstallerWPFUI {
	/// <summary>
	/// Interaction logic for PageMessage.xaml
	/// </summary>
	public partial class PageMessage : UserControl {
		public event RoutedEventHandler onExitClick;

		private WorkingHyperlink link;

		public PageMessage() {
			InitializeComponent();
			btnExit.Click += new RoutedEventHandler(btnExit_Click);
		}

		public void InitWithLink(string message, string url, string buttonText, bool showImage) {
			string[] strs;
			string urlText;

			bool res = MainHelper.ParseMessageWithLink(message, out strs, out urlText);

			// On a successful parse the text is rebuilt as the first part, then a hyperlink that
			// shows the link text and navigates to url, then the second part.
			if (res) {
				tbMessage.Inlines.Clear();
				tbMessage.Inlines.Add(new Run(strs[0]));

				link = new WorkingHyperlink();
				link.Style = (Style)Resources.MergedDictionaries[0]["buttonLinkOrange"];
				link.FontSize = 16;
				link.NavigateUri = string.Format(url);
				link.Content = urlText;
				link.SnapsToDevicePixels = true;
				tbMessage.Inlines.Add(link);
				tbMessage.Inlines.Add(new Run(strs[1]));
			} else {
				tbMessage.Text = message;
			}

			btnExit.Content = buttonText;
			image.Visibility = showImage ? Visibility.Visible : Visibility.Collapsed;

			if (showImage) {
				tbMessage.TextAlignment = TextAlignment.Left;
				// With the picture shown, a message over 33 characters or one with a link uses
				// size 16 and a shorter plain one uses size 34; for example, a 4-character message
				// gets 34.
				if (message.Length > 33 || link != null)
					tbMessage.FontSize = 16;
				else
					tbMessage.FontSize = 34;
			} else {
				tbMessage.TextAlignment = TextAlignment.Center;
			}
		}

		public void Init(string message, string buttonText, bool showImage) {
			InitWithLink(message, string.Empty, buttonText, showImage);
		}


		public void Init(string message) {
			Init(message, true);
		}

		public void Init(string message, bool showImage) {
			InitWithLink(message, string.Empty, "Exit", showImage);
		}

		private void btnExit_Click(object sender, RoutedEventArgs e) {
			if (onExitClick != null) {
				onExitClick(this, null);
			}
		}
	}
}
