/*
 * xUnit checks that a DxProduct sums up its components: registration is full only when every
 * component is registered, the install state is three-valued, and lookups of an absent name miss.
 */
using Xunit;

namespace InstallerWPFUI.Tests {
	public class DxProductTests {
		/// <summary>
		/// Builds a product named "Suite" from the given components; the other constructor
		/// arguments are fixed for every test.
		/// </summary>
		static DxProduct CreateProduct(params DxComponent[] components) {
			return new DxProduct("Suite", "Controls Suite", null, false, string.Empty, components);
		}

		[Fact]
		public void IsFullyRegisteredIsFalseWhenOneComponentIsNotRegistered() {
			DxProduct product = CreateProduct(
				new DxComponent("Grid", "Data Grid", true, false, string.Empty),
				new DxComponent("Charts", "Charts", false, false, string.Empty));

			Assert.False(product.IsFullyRegistered);
		}

		[Fact]
		public void IsFullyInstalledFollowsTheComponentStates() {
			DxComponent grid = new DxComponent("Grid", "Data Grid", true, false, string.Empty);
			DxComponent charts = new DxComponent("Charts", "Charts", true, false, string.Empty);
			DxProduct product = CreateProduct(grid, charts);
			grid.IsInstalled = true;

			// Only Grid has an install state so far, and the expected result is null, not false.
			Assert.Null(product.IsFullyInstalled());
			charts.IsInstalled = false;
			// A single component set to false turns the result false, even though Grid is
			// installed.
			Assert.False(product.IsFullyInstalled());
			charts.IsInstalled = true;
			Assert.True(product.IsFullyInstalled());
		}

		[Fact]
		public void FindComponentAndIndexOfMissANameThatIsNotThere() {
			DxProduct product = CreateProduct(new DxComponent("Grid", "Data Grid", true, false, string.Empty));

			// Both lookups go by the name "Charts", which is absent because only Grid was added.
			Assert.Null(product.FindComponent("Charts"));
			Assert.Equal(-1, product.IndexOf("Charts"));
		}
	}
}
