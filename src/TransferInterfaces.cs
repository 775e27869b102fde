/*
 * Install-state enumerations and the two COM interfaces through which the UI and the installer
 * core call each other. ITransferToUI receives an ITransferToCore in Show along with progress,
 * login results, errors and finish; ITransferToCore serves captions, locale data, EULA texts,
 * product and component details, and takes the user's choices and the install request. Both are
 * ComImport interfaces based on IUnknown, so methods bind by position in the vtable and member
 * order must match the other side exactly.
 */
using System;
using System.Runtime.InteropServices;

namespace InstallerWPFUI {
	/// <summary>
	/// Enums cross the COM boundary as their integer values: InstalledCurrent 0, NotInstalled 1,
	/// InstalledOld 2, so reordering changes the meaning on the other side.
	/// </summary>
	public enum InstallState {
		InstalledCurrent,
		NotInstalled,
		InstalledOld
	}
	
	public enum InstallationState {
		RegisterOnly,
		TrialAndRegister,
		Fragment
	}


	/// <summary>
	/// Register is 0 through Install at 5; SetInstallType passes these numbers, so the order is
	/// part of the contract.
	/// </summary>
	public enum InstallType {
		Register,
		Modify,
		Remove,
		Repair,
		Update,
		Install
	}

	public enum InstallAvailability {
		Available,
		PreventProcesses
	}

	public enum TrialPartType {
		DXperience,
		DXTREME,
		CodeRush
	}


	/// <summary>
	/// The GUID is the interface identifier used by QueryInterface and must match the other side.
	/// </summary>
	[ComImport, Guid("49463056-4265-11E1-B927-4EEE4724019B"), ComVisible(false), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	public interface ITransferToUI {
		/// <summary>
		/// Without PreserveSig, a failing HRESULT from any of these methods surfaces as an
		/// exception in managed code.
		/// </summary>
		IntPtr Show(ITransferToCore transferToCore);
		void SetProgressInstall(int value, int maxValue);
		void SetProgressDownload(int value, int maxValue);
		void SetProgress(ProgressAction action, int value, int maxValue);

		void ValidateLoginResult(LoginResult result);

		void Finish();

		void RiseCriticalError(string text);
		void RiseProcessError(ProcessErrorType error);
	}

	[ComImport, Guid("50BFB46A-4265-11E1-87EF-52EE4724019B"), ComVisible(false), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	public interface ITransferToCore {

		string GetInstallationCaption();
		string GetInstallationAnnotation();
		string GetVersion();
		int GetLocale();
		/// <summary>
		/// Arrays marshal as SAFEARRAYs and strings as BSTRs under the default COM interop rules.
		/// </summary>
		byte[] GetLocaleResources(int locale);
		void SetInstallType(InstallType type);

		void Install();

		void Finish();

		void GetLogin(out string login, out string password);
		string GetDestination();

		void SetLogin(string eMail, string password);

		void SetSubscribe(string name, string surname, string email, bool needSendEmails);

		void SetDestination(string destination);

		void ValidateLogin();

		InstallState GetInstallState();

		string[] GetEula(string[] products, string[] components, bool sources, bool demosApps);
		string[] GetEulaTrial();
		void SaveLog(string path);

		string GetRegistrationInformation();

		bool ValidateRegistrationCode(string code);

		InstallAvailability GetInstallAvailability(out string[] resultInfo);

		/// <summary>
		/// Under the default COM interop rules, bool results and out parameters marshal as
		/// VARIANT_BOOL.
		/// </summary>
		bool IsRegistered();
		bool IsDownloadFromWeb();
		bool IsWebInstallation();
		bool IsNeedSubscribe();

		void GetTrialPart(TrialPartType part, out string name, out bool isDisabled, out int size);
		void GetTrialComponent(WebTrialComponents component, out string name, out bool isDisabled);
		void GetDemos(out string[] names, out string[] paths);

		#region trouble shooting

		string GetProcessErrors();

		void LogError(string p);
		#endregion

		bool IsCanInstallRegistered();
		bool IsIDEToolsInstallation();
		bool HasToolboxProblems();
		bool IsFewMemory(out string gBytes);

		string[] GetProductNames();

		void GetProduct(string productName, out string displayName, out bool isDisabled, out bool isRegistered, out string[] components);

		void GetComponent(string productName, string componentName, out string displayName, out bool isDisabled, out bool isRegistered);
		string GetDisabledItemMessage(string name);
		string GetShortName(string name);

		bool IsSourcesAvailable();
		bool IsInstalled(string itemName);
		bool IsDemosAppsInstalled();
		bool IsSourcesInstalled();

		void RiseProcessErrorResult(ProcessErrorResult result);
	}
}
