/*
 * Reads the string table embedded in the assembly and checks two things. Each public static string
 * property of Properties.Resources must have an entry of the same name, and the IDE tools and
 * toolbox messages must hold a link that MainHelper can parse.
 */
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Resources;
using Xunit;

namespace InstallerWPFUI.Tests {
	public class ResourcesTests {
		static Dictionary<string, string> ReadStrings() {
			Dictionary<string, string> strings = new Dictionary<string, string>();
			// Every value is cast to string, so a non-string entry in this table would make the
			// read throw.
			using (ResourceReader reader = new ResourceReader(typeof(DxProduct).Assembly.GetManifestResourceStream("InstallerWPFUI.Properties.Resources.resources"))) {
				foreach (DictionaryEntry entry in reader)
					strings[(string)entry.Key] = (string)entry.Value;
			}
			return strings;
		}

		[Fact]
		public void EmbeddedStringsHoldEveryPropertyAndTheLinks() {
			Dictionary<string, string> strings = ReadStrings();

			foreach (PropertyInfo property in typeof(Properties.Resources).GetProperties(BindingFlags.Public | BindingFlags.Static)) {
				// Non-string properties are skipped, so only text resources must have entries.
				if (property.PropertyType == typeof(string))
					Assert.True(strings.ContainsKey(property.Name), property.Name);
			}

			string[] strs;
			string urlText;
			// Each message must hold "[link]" followed later by "[/link]".
			Assert.True(MainHelper.ParseMessageWithLink(strings["IDEToolsMessage"], out strs, out urlText));
			Assert.True(MainHelper.ParseMessageWithLink(strings["toolboxProblemMessage"], out strs, out urlText));
		}
	}
}
