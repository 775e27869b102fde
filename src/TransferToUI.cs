/*
 * Bridge through which the installer core drives the WPF install window. Show must come first: it
 * keeps the core, sends unhandled exceptions on the current dispatcher to the core's error log,
 * opens WinInstall and returns its native window handle. The other calls forward to that window.
 */
using System;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Threading;

namespace InstallerWPFUI {
	public class TransferToUI : ITransferToUI {
		private ITransferToCore transferToCore;
		private WinInstall window;

		public void SetProgressInstall(int value, int maxValue) {
			SetProgress(ProgressAction.Install, value, maxValue);
		}

		public void SetProgressDownload(int value, int maxValue) {
			SetProgress(ProgressAction.Download, value, maxValue);
		}

		public void SetProgress(ProgressAction action, int value, int maxValue) {
			CheckConsistency();
			window.SetProgress(action, value, maxValue);
		}

		public IntPtr Show(ITransferToCore transferToCore) {
			this.transferToCore = transferToCore;

			Dispatcher.CurrentDispatcher.UnhandledException += new DispatcherUnhandledExceptionEventHandler(CurrentDispatcher_UnhandledException);
			window = new WinInstall(transferToCore);
			window.Show();

			// The handle is read after Show, so the native window already exists.
			return new WindowInteropHelper(window).Handle;
		}

		void CurrentDispatcher_UnhandledException(object sender, DispatcherUnhandledExceptionEventArgs e) {
			transferToCore.LogError(e.Exception.ToString());
		}

		public void Finish() {
			CheckConsistency();
			window.Finish();
		}

		public void ValidateLoginResult(LoginResult result) {
			window.ValidateLoginResult(result);
		}

		/// <summary>
		/// Throws InvalidOperationException until Show has stored the core; progress updates and
		/// Finish call it first.
		/// </summary>
		void CheckConsistency() {
			if (transferToCore == null) {
				throw new InvalidOperationException("Need call Show method");
			}
		}

		public void RiseCriticalError(string text) {
			window.ShowCriticalError(text);
		}

		public void RiseProcessError(ProcessErrorType error) {
			window.RiseProcessError(error);
		}
	}
}
