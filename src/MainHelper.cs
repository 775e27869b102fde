/*
 * Turns installer data into what the WPF pages show: a "v"-prefixed version label, a message split
 * around its first [link]...[/link] span, and two lookups keyed by display name.
 * CreateDxItemsDisplayLists walks the products and hands each single product, or each component of
 * a product that is not single, to AddItem. AddItem folds that item's states into DXItemFlags and
 * fills both dictionaries.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

namespace InstallerWPFUI {
	public static class MainHelper {
		/// <summary>
		/// Both markers are matched with ordinal comparison, so the case and brackets must be
		/// exact.
		/// </summary>
		const string linkStart = "[link]";
		const string linkEnd = "[/link]";

		/// <summary>
		/// Formats with the invariant culture, so 14.2 gives "v14.2" even under a culture whose
		/// decimal separator is a comma.
		/// </summary>
		public static string GetVersionString(double version) {
			return "v" + version.ToString(CultureInfo.InvariantCulture);
		}

		/// <summary>
		/// Only the first marker pair is used, and any later markers stay in the second part.
		/// Trace: "Read [link]the notes[/link] first." gives start 5, textStart 11 and end 20, so
		/// urlText is "the notes" and strs is "Read " and " first.". If either marker is missing,
		/// it returns false and both outputs stay null. A null message throws from IndexOf.
		/// </summary>
		public static bool ParseMessageWithLink(string message, out string[] strs, out string urlText) {
			strs = null;
			urlText = null;

			int start = message.IndexOf(linkStart, StringComparison.Ordinal);
			if (start < 0) return false;
			int textStart = start + linkStart.Length;
			// The search for the closing marker starts after the opening one, so a closing marker
			// that appears only before it is not found.
			int end = message.IndexOf(linkEnd, textStart, StringComparison.Ordinal);
			if (end < 0) return false;

			urlText = message.Substring(textStart, end - textStart);
			strs = new string[] { message.Substring(0, start), message.Substring(end + linkEnd.Length) };
			return true;
		}

		public static void CreateDxItemsDisplayLists(
			DxProduct[] dxProducts,
			out Dictionary<string, DXItemFlags> dxItemsDisplayList,
			out Dictionary<string, string> disabledMessages) {

			dxItemsDisplayList = new Dictionary<string, DXItemFlags>();
			disabledMessages = new Dictionary<string, string>();

			foreach (DxProduct product in dxProducts) {
				if (product.IsSingle) {
					// The comparison with true counts a null registration state as not registered.
					AddItem(product.DisplayName, product.IsRegistered == true, product.IsDisabled, product.IsInstalled,
						product.DisabledMessage, dxItemsDisplayList, disabledMessages);
					continue;
				}
				// A product that is not single gets no entry of its own. Its disabled state is
				// passed on to every component, but the message stored is the component's own.
				foreach (DxComponent component in product.Components) {
					AddItem(component.DisplayName, component.IsRegistered, component.IsDisabled || product.IsDisabled, component.IsInstalled,
						component.DisabledMessage, dxItemsDisplayList, disabledMessages);
				}
			}
		}

		static void AddItem(string displayName, bool isRegistered, bool isDisabled, bool? isInstalled, string disabledMessage,
			Dictionary<string, DXItemFlags> dxItemsDisplayList, Dictionary<string, string> disabledMessages) {

			DXItemFlags flags = 0;
			if (isRegistered)
				flags |= DXItemFlags.Registered;
			if (isDisabled) {
				flags |= DXItemFlags.Disabled;
				disabledMessages[displayName] = disabledMessage;
			}
			if (isInstalled == true)
				flags |= DXItemFlags.Installed;

			// A repeated display name overwrites the earlier flags. An item with none of the three
			// flags is stored as DXItemFlags.None.
			dxItemsDisplayList[displayName] = flags == 0 ? DXItemFlags.None : flags;
		}
	}
}
