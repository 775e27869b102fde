// Stand-in for the installer core: the native host program that loads InstallerWPFUI,
// implements ITransferToCore and calls ITransferToUI. It isn't part of this project; this
// plain replacement only lets the UI start, from a small set of products written below.
// Login and registration stay refused: it has no licence server and no keys.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Threading;
using System.Windows;
using InstallerWPFUI;

namespace InstallerCore {
	static class Program {
		[STAThread]
		static void Main(string[] args) {
			InstallState installState = InstallState.NotInstalled;
			bool isWebInstallation = args.Length > 0 && args[0] == "Web";
			if (args.Length > 0 && !isWebInstallation)
				installState = (InstallState)Enum.Parse(typeof(InstallState), args[0]);

			Application application = new Application();
			TransferToUI transferToUI = new TransferToUI();
			transferToUI.Show(new InstallerCore(transferToUI, installState, isWebInstallation, Array.IndexOf(args, "IDETools") > 0, Array.IndexOf(args, "ToolboxProblems") > 0));
			application.Run();
		}
	}

	class Item {
		public readonly string DisplayName;
		public readonly int Size;
		public readonly string DisabledMessage;
		public readonly string[] Components;

		public Item(string displayName, int size, string disabledMessage, params string[] components) {
			DisplayName = displayName;
			Size = size;
			DisabledMessage = disabledMessage;
			Components = components;
		}
	}

	class InstallerCore : ITransferToCore {
		static readonly string[] productNames = { "Suite", "Reporting", "Legacy" };
		static readonly string[] preventProcesses = { "devenv" };
		static readonly Dictionary<string, Item> items = new Dictionary<string, Item> {
			{ "Suite", new Item("Controls Suite", 0, null, "Grid", "Charts") },
			{ "Grid", new Item("Data Grid", 600, null) },
			{ "Charts", new Item("Charts", 300, null) },
			{ "Reporting", new Item("Reporting", 400, null) },
			{ "Legacy", new Item("Legacy Controls", 200, "Legacy Controls need the .NET Framework 2.0, which is not installed.") },
			{ "DXperience", new Item("DXperience", 0, null, "ASP", "SL", "Win", "WPF", "XAF") },
			{ "ASP", new Item("ASP", 400, null) },
			{ "SL", new Item("SL", 200, null) },
			{ "Win", new Item("Win", 400, null) },
			{ "WPF", new Item("WPF", 300, null) },
			{ "XAF", new Item("XAF", 200, null) },
			{ "DXTREME", new Item("DXTREME", 0, null, "HTMLJS", "Win8HTML") },
			{ "HTMLJS", new Item("HTMLJS", 150, null) },
			{ "Win8HTML", new Item("Win8HTML", 50, "Windows 8 apps can be built on Windows 8 only.") },
			{ "CodeRush", new Item("CodeRush", 50, null) },
		};

