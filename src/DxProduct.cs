/*
 * Describes an installable product that is either single or made of DxComponent entries, and
 * derives product-level states from those components. The constructor fixes the single flag and
 * the full-registration flag once, while the install state is computed from the components on each
 * call. Name lookups return null or -1 when nothing matches.
 */
namespace InstallerWPFUI {
	public class DxProduct {
		private string name;
		private string displayName;
		private bool isChecked;
		private bool isSingle;
		private bool? isRegistered;
		private bool isDisabled;
		private bool? isInstalled;
		private string disabledMessage;
		private DxComponent[] components;
		/// <summary>
		/// Set once in the constructor: a single product copies its own registration, otherwise it
		/// is true only if every component is registered.
		/// </summary>
		private bool isFullyRegistered;

		private object tag;
		public object Tag {
			get { return tag; }
			set { tag = value; }
		}

		public string Name {
			get { return name; }
		}

		public string DisplayName {
			get { return displayName; }
		}

		public bool IsChecked {
			get { return isChecked; }
			set { isChecked = value; }
		}

		public bool IsDisabled {
			get { return isDisabled; }
		}

		public string DisabledMessage {
			get { return disabledMessage; }
		}

		public bool IsSingle {
			get { return isSingle; }
		}

		public bool? IsRegistered {
			get { return isRegistered; }
		}

		public DxComponent[] Components {
			get { return components; }
		}

		public bool IsFullyRegistered {
			get { return isFullyRegistered; }
		}

		public bool? IsInstalled {
			get { return isInstalled; }
			set { isInstalled = value; }
		}
		
		public DxProduct(string name,
			string displayName,
			bool? isRegistered,
			bool isDisabled,
			string disabledMessage,
			DxComponent[] components) {

			this.name = name;
			this.displayName = displayName;
			this.isDisabled = isDisabled;

			this.isRegistered = isRegistered;
			this.components = components;
			// A null array and an empty array both count as a single product.
			isSingle = this.components == null || this.components.Length == 0;
			isInstalled = null;

			this.disabledMessage = disabledMessage;
			
			if (isSingle) {
				// For a single product isRegistered must be non-null here, because its Value is
				// read.
				isFullyRegistered = IsRegistered.Value;
			} else {
				isFullyRegistered = true;

				foreach (DxComponent c in components) {
					if (!c.IsRegistered) {
						isFullyRegistered = false;
						break;
					}
				}
			}
		}

		/// <summary>
		/// Returns null as soon as a component's install state is still unknown, false at the first
		/// one not installed, and true when all are installed; for example, states true, null,
		/// false give null.
		/// </summary>
		public bool? IsFullyInstalled() {
			foreach (DxComponent c in components) {
				if (c.IsInstalled == null) return null;
				if (!c.IsInstalled.Value) return false;
			}
			return true;
		}

		public string[] GetComponentNames() {
			if (components == null) return null;

			string[] names = new string[components.Length];

			for (int i = 0; i < components.Length; i++) {
				names[i] = components[i].Name;
			}

			return names;
		}

		public DxComponent FindComponent(string name) {
			if (components == null) return null;

			foreach (DxComponent c in components) {
				if (c.Name == name) {
					return c;
				}
			}

			return null;
		}

		public int IndexOf(string componentName) {
			if (components == null) return -1;

			for (int i = 0; i < components.Length; i++) {
				if (componentName == components[i].Name) {
					return i;
				}
			}

			return -1;
		}
	}
}
