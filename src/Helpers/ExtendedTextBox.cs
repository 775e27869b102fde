/*
 * A read-only, word-wrapping text box whose navigation keys scroll the view directly: the
 * constructor fixes the display settings and hooks a preview key handler that maps PageUp,
 * PageDown, Home, End, Up and Down to the matching scroll calls.
 */
using System.Windows.Input;
using System.Windows.Controls;
using System.Windows;

namespace Helpers {
	public class ExtendedTextBox : TextBox {
		public ExtendedTextBox() {
			IsReadOnly = true;
			TextWrapping = TextWrapping.Wrap;
			PreviewKeyDown += new KeyEventHandler(textBox_PreviewKeyDown);
			VerticalScrollBarVisibility = ScrollBarVisibility.Auto;
			TabIndex = 1;
			SnapsToDevicePixels = true;
		}

		/// <summary>
		/// e.Handled is left false, so after scrolling the key still goes on to the TextBox's own
		/// handling.
		/// </summary>
		private void textBox_PreviewKeyDown(object sender, KeyEventArgs e) {
			TextBox textBox = (TextBox)sender;
			switch(e.Key) {
				case Key.PageUp:
					textBox.PageUp();
					break;
				case Key.PageDown:
					textBox.PageDown();
					break;
				case Key.Home:
					textBox.ScrollToHome();
					break;
				case Key.End:
					textBox.ScrollToEnd();
					break;
				case Key.Up:
					textBox.LineUp();
					break;
				case Key.Down:
					textBox.LineDown();
					break;
			}
		}
	}
}