		readonly ITransferToUI transferToUI;
		readonly InstallState installState;
		readonly bool isWebInstallation;
		readonly bool isIDETools;
		readonly bool hasToolboxProblems;
		readonly AutoResetEvent processErrorAnswered = new AutoResetEvent(false);
		ProcessErrorResult processErrorResult;
		readonly List<string> log = new List<string>();
		InstallType installType = InstallType.Install;
		string destination = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles), "Vendor", "Components 14.2");
		string login = string.Empty;
		string password = string.Empty;
		bool isSubscribed;
		string[] chosenItems = productNames;

		public InstallerCore(ITransferToUI transferToUI, InstallState installState, bool isWebInstallation, bool isIDETools, bool hasToolboxProblems) {
			this.transferToUI = transferToUI;
			this.installState = installState;
			this.isWebInstallation = isWebInstallation;
			this.isIDETools = isIDETools;
			this.hasToolboxProblems = hasToolboxProblems;
		}

		static int GetSize(string name) {
			Item item = items[name];
			int size = item.Size;
			foreach (string component in item.Components)
				size += GetSize(component);
			return size;
		}

		public string GetInstallationCaption() {
			return "Components";
		}

		public string GetInstallationAnnotation() {
			return "Installs the controls suite, the reporting tools and their demos.";
		}

		public string GetVersion() {
			return "14.2";
		}

		public int GetLocale() {
			return CultureInfo.CurrentUICulture.LCID;
		}

		public byte[] GetLocaleResources(int locale) {
			return null;
		}

		public void SetInstallType(InstallType type) {
			installType = type;
		}

		public void Install() {
			new Thread(delegate() {
				if (installType != InstallType.Register) {
					if (IsDownloadFromWeb() || isWebInstallation)
						ReportProgress(transferToUI.SetProgressDownload);
					if (installType != InstallType.Remove && !CreateFolders())
						return;
					ReportProgress(transferToUI.SetProgressInstall);
				}
				transferToUI.Finish();
			}) { IsBackground = true }.Start();
		}

		bool CreateFolders() {
			bool failed = false;
			while (true) {
				string message;
				try {
					Directory.CreateDirectory(destination);
					foreach (string name in chosenItems)
						Directory.CreateDirectory(Path.Combine(destination, name));
					if (failed)
						transferToUI.RiseProcessError(ProcessErrorType.None);
					return true;
				} catch (IOException e) {
					message = e.Message;
				} catch (UnauthorizedAccessException e) {
					message = e.Message;
				}
				LogError(message);
				failed = true;
				transferToUI.RiseProcessError(ProcessErrorType.LocalFile);
				processErrorAnswered.WaitOne();
				if (processErrorResult == ProcessErrorResult.Abort) {
					transferToUI.RiseCriticalError(message);
					return false;
				}
			}
		}

		static void ReportProgress(Action<int, int> setProgress) {
			const int steps = 10;
			for (int i = 1; i <= steps; i++) {
				Thread.Sleep(300);
				setProgress(i, steps);
			}
		}

		public void Finish() {
			Application.Current.Shutdown();
		}

		public void GetLogin(out string login, out string password) {
			login = this.login;
			password = this.password;
		}

		public string GetDestination() {
			return destination;
		}

		public void SetLogin(string eMail, string password) {
			login = eMail;
			this.password = password;
		}

		public void SetSubscribe(string name, string surname, string email, bool needSendEmails) {
			isSubscribed = true;
		}

		public void SetDestination(string destination) {
			this.destination = destination;
		}

		public void ValidateLogin() {
			ThreadPool.QueueUserWorkItem(delegate { transferToUI.ValidateLoginResult(LoginResult.InvalidCredentials); });
		}

		public InstallState GetInstallState() {
			return installState;
		}

		public string[] GetEula(string[] products, string[] components, bool sources, bool demosApps) {
			List<string> chosen = new List<string>(products);
			chosen.AddRange(components);
			chosenItems = chosen.ToArray();
			string[] eulas = new string[chosenItems.Length];
			for (int i = 0; i < chosenItems.Length; i++)
				eulas[i] = string.Format("{0} End-User License Agreement{1}{1}The licence terms of {0}.", items[chosenItems[i]].DisplayName, Environment.NewLine);
			return eulas;
		}

		public string[] GetEulaTrial() {
			chosenItems = productNames;
			return new string[] { "Trial End-User License Agreement" + Environment.NewLine + Environment.NewLine + "The trial may be used for evaluation only." };
		}

		public void SaveLog(string path) {
			File.WriteAllLines(path, log);
		}

		public string GetRegistrationInformation() {
			return string.Format("{0} {1}{2}Computer: {3}{2}User: {4}", GetInstallationCaption(), GetVersion(), Environment.NewLine, Environment.MachineName, Environment.UserName);
		}

		public bool ValidateRegistrationCode(string code) {
			return false;
		}

		public InstallAvailability GetInstallAvailability(out string[] resultInfo) {
			List<string> running = new List<string>();
			foreach (string name in preventProcesses)
				if (Process.GetProcessesByName(name).Length > 0)
					running.Add(name);
			resultInfo = running.ToArray();
			return running.Count > 0 ? InstallAvailability.PreventProcesses : InstallAvailability.Available;
		}

		public bool IsRegistered() {
			return false;
		}

		public bool IsDownloadFromWeb() {
			return false;
		}

		public bool IsWebInstallation() {
			return isWebInstallation;
		}

		public bool IsNeedSubscribe() {
			return !isSubscribed;
		}

		public void GetTrialPart(TrialPartType part, out string name, out bool isDisabled, out int size) {
			name = part.ToString();
			isDisabled = items[name].DisabledMessage != null;
			size = GetSize(name);
		}

		public void GetTrialComponent(WebTrialComponents component, out string name, out bool isDisabled) {
			name = component.ToString();
			isDisabled = items[name].DisabledMessage != null;
		}

		public void GetDemos(out string[] names, out string[] paths) {
			List<string> demoNames = new List<string>();
			List<string> demoPaths = new List<string>();
			if (isWebInstallation)
				foreach (string name in chosenItems)
					if (Enum.IsDefined(typeof(TrialPartType), name)) {
						demoNames.Add(name + " Demos");
						demoPaths.Add(Path.Combine(destination, name));
					}
			names = demoNames.ToArray();
			paths = demoPaths.ToArray();
		}

		public string GetProcessErrors() {
			return string.Join(Environment.NewLine, log);
		}

		public void LogError(string p) {
			log.Add(p);
		}

		public bool IsCanInstallRegistered() {
			return true;
		}

		public bool IsIDEToolsInstallation() {
			return isIDETools;
		}

		public bool HasToolboxProblems() {
			return hasToolboxProblems;
		}

		public bool IsFewMemory(out string gBytes) {
			long needed = 0;
			foreach (string name in chosenItems)
				needed += GetSize(name);
			DriveInfo drive = new DriveInfo(Path.GetPathRoot(Path.GetFullPath(destination)));
			gBytes = (needed / 1024.0).ToString("0.#");
			return !drive.IsReady || drive.AvailableFreeSpace < needed * 1024 * 1024;
		}

		public string[] GetProductNames() {
			return productNames;
		}

		public void GetProduct(string productName, out string displayName, out bool isDisabled, out bool isRegistered, out string[] components) {
			Item item = items[productName];
			displayName = item.DisplayName;
			isDisabled = item.DisabledMessage != null;
			isRegistered = false;
			components = item.Components;
		}

		public void GetComponent(string productName, string componentName, out string displayName, out bool isDisabled, out bool isRegistered) {
			Item item = items[componentName];
			displayName = item.DisplayName;
			isDisabled = item.DisabledMessage != null;
			isRegistered = false;
		}

		public string GetDisabledItemMessage(string name) {
			return items[name].DisabledMessage;
		}

		public string GetShortName(string name) {
			return name;
		}

		public bool IsSourcesAvailable() {
			return true;
		}

		public bool IsInstalled(string itemName) {
			return installState == InstallState.InstalledCurrent;
		}

		public bool IsDemosAppsInstalled() {
			return installState == InstallState.InstalledCurrent;
		}

		public bool IsSourcesInstalled() {
			return installState == InstallState.InstalledCurrent;
		}

		public void RiseProcessErrorResult(ProcessErrorResult result) {
			processErrorResult = result;
			processErrorAnswered.Set();
		}
	}
}
