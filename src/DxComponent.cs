/*
 * Holds one installable component: the name, display name, registration and disabled flags and the
 * disabled message are fixed at construction, while the checked state, install state and a free
 * tag can change later. DxProduct reads IsRegistered and IsInstalled across its components to
 * build its own totals.
 */
namespace InstallerWPFUI {
	public class DxComponent {
		private string name;
		private string displayName;
		private bool isChecked;
		private bool isRegistered;
		/// <summary>
		/// Null means the install state is not yet known; the constructor always starts it there.
		/// </summary>
		private bool? isInstalled;
		private bool isDisabled;
		private string disabledMessage;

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

		public bool IsRegistered {
			get { return isRegistered; }
		}

		public bool? IsInstalled {
			get { return isInstalled; }
			set { isInstalled = value; }
		}

		public bool IsDisabled {
			get { return isDisabled; }
		}

		public string DisabledMessage {
			get { return disabledMessage; }
		}

		public DxComponent(string name,
			string displayName,
			bool isRegistered,
			bool isDisabled,
			string disabledMessage) {

			this.name = name;
			this.displayName = displayName;
			this.isRegistered = isRegistered;
			this.isInstalled = null;
			this.isDisabled = isDisabled;
			this.disabledMessage = disabledMessage;
		}
	}
}
