/*
 * Enumerations and one interface shared by the installer's UI pages: login outcomes, item flags,
 * trial components, progress kinds, close-button styles, question page kinds and process-error
 * handling.
 */
using System;
using System.Windows.Controls;

namespace InstallerWPFUI {
	public enum LoginResult {
		Ok, AccountDisabled, InvalidCredentials, NoLicenses, GeneralError, ServerNotResponse
	}

	/// <summary>
	/// Values combine bitwise, for example Registered | Installed = 10.
	/// </summary>
	[System.Flags]
	public enum DXItemFlags {
		None = 1,
		Registered = 2,
		Disabled = 4,
		Installed = 8
	}
	public enum WebTrialComponents {
		ASP, SL, Win, WPF, XAF, Win8HTML, HTMLJS, CodeRush
	}
	public enum PageChooseComponentsInitResult {
		Success = 1, AllProductsRegistered = 2, NoRegisteredProducts = 4
	}

	public enum ProgressAction {
		Download, Install
	}

	public enum CloseButtonStyle {
		Silver, White, Disabled, Enabled
	}

	public interface IPageWithCustomCloseButton {
		CloseButtonStyle GetCloseButtonStyle();
	}

	public enum PageQuestionType {
		Removing, Repairing, Closing, ProcessError
	}

	public enum ProcessErrorType {
		None, Connection, LocalFile
	}

	public enum ProcessErrorResult {
		Continue, Abort
	}
}
