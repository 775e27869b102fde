/*
 * xUnit checks for MainHelper. The version label must keep a decimal point under a comma culture.
 * A message must split around its link markers, and plain square brackets must not count as a
 * link. The display lists must flatten single products and the components of other products into
 * flags and disabled messages.
 */
using System.Collections.Generic;
using System.Globalization;
using Xunit;

namespace InstallerWPFUI.Tests {
	public class MainHelperTests {
		[Fact]
		public void GetVersionStringWritesAPointUnderACommaCulture() {
			// The saved culture is put back in finally, so a failing assert does not leave de-DE
			// set for later tests.
			CultureInfo culture = CultureInfo.CurrentCulture;
			try {
				CultureInfo.CurrentCulture = CultureInfo.CurrentUICulture = new CultureInfo("de-DE");
				// de-DE uses a comma as its decimal separator, so formatting with the current
				// culture would give "v14,2".
				Assert.Equal("v14.2", MainHelper.GetVersionString(14.2));
			} finally {
				CultureInfo.CurrentCulture = CultureInfo.CurrentUICulture = culture;
			}
		}

		[Fact]
		public void ParseMessageWithLinkSplitsAroundTheLink() {
			string[] strs;
			string urlText;

			Assert.True(MainHelper.ParseMessageWithLink("Read [link]the notes[/link] first.", out strs, out urlText));
			Assert.Equal(new[] { "Read ", " first." }, strs);
			Assert.Equal("the notes", urlText);

			// "[2 GB]" has brackets but no "[link]" marker, so parsing must fail.
			Assert.False(MainHelper.ParseMessageWithLink("There is not enough free disk space [2 GB].", out strs, out urlText));
		}

		[Fact]
		public void CreateDxItemsDisplayListsListsSingleProductsAndComponents() {
			// Reporting has a null component list and is expected as one entry under its display
			// name.
			DxProduct reporting = new DxProduct("Reporting", "Reporting", true, false, string.Empty, null) { IsInstalled = true };
			DxProduct suite = new DxProduct("Suite", "Controls Suite", false, false, string.Empty, new[] {
				new DxComponent("Grid", "Data Grid", true, false, string.Empty),
				new DxComponent("Charts", "Charts", false, false, string.Empty) });
			DxProduct legacy = new DxProduct("Legacy", "Legacy Controls", false, true, "No .NET 2.0", new[] {
				new DxComponent("Editors", "Legacy Editors", false, false, "No .NET 2.0 for editors") });
			Dictionary<string, DXItemFlags> list;
			Dictionary<string, string> disabledMessages;

			MainHelper.CreateDxItemsDisplayLists(new[] { reporting, suite, legacy }, out list, out disabledMessages);

			// Keys are compared in insertion order. The single product comes first, then each
			// component in order, and the product names "Controls Suite" and "Legacy Controls"
			// never appear.
			Assert.Equal(new[] { "Reporting", "Data Grid", "Charts", "Legacy Editors" }, list.Keys);
			Assert.Equal(DXItemFlags.Registered | DXItemFlags.Installed, list["Reporting"]);
			Assert.Equal(DXItemFlags.Registered, list["Data Grid"]);
			Assert.Equal(DXItemFlags.None, list["Charts"]);
			// The component is disabled only through its disabled product. The message recorded is
			// the component's own, not the product's "No .NET 2.0".
			Assert.Equal(DXItemFlags.Disabled, list["Legacy Editors"]);
			Assert.Equal(new Dictionary<string, string> { { "Legacy Editors", "No .NET 2.0 for editors" } }, disabledMessages);
		}
	}
}
