/*
 * Product selection page: Init fills the grid's toggle buttons from parallel arrays of names,
 * display names, check states and enabled states, and sets the sources and demos buttons.
 * GetCheckedItems reads back the names of the visible checked products. The Next button is shown
 * only while at least one product toggle is checked, and this is re-evaluated after Init and on
 * every toggle click.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using Helpers;
using System.Windows.Controls.Primitives;

namespace InstallerWPFUI {
	/// <summary>
	/// Interaction logic for PageChooseComponentsAdvanced.xaml
	/// </summary>
	public partial class PageChooseComponentsAdvanced : UserControl {
		public event RoutedEventHandler onNextClick;

		private string[] productNames;
		/// <summary>
		/// Remembers that Next was hidden, so Next is shown again only on the change from none
		/// checked to some checked.
		/// </summary>
		private bool isAllUnchecked;

		public PageChooseComponentsAdvanced() {
			InitializeComponent();
		}

		public void Init(string[] productNames, string[] productDisplayNames, bool[] productCheckStates, bool[] productEnabledStates, bool? isSourcesChecked, bool isDemosChecked) {
			this.productNames = productNames;

			// All children except the last two are product toggles, and those past the end of
			// productNames are hidden; for example, 7 children and 3 names fill children 0 to 2
			// and hide children 3 and 4.
			for (int i = 0; i < gridProducts.Children.Count - 2; i++) {
				if (i > productNames.Length - 1) {
					gridProducts.Children[i].Visibility = Visibility.Hidden;
					continue;
				}

				ToggleButton tb = (ToggleButton)gridProducts.Children[i];
				TextBlock item = new TextBlock();
				item.TextWrapping = TextWrapping.Wrap;
				item.Text = productDisplayNames[i];
				item.TextAlignment = TextAlignment.Center;

				tb.Content = item;

				((TextBlock)tb.Content).TextWrapping = TextWrapping.Wrap;

				tb.IsChecked = productCheckStates[i];
				tb.IsEnabled = productEnabledStates[i];

				tb.Visibility = Visibility.Visible;
			}

			if (isSourcesChecked != null) {
				btnSources.IsChecked = isSourcesChecked;
				btnSources.Visibility = Visibility.Visible;
			} else {
				// A null sources state hides the button and forces it unchecked, so
				// GetCheckedItems can still read its Value.
				btnSources.IsChecked = false;
				btnSources.Visibility = Visibility.Hidden;
			}

			CheckNextVisible();

			btnDemos.IsChecked = isDemosChecked;
		}

		public void GetCheckedItems(
			out List<string> checkedProducts,
			out bool isSourcesChecked,
			out bool isDemosChecked) {

			checkedProducts = new List<string>();

			for (int i = 0; i < productNames.Length; i++) {
				ToggleButton child = (ToggleButton)gridProducts.Children[i];

				if (child.Visibility != Visibility.Visible) {
					continue;
				}

				if (child.IsChecked == true) {
					checkedProducts.Add(productNames[i]);
				}
			}

			isSourcesChecked = btnSources.IsChecked.Value;
			isDemosChecked = btnDemos.IsChecked.Value;
		}

		private void btnNext_Click(object sender, RoutedEventArgs e) {
			if (onNextClick != null) {
				onNextClick(this, null);
			}
		}

		private void ToggleButton_Click(object sender, RoutedEventArgs e) {
			CheckNextVisible();
		}

		private void CheckNextVisible() {
			for (int i = 0; i < gridProducts.Children.Count - 2; i++) {
				ToggleButton tb = (ToggleButton)gridProducts.Children[i];

				if (tb.IsChecked.Value) {
					if (isAllUnchecked) {
						isAllUnchecked = false;
						VisibilityHelper.SetIsVisible(btnNext, true);
					}

					return;
				}
			}

			isAllUnchecked = true;
			VisibilityHelper.SetIsVisible(btnNext, false);
		}
	}
}
