/*
 * Runs a setup wizard window. The constructor localizes the UI, builds every page, wires their
 * events and picks the first page from the install state that the ITransferToCore object reports;
 * every later step queries or commands that same object. Pages slide into mainPresenter through
 * ViewPage, and ViewNextPage pushes the current page onto pagesStack so the back button and
 * Alt+Left can return to it. StopBackNavigation empties that stack once installing begins. The
 * question, error and completion pages are overlays in mainGrid that SetFrontPageVisible shows
 * while the presenter is disabled. The flags isClosing, finishInstall, stopInstallation and
 * currentProcessError decide what closing the window does.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;
using InstallerWPFUI;
using InstallerWPFUI.Properties;
using System.Globalization;
using System.Threading;
using System.Timers;
using Helpers;
using System.Reflection;


namespace InstallerWPFUI
{
    public partial class WinInstall : Window
    {
        /// <summary>
        /// Back stack of the pages left by ViewNextPage. The top entry is the last element;
        /// ViewPrevPage pops it, and StopBackNavigation clears the whole stack.
        /// </summary>
        private List<UserControl> pagesStack = new List<UserControl>();
        /// <summary>
        /// Chosen on the install page: true for the trial button and false for the registered one.
        /// The warning page's exit handler reads it to decide between the trial destination page
        /// and the login page.
        /// </summary>
        private bool isInTrialWay = true;
        public string EMail
        {
            // Reads the live value from the login page, so it reflects whatever the user has typed
            // at the moment of the call.
            get { return pageLogin.Email; }
        }
        public string Password
        {
            get { return pageLogin.Password; }
        }

        public string Destination
        {
            get { return pageDestination.Destination; }
        }

        /// <summary>
        /// Hands back the credentials currently entered on the login page through the EMail and
        /// Password properties.
        /// </summary>
        public void GetLogin(out string login, out string password)
        {
            login = EMail;
            password = Password;
        }

        public void SetProgress(ProgressAction action, int value, int maxValue)
        {
            // Dispatcher.Invoke runs the update synchronously on the progress page's thread, so
            // this method can be called from a thread other than the UI thread.
            pageProcess.Dispatcher.Invoke(new System.Action(() => { pageProcess.SetProgress(action, value, maxValue); }));
        }
        
        
        #region pages
        /// <summary>
        /// Set by RiseProcessError and reset to None when the user aborts. While it is not None,
        /// WinInstall_Closing cancels a close without asking, and ShowComplete skips the demos
        /// list.
        /// </summary>
        ProcessErrorType currentProcessError;
        /// <summary>
        /// True once the user has logged on or entered a valid code, or when an already installed
        /// copy is registered. A true value makes TryInstall skip the subscribe page.
        /// </summary>
        bool isRegisterInstallation;
        bool isIDETools;
        /// <summary>
        /// Assigned only false in the constructor. It takes part in the flag that
        /// ViewPageChooseComponents passes to TryInit.
        /// </summary>
        bool isJapan;
        /// <summary>
        /// Queried only when the product is already installed and this is not an IDE tools
        /// installation. When true, the update and registered-install paths detour through
        /// pageWarningMessage.
        /// </summary>
        bool hasToolboxProblems;
        bool isWebInstallation;
        /// <summary>
        /// Created only in the InstalledCurrent case. Register is chosen only on this page, so the
        /// Register branch in pageComplete_onFinishClick relies on it being present.
        /// </summary>
        PageChooseInstallType pageChooseInstallType;
        PageInstall pageInstall;
        PageUpdate pageUpdate;
        PageDestination pageDestination;
        PageActiveProcesses pageActiveProcesses;
        PageProcess pageProcess;
        PageLogin pageLogin;
        PageSubscribe pageSubscribe;
        PageChooseComponents pageChooseComponents;
        PageChooseComponentsAdvanced pageChooseComponentsAdvanced;
        PageChooseComponentsWebInstall pageChooseComponentsWebInstall;
        PageRegisterManually pageRegisterManually;
        PageQuestion pageQuestion;
        PageMessage pageError;
        /// <summary>
        /// Created only for IDE tools installations or when toolbox problems are found. The
        /// handlers that show it check the same flags first.
        /// </summary>
        PageMessage pageWarningMessage;
        PageEula pageEula;
        PageComplete pageComplete;

        ITransferToCore transferToCore;
        /// <summary>
        /// Started in pageLogin_btnNext_Click and stopped in ValidateLoginResult. If 10000 ms pass
        /// between the two, its Elapsed handler runs.
        /// </summary>
        System.Timers.Timer validateTimer;

        #endregion

        /// <summary>
        /// Cached once from the core in the constructor. It disables the registered button on the
        /// install page and is passed to the choose-install-type page.
        /// </summary>
        bool isCanInstallRegistered;

        InstallType installType;
        /// <summary>
        /// Filled by ViewPageChooseComponents. ViewChooseComponentsAdvanced reads it, so the
        /// standard components page must be shown before the advanced one.
        /// </summary>
        DxProduct[] dxProducts;
        public WinInstall(ITransferToCore transferToCore)
        {
            this.transferToCore = transferToCore;
            // Загрузка локализационных ресурсов
            AppDomain.CurrentDomain.AssemblyResolve += new ResolveEventHandler(CurrentDomain_AssemblyResolve);

            int locale = transferToCore.GetLocale();
            // The locale is treated as a Windows LCID. The same culture is then applied to the
            // generated resources class and to both the UI and the formatting culture of the
            // thread.
            CultureInfo dxCultureInfo = new CultureInfo(locale);
            Properties.Resources.Culture = dxCultureInfo;
            Thread.CurrentThread.CurrentUICulture = dxCultureInfo;
            Thread.CurrentThread.CurrentCulture = dxCultureInfo;

            isJapan = false;
            //Решение вопроса локализации и создание страниц
            #region pages creation
            isRegisterInstallation = false;
            string versionString;
            InstallState installState;
            string caption;

            // InitializeComponent must run before any named element such as mainGrid,
            // mainPresenter or btnMainPrev is used below.
            InitializeComponent();
            // pagesStack is still empty here, so this hides the back button from the start.
            BtnPrevUpdateVisible();
            KeyDown += new KeyEventHandler(WinInstall_KeyDown);
            MouseLeftButtonDown += new MouseButtonEventHandler(WinInstall_MouseLeftButtonDown);
            Closing += new CancelEventHandler(WinInstall_Closing);

            // A 10000 ms interval; the timer is only started when a login is submitted.
            validateTimer = new System.Timers.Timer(10000);
            validateTimer.Elapsed += new ElapsedEventHandler(validateTimer_Elapsed);

            pageActiveProcesses = new PageActiveProcesses();
            pageActiveProcesses.onContinueClick += new RoutedEventHandler(pageActiveProcesses_onContinueClick);

            pageProcess = new PageProcess();
            pageProcess.onCloseClick += new RoutedEventHandler(pageProcess_closeClick);

            pageInstall = new PageInstall();
            isCanInstallRegistered = transferToCore.IsCanInstallRegistered();
            // The install page is still shown, but its registered option is turned off when the
            // core reports that a registered installation is not allowed.
            if (!isCanInstallRegistered)
                pageInstall.SetRegisteredDisabled();

            isWebInstallation = transferToCore.IsWebInstallation();

            caption = transferToCore.GetInstallationCaption();
            Title = caption;
            // Web installations have no single version, so the version string stays empty and the
            // install page is not initialized with caption and annotation.
            if (isWebInstallation)
                versionString = string.Empty;
            else
            {
                // The version is parsed with the invariant culture because the thread culture was
                // just switched; under a culture that uses a comma as the decimal separator, a
                // string such as "1.5" would otherwise not parse as intended.
                double version = double.Parse(transferToCore.GetVersion(), CultureInfo.InvariantCulture);
                versionString = MainHelper.GetVersionString(version);
                pageInstall.Init(caption, versionString, transferToCore.GetInstallationAnnotation());
            }          
            pageInstall.onInstallTrialClick += new RoutedEventHandler(pageInstall_installTrialClick);
            pageInstall.onInstallRegisterClick += new RoutedEventHandler(pageInstall_InstallRegisterClick);
            
            pageUpdate = new PageUpdate();
            pageUpdate.Init(caption, versionString);
            pageUpdate.onUpdateClick += new RoutedEventHandler(pageUpdate_onUpdateClick);

            pageDestination = new PageDestination();
            pageDestination.onInstallClick += new RoutedEventHandler(pageDestination_installClick);

            pageComplete = new PageComplete();
            // The overlay pages are created disabled and hidden and added straight to mainGrid.
            // SetFrontPageVisible later toggles them over the presenter instead of navigating to
            // them.
            pageComplete.IsEnabled = false;
            pageComplete.onFinishClick += new RoutedEventHandler(pageComplete_onFinishClick);
            VisibilityHelper.SetIsVisible(pageComplete, false);
            mainGrid.Children.Add(pageComplete);

            installState = transferToCore.GetInstallState();

            pageLogin = new PageLogin();
            pageLogin.onNextClick += new RoutedEventHandler(pageLogin_btnNext_Click);
            pageLogin.onSkipClick += new RoutedEventHandler(pageLogin_onSkipClick);
            pageLogin.onManualRegisterClick += new RoutedEventHandler(pageLogin_btnRegisterManual_Click);
            pageLogin.onCloseButtonChanged += new EventHandler(pageLogin_onCloseButtonChanged);

            pageChooseComponents = new PageChooseComponents();
            pageChooseComponents.onNextClick += new RoutedEventHandler(pageChooseComponents_btnNext_Click);
            pageChooseComponents.onAdvancedClick += new RoutedEventHandler(pageChooseComponents_onAdvancedClick);

            pageChooseComponentsAdvanced = new PageChooseComponentsAdvanced();
            pageChooseComponentsAdvanced.onNextClick += new RoutedEventHandler(pageChooseComponentsAdvanced_onNextClick);

            pageRegisterManually = new PageRegisterManually();
            pageRegisterManually.onRegisterClick += new RoutedEventHandler(pageRegisterManually_onRegisterClick);
            pageRegisterManually.onSkipClick += new RoutedEventHandler(pageRegisterManually_onSkipClick);

            pageSubscribe = new PageSubscribe();
            pageSubscribe.onNextClick += new RoutedEventHandler(pageSubscribe_onNextClick);

            pageChooseComponentsWebInstall = new PageChooseComponentsWebInstall();
            pageChooseComponentsWebInstall.onNextClick += new RoutedEventHandler(pageChooseComponentsWebInstall_onNextClick);



            pageQuestion = new PageQuestion();
            pageQuestion.IsEnabled = false;
            pageQuestion.onYesClick += new RoutedEventHandler(pageQuestion_Yes_Click);
            pageQuestion.onNoClick += new RoutedEventHandler(pageQuestion_No_Click);
            VisibilityHelper.SetIsVisible(pageQuestion, false);
            mainGrid.Children.Add(pageQuestion);

            pageError = new PageMessage();
            pageError.onExitClick += new RoutedEventHandler(pageError_onExitClick);
            pageError.IsEnabled = false;
            VisibilityHelper.SetIsVisible(pageError, false);
            mainGrid.Children.Add(pageError);


            // Only one warning page exists. IDE tools installations always get the IDE tools
            // message, and other installations get the toolbox message only when a product is
            // already installed and the core reports toolbox problems.
            isIDETools = transferToCore.IsIDEToolsInstallation();
            if (isIDETools)
            {
                pageWarningMessage = new PageMessage();
                pageWarningMessage.onExitClick += new RoutedEventHandler(pageWarningMessage_onExitClick);
                pageWarningMessage.InitWithLink(Properties.Resources.IDEToolsMessage, "http://go.vendor.example/Installer_IDEToolsWarning.aspx", "Next", true);
            }
            else if (installState!=InstallState.NotInstalled)
            {
                hasToolboxProblems = transferToCore.HasToolboxProblems();
                if (hasToolboxProblems)
                {
                    pageWarningMessage = new PageMessage();
                    pageWarningMessage.onExitClick += new RoutedEventHandler(pageWarningMessage_onExitClick);
                    pageWarningMessage.InitWithLink(Properties.Resources.toolboxProblemMessage, "http://www.vendor.example/Support/Center/p/KA18581.aspx", "Next", true);
                }
            }

            pageEula = new PageEula();
            pageEula.onInstallClick += new RoutedEventHandler(pageEula_onInstallClick);
            #endregion
            //Показ первой страницы
            if (isWebInstallation)
            {
                // Web installation ignores the install state and always starts as a fresh install
                // at the web component chooser, with no registered flow.
                installType = InstallType.Install;
                isRegisterInstallation = false;
                ViewPageChooseComponentsWebInstallation();
                return;
            }

            // Picks the first page. A current install offers modify, register, remove or repair;
            // no install shows the install page; an older install shows the update page. ViewPage
            // is used rather than ViewNextPage, so no back entry is created.
            switch (installState)
            {
                case InstallState.InstalledCurrent:
                    {
                        pageChooseInstallType = new PageChooseInstallType();
                        pageChooseInstallType.Init(caption, versionString);
                        pageChooseInstallType.onNextClick += new RoutedEventHandler(pageChooseInstallType_nextClick);
                        // For an existing install, the registered state comes from the core, so a
                        // registered copy skips the subscribe page later.
                        isRegisterInstallation = transferToCore.IsRegistered();
                        pageChooseInstallType.SetIsRegister(isRegisterInstallation, isCanInstallRegistered);
                        ViewPage(pageChooseInstallType);
                        break;
                    }
                case InstallState.NotInstalled:
                    {
                        installType = InstallType.Install;
                        ViewPage(pageInstall);
                        break;
                    }
                case InstallState.InstalledOld:
                    {
                        installType = InstallType.Update;
                        ViewPage(pageUpdate);
                        break;
                    }
            }
        }

        /// <summary>
        /// Serves only the satellite assembly named after this class's namespace plus ".resources"
        /// whose name contains the current resources culture. Its bytes are fetched from the core
        /// by LCID and loaded into the current domain. For any other request, for null bytes or for
        /// an exception, it returns null, and the runtime's normal resolution failure applies.
        /// </summary>
        private Assembly CurrentDomain_AssemblyResolve(object sender, ResolveEventArgs args)
        {
            try
            {
                if (args.Name.StartsWith(string.Format("{0}.resources", GetType().Namespace), StringComparison.InvariantCultureIgnoreCase))
                    if (args.Name.IndexOf(string.Format("culture={0}", Properties.Resources.Culture.Name), StringComparison.InvariantCultureIgnoreCase) >= 0)
                    {
                        byte[] assemblyBytes = transferToCore.GetLocaleResources(Properties.Resources.Culture.LCID);
                        if (assemblyBytes != null)
                            return AppDomain.CurrentDomain.Load(assemblyBytes);
                    }

            }
            catch { }
            return null;
        }

        /// <summary>
        /// Updating first detours through the toolbox warning when one exists; that page's exit
        /// handler resumes with TryInstall for the Update type.
        /// </summary>
        void pageUpdate_onUpdateClick(object sender, RoutedEventArgs e)
        {
            if (hasToolboxProblems)
            {
                ViewNextPage(pageWarningMessage);
                return;
            }

            // Installing begins here, so going back is no longer offered.
            StopBackNavigation();

            TryInstall();
        }


    

        void pageEula_onInstallClick(object sender, RoutedEventArgs e)
        {
            StopBackNavigation();
            // The EULA page's install button is locked before TryInstall so a second click cannot
            // start another install.
            pageEula.Dispatcher.Invoke(new System.Action(() => { pageEula.LockInstallButton(); }));
            TryInstall();
        }

        /// <summary>
        /// Skipping login keeps the trial flow: destination for a fresh install, EULA only for
        /// other install types.
        /// </summary>
        void pageLogin_onSkipClick(object sender, RoutedEventArgs e)
        {
            ViewEulaOrDestinationTrial();
        }

        void pageComplete_onFinishClick(object sender, RoutedEventArgs e)
        {
            // After a registration only, Finish leads back to the choose-install-type page with
            // the registered state set. finishInstall is cleared so that closing the window asks
            // again; every other install type closes the window.
            if (installType == InstallType.Register)
            {
                finishInstall = false;
                pageChooseInstallType.SetIsRegister(true, true);
                SetFrontPageVisible(false, pageComplete);
                // Moves right, the direction used for going back, and without a back stack entry.
                ViewPage(pageChooseInstallType, true);
            }
            else
                Close();
        }

    

        /// <summary>
        /// Retries the availability check; if blocking processes are still running, TryInstall
        /// shows this page again with the new list.
        /// </summary>
        void pageActiveProcesses_onContinueClick(object sender, RoutedEventArgs e)
        {
            TryInstall();
        }

        void WinInstall_KeyDown(object sender, KeyEventArgs e)
        {
            // Escape answers No only while the exit question is open, that is, after ShowAskExit
            // set isClosing.
            if (e.Key == Key.Escape && isClosing)
                pageQuestion_No_Click(pageQuestion, null);
            // When Alt is held, WPF reports the key in SystemKey, so Alt+Left acts like the back
            // button.
            if (e.SystemKey == Key.Left)
                btnMainPrev_Click(sender, null);
        }


        /// <summary>
        /// The sender is the login page; its current close button style is applied again through
        /// the UserControl overload.
        /// </summary>
        void pageLogin_onCloseButtonChanged(object sender, EventArgs e)
        {
            ChangeCloseButtonStyle((UserControl)sender);
        }

        /// <summary>
        /// Disabled hides and disables the close button and returns. Every other style shows and
        /// enables it. Enabled keeps the current Style, while Silver and White swap in the named
        /// style from the window's first merged resource dictionary.
        /// </summary>
        void ChangeCloseButtonStyle(CloseButtonStyle style)
        {
            if (style == CloseButtonStyle.Disabled)
            {
                btnClose.Dispatcher.Invoke(new System.Action(delegate
                { btnClose.IsEnabled = false;
                btnClose.Visibility = Visibility.Hidden;
                }));
                return;
            }

            btnClose.Dispatcher.Invoke(new System.Action(delegate
            {
                btnClose.IsEnabled = true;
                btnClose.Visibility = Visibility.Visible;
            }));

            if (style == CloseButtonStyle.Enabled)
                return;

            string styleName = string.Empty;

            if (style == CloseButtonStyle.Silver)
                styleName = "SilverCloseButtonStyle";
            if (style == CloseButtonStyle.White)
                styleName = "WhiteCloseButtonStyle";

            btnClose.Dispatcher.Invoke(new System.Action(delegate
            {
                btnClose.IsEnabled = true;
                btnClose.Visibility = Visibility.Visible;
                btnClose.Style = (Style)(Resources.MergedDictionaries[0])[styleName];
        }));
        }

        /// <summary>
        /// Queues the core's Finish call and then closes. WinInstall_Closing lets this close
        /// through without asking because ShowFinalMessage has set finishInstall.
        /// </summary>
        void pageError_onExitClick(object sender, RoutedEventArgs e)
        {
            DoFinish();
            Close();
        }

        /// <summary>
        /// BeginInvoke queues the core's Finish call on the window's dispatcher, so it runs after
        /// the current handler, including any Close call made in it, has returned.
        /// </summary>
        void DoFinish()
        {
            Dispatcher.BeginInvoke(new System.Action(delegate
            {
                transferToCore.Finish();
            }));
        }


        void pageLogin_btnRegisterManual_Click(object sender, RoutedEventArgs e)
        {
            // The manual registration page is filled with the registration information from the
            // core each time it is opened.
            pageRegisterManually.Init(transferToCore.GetRegistrationInformation());
            ViewNextPage(pageRegisterManually);
        }

        void pageRegisterManually_onSkipClick(object sender, RoutedEventArgs e)
        {
            ViewEulaOrDestinationTrial();
        }

        /// <summary>
        /// A valid code marks the page as accepted and continues as if the login had succeeded; an
        /// invalid code only flags the field and stays on the page.
        /// </summary>
        void pageRegisterManually_onRegisterClick(object sender, RoutedEventArgs e)
        {   
            if (transferToCore.ValidateRegistrationCode(pageRegisterManually.RegistrationCode))
            {
                pageRegisterManually.SetRegisterCodeState(true);
                LogonSuccessGoNext();
            }
            else
                pageRegisterManually.SetRegisterCodeState(false);
        }

        /// <summary>
        /// A successful login or valid code makes the installation registered. For the Register
        /// type the core installs directly, without the process page; otherwise the flow continues
        /// to component selection.
        /// </summary>
        void LogonSuccessGoNext()
        {
            isRegisterInstallation = true;

            if (installType == InstallType.Register)
            {
                transferToCore.Install();
                return;
            }
            ViewPageChooseComponents();
        }

        void pageChooseComponents_onAdvancedClick(object sender, RoutedEventArgs e)
        {
            ViewChooseComponentsAdvanced();
        }

        /// <summary>
        /// Builds parallel lists for the advanced page, one entry per product that is not disabled,
        /// so each index refers to the same product in all four lists. A single product is checked
        /// from its installed or registered value; a multi-component product is checked from its
        /// fully installed or fully registered state. The Modify type uses installed state and
        /// other types use registered state.
        /// </summary>
        void ViewChooseComponentsAdvanced()
        {
            bool? isSourcesChecked = null;
            List<string> productNames = new List<string>();
            List<string> productDisplayNames = new List<string>();
            List<bool> productCheckedStates = new List<bool>();
            List<bool> productEnabledStates = new List<bool>();
            for (int i = 0; i < dxProducts.Length; i++)
            {
                if (dxProducts[i].IsDisabled)
                    continue;
                productNames.Add(dxProducts[i].Name);
                productDisplayNames.Add(dxProducts[i].DisplayName);
                productEnabledStates.Add(!dxProducts[i].IsDisabled);
                if (dxProducts[i].IsDisabled)
                    continue;

                if (dxProducts[i].IsSingle)
                {
                    if (installType == InstallType.Modify)
                        productCheckedStates.Add(dxProducts[i].IsInstalled.Value);
                    else
                        productCheckedStates.Add(dxProducts[i].IsRegistered.Value);
                }
                else
                {
                    if (installType == InstallType.Modify)
                        productCheckedStates.Add(dxProducts[i].IsFullyInstalled().Value);
                    else
                        productCheckedStates.Add(dxProducts[i].IsFullyRegistered);
                }
            }
            
            // Demos start checked. Sources stay null unless the core has sources, and the null is
            // passed on to the page's Init.
            bool isDemosChecked =  true;

            if (transferToCore.IsSourcesAvailable())
            {
                isSourcesChecked = true;
            }
            
            // When modifying, the checkboxes show what is installed now. Sources are updated only
            // when they are available, so an unavailable source stays null.
            if (installType == InstallType.Modify)
            {
                if (isSourcesChecked.HasValue)
                    isSourcesChecked = transferToCore.IsSourcesInstalled();
                isDemosChecked =transferToCore.IsDemosAppsInstalled();
            }
            
            // The page is initialized on its own dispatcher before it becomes the next page.
            pageChooseComponentsAdvanced.Dispatcher.Invoke(new System.Action(delegate {
            pageChooseComponentsAdvanced.Init(
                productNames.ToArray(),
                productDisplayNames.ToArray(),
                    productCheckedStates.ToArray(),
                productEnabledStates.ToArray(),
                isSourcesChecked,
                isDemosChecked);
            }));
            ViewNextPage(pageChooseComponentsAdvanced);
        }

        void pageChooseComponentsAdvanced_onNextClick(object sender, RoutedEventArgs e)
        {
            List<string> products;
            bool sources, isDemosAppsChecked;
            pageChooseComponentsAdvanced.GetCheckedItems(out products, out sources, out isDemosAppsChecked);
            // The advanced page selects whole products only, so the component list passed on is
            // empty.
            ViewEulaOrDestinationRegistered(products.ToArray(), new string[]{}, sources, isDemosAppsChecked);
        }

        void pageChooseComponents_btnNext_Click(object sender, RoutedEventArgs e)
        {
            List<string> products = new List<string>();
            List<string> components = new List<string>();
            pageChooseComponents.GetResults(out products, out components);
            // The standard components page always requests sources and demo apps.
            ViewEulaOrDestinationRegistered(products.ToArray(), components.ToArray(), true, true);
        }

        /// <summary>
        /// Modify goes straight to the EULA page; other types go to the destination page, which
        /// also shows the EULA.
        /// </summary>
        void ViewEulaOrDestinationRegistered(string[] products, string[] components, bool sources, bool demosApps)
        {
            if (installType == InstallType.Modify)
            {
                ViewPageEulaInternal(false, products, components, sources, demosApps);
                return;
            }
            ViewPageDestinationInternal(false, products, components, sources, demosApps);
        }

        /// <summary>
        /// The trial path shows the destination page only for a fresh install; other types see the
        /// EULA only.
        /// </summary>
        void ViewEulaOrDestinationTrial()
        {
            if (installType == InstallType.Install)
            {
                ViewPageDestinationTrial();
                return;
            }
            ViewPageEulaTrial();
        }

        /// <summary>
        /// The trial EULA ignores the selection. A registered EULA reads sources and demosApps
        /// through Value, so callers that pass false for isTrial must give both flags.
        /// </summary>
        string[] GetEula(bool isTrial, string[] products, string[] components, bool? sources, bool? demosApps)
        {
            if (isTrial)
                return transferToCore.GetEulaTrial();
            return transferToCore.GetEula(products, components, sources.Value, demosApps.Value);
        }

        void ViewPageDestinationInternal(
            bool isTrial,
            string[] products,
            string[] components,
            bool? sources,
            bool? demosApps)
        {
            string[] eula = GetEula(isTrial, products, components, sources, demosApps);
            pageDestination.Dispatcher.Invoke(new System.Action(delegate
            {
                // The default destination from the core is filled in only when the field is empty,
                // so a path the user typed survives going back and forward.
                if (string.IsNullOrEmpty(pageDestination.Destination))
                    pageDestination.Destination = transferToCore.GetDestination();
                pageDestination.SetEula(eula);
            }));
            ViewNextPage(pageDestination);
        }

        void ViewPageDestinationTrial()
        {
            ViewPageDestinationInternal(true, null, null,null,null);
        }

        void ViewPageEulaInternal(
           bool isTrial,
            string[] products,
            string[] components,
            bool? sources,
            bool? demosApps)
        {
            string[] eula = GetEula(isTrial, products, components, sources, demosApps);
            pageEula.Dispatcher.Invoke(new System.Action(delegate
            {
                pageEula.SetEula(eula);
            }));
            ViewNextPage(pageEula);
        }

        void ViewPageEulaTrial()
        {
            ViewPageEulaInternal(true, null, null,null,null);
        }

        void ViewPage(UserControl page)
        {
            ViewPage(page, false);
        }

        /// <summary>
        /// Does nothing once ShowCriticalError has set stopInstallation, which leaves the error
        /// overlay in place. The storyboard name chooses the slide direction; the outgoing page is
        /// disabled and the incoming one enabled before it becomes the content.
        /// </summary>
        void ViewPage(UserControl page, bool isMoveRight)
        {
            if (stopInstallation)
                return;

                mainPresenter.Dispatcher.Invoke(new System.Action(delegate{
            if (isMoveRight)
                mainPresenter.Storyboard = "PresenterMoveRight";
            else
                mainPresenter.Storyboard = "PresenterMoveLeft";

            if (mainPresenter.Content != null)
                ((UserControl)mainPresenter.Content).IsEnabled = false;
            page.IsEnabled = true;
            // For the login page, a one-shot LayoutUpdated handler sets keyboard focus after the
            // new content has been laid out.
            if (page == pageLogin)
                mainPresenter.LayoutUpdated += new EventHandler(mainPresenter_LayoutUpdated);
            mainPresenter.Content = page;
                }));
                // Each page can choose its own close button look; the back button follows the
                // stack.
                ChangeCloseButtonStyle(page);
            BtnPrevUpdateVisible();
        }

        void mainPresenter_LayoutUpdated(object sender, EventArgs e)
        {
            // The handler removes itself at once, because LayoutUpdated fires on every layout
            // pass. Removal with a new delegate works since delegates compare by target and
            // method.
            mainPresenter.LayoutUpdated -= new EventHandler(mainPresenter_LayoutUpdated);
            pageLogin.Dispatcher.Invoke(new System.Action(() => { pageLogin.SetStartKeyboardFocus(); }));
        }

        /// <summary>
        /// Pages that implement IPageWithCustomCloseButton choose their style; all other pages get
        /// the silver style.
        /// </summary>
        void ChangeCloseButtonStyle(UserControl page)
        {
            if (page is IPageWithCustomCloseButton)
            {
                ChangeCloseButtonStyle(((IPageWithCustomCloseButton)page).GetCloseButtonStyle());
            }
            else ChangeCloseButtonStyle(CloseButtonStyle.Silver);

        }
       
        /// <summary>
        /// Pushes the currently displayed page before switching, which is what makes going back
        /// possible. Content is read on the presenter's dispatcher.
        /// </summary>
        void ViewNextPage(UserControl nextPage)
        {
            mainPresenter.Dispatcher.Invoke(new System.Action(delegate {
            pagesStack.Add((UserControl)mainPresenter.Content);
                }));
            ViewPage(nextPage);
        }

        void BtnPrevSetVisible(bool isVisible)
        {
            btnMainPrev.Dispatcher.Invoke(new System.Action(
                delegate {
                VisibilityHelper.SetIsVisible(btnMainPrev, isVisible);
                    // The button is also made unfocusable while hidden, so keyboard navigation
                    // cannot reach it.
                    btnMainPrev.Focusable = isVisible;
            }));
        }

        void BtnPrevUpdateVisible()
        {
            // The back button is visible exactly when the stack is not empty.
            BtnPrevSetVisible(pagesStack.Count != 0);
        }

        void btnMainPrev_Click(object sender, RoutedEventArgs e)
        {
            ViewPrevPage();
        }

        /// <summary>
        /// Shows the top page with the move-right animation, then pops it. The pop happens even
        /// when ViewPage returned early because of stopInstallation.
        /// </summary>
        void ViewPrevPage()
        {
                if (pagesStack.Count > 0)
                {
                    ViewPage(pagesStack[pagesStack.Count - 1], true);
                    pagesStack.RemoveAt(pagesStack.Count - 1);
                }
                BtnPrevUpdateVisible();
   
        }

        void WinInstall_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // DragMove lets the window be dragged by a left click on any area that does not handle
            // the click itself.
            DragMove();
        }

        /// <summary>
        /// The chosen InstallType arrives through e.Source. It is sent to the core and stored
        /// before branching: Modify and Register go to login, while Remove and Repair first ask for
        /// confirmation. Other values do nothing here.
        /// </summary>
        void pageChooseInstallType_nextClick(object sender, RoutedEventArgs e)
        {
            transferToCore.SetInstallType((InstallType)e.Source);
            installType = (InstallType)e.Source;
            switch ((InstallType)e.Source)
            {
                case InstallType.Modify:
                    ViewPageLogin();
                    break;
                case InstallType.Register:
                    ViewPageLogin();
                    break;
                case InstallType.Remove:
                    ShowAskRemove();
                    break;
                case InstallType.Repair:
                    ShowAskRepair();
                    break;
            }
        }

        bool isClosing;
        void ShowAskExit()
        {
            // Setting isClosing lets the Close call that follows a Yes pass WinInstall_Closing,
            // and it lets Escape answer No.
            isClosing = true;
            ShowMessageBox(Properties.Resources.message_AscExit, PageQuestionType.Closing);
        }

        void ShowAskRemove()
        {
            ShowMessageBox(Properties.Resources.message_AscRemoveInstallation, PageQuestionType.Removing);
        }

        void ShowAskRepair()
        {
            ShowMessageBox(Properties.Resources.message_AscRepairInstallation, PageQuestionType.Repairing);
        }

        /// <summary>
        /// The question type is stored both through SetMessage and in Tag before the overlay is
        /// shown. The Yes and No handlers branch on the page's QuestionType.
        /// </summary>
        void ShowMessageBox(string message, PageQuestionType questionType)
        {
            pageQuestion.Dispatcher.Invoke(new System.Action(delegate
            {
                pageQuestion.SetMessage(message, questionType);
                pageQuestion.Tag = questionType;
            }));
            SetFrontPageVisible(true, pageQuestion);
        }

        PageMessage pageFewMemory;
        /// <summary>
        /// The page is built only once, so its message keeps the size given on the first call. It
        /// is pushed as a next page, so Back returns to the destination page.
        /// </summary>
        void ShowMessageFewMemory(string gBytes)
        {
            if (pageFewMemory == null)
            {
                string message = string.Format(Properties.Resources.message_FewMemoryFormat, gBytes);
                pageFewMemory = new PageMessage();
                pageFewMemory.onExitClick += new RoutedEventHandler(pageFewMemory_onExitClick);
                pageFewMemory.Init(message, Properties.Resources.nextButtonContent, true);
            }
            ViewNextPage(pageFewMemory);
        }

        /// <summary>
        /// Going on despite low disk space still runs the full TryInstall availability check.
        /// </summary>
        void pageFewMemory_onExitClick(object sender, RoutedEventArgs e)
        {
            StopBackNavigation();
            TryInstall();
        }

        /// <summary>
        /// Aborting clears currentProcessError, so WinInstall_Closing will ask before closing
        /// again. The user's choice is then passed to the core.
        /// </summary>
        void SetRiseProcessErrorResult(ProcessErrorResult result)
        {
            if (result == ProcessErrorResult.Abort)
                currentProcessError = ProcessErrorType.None;
            transferToCore.RiseProcessErrorResult(result); 
        }

        /// <summary>
        /// No resets isClosing. For a process error it also sends Abort before the overlay is
        /// hidden.
        /// </summary>
        void pageQuestion_No_Click(object sender, RoutedEventArgs e)
        {
            PageQuestionType type = ((PageQuestion)sender).QuestionType;
            isClosing = false;
            if (type == PageQuestionType.ProcessError)
            {
                SetRiseProcessErrorResult(ProcessErrorResult.Abort);
                SetFrontPageVisible(false, pageQuestion);
            }
            SetFrontPageVisible(false, pageQuestion);
        }

        void pageQuestion_Yes_Click(object sender, RoutedEventArgs e)
        {
            PageQuestionType type = ((PageQuestion)sender).QuestionType;
            // The overlay is hidden before any action is taken. Continue goes to the core for a
            // process error; Closing closes the window and queues Finish; Remove and Repair begin
            // the install flow.
            SetFrontPageVisible(false, pageQuestion);
            switch (type)
            {
                case PageQuestionType.ProcessError:
                    {
                        SetRiseProcessErrorResult(ProcessErrorResult.Continue);
                        break;
                    }
                case PageQuestionType.Closing:
                    Close();
                    DoFinish();
                    break;
                case PageQuestionType.Removing:
                case PageQuestionType.Repairing:
                    TryInstall();
                    break;
            }
        }

        /// <summary>
        /// Set when the install finishes or a final message is shown; WinInstall_Closing then calls
        /// DoFinish instead of asking.
        /// </summary>
        bool finishInstall;
        /// <summary>
        /// Set by ShowCriticalError. Once it is true, ViewPage ignores every request.
        /// </summary>
        bool stopInstallation;

        /// <summary>
        /// A close that follows a confirmed Yes, with isClosing set, passes straight through. After
        /// a finish it queues the core's Finish call and lets the window close. Otherwise the close
        /// is cancelled; the exit question appears only when no process error is pending, because
        /// that error's own question is already on screen.
        /// </summary>
        void WinInstall_Closing(object sender, CancelEventArgs e)
        {
            if (isClosing)
                return;

            if (finishInstall)
            {
                DoFinish();
                return;
            }
            if (currentProcessError == ProcessErrorType.None)
                ShowAskExit();
            e.Cancel = true;
        }

        

        /// <summary>
        /// Marks the install as finished before the completion overlay appears, so a later close
        /// does not ask for confirmation.
        /// </summary>
        public void Finish()
        {
            finishInstall = true;
            ShowComplete();
        }

        public void SetLogin(string email, string password)
        {
            pageLogin.Dispatcher.Invoke(new System.Action(() => { pageLogin.Email = email;
            pageLogin.Password = password;
            }));
        }

        /// <summary>
        /// Stops the validation timer, then shows the result on the login page. The page is told it
        /// is in trial mode for any type except Register and Modify. Only LoginResult.Ok moves the
        /// wizard forward.
        /// </summary>
        public void ValidateLoginResult(LoginResult result)
        {
            validateTimer.Stop();
            pageLogin.Dispatcher.Invoke(new System.Action(delegate {
                bool isTrial = installType != InstallType.Register && installType != InstallType.Modify;
                pageLogin.SetLogonResult(result, isTrial);
                }));
            if (result == LoginResult.Ok)
                LogonSuccessGoNext();
        }

        /// <summary>
        /// The timer starts before validation is requested. The credentials reach the core first,
        /// and ValidateLoginResult receives the outcome.
        /// </summary>
        void pageLogin_btnNext_Click(object sender, RoutedEventArgs e)
        {
            validateTimer.Start();
            transferToCore.SetLogin(EMail, Password);
            transferToCore.ValidateLogin();
        }

        void validateTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            throw new InvalidOperationException("Validate Login???");
        }

        /// <summary>
        /// Builds one DxProduct for each product name from the core, with its components in the
        /// core's order. A product with a null or empty component list gets null components. A
        /// disabled item gets the core's message, and a component takes a message when either it or
        /// its product is disabled. Installed state is queried for every product and component.
        /// </summary>
        DxProduct[] CreateDxProducts()
        {
            string[] productNames = transferToCore.GetProductNames();
            DxProduct[] products = new DxProduct[productNames.Length];
            for (int i = 0; i < productNames.Length; i++)
            {
                string productName = productNames[i];
                string displayName;
                bool isProductRegistered;
                bool isProductDisabled;
                string[] componentNames;
                string disabledProductMessage = string.Empty;
                transferToCore.GetProduct(productName, out displayName, out isProductDisabled, out isProductRegistered, out componentNames);
                DxComponent[] components;
                bool isHasComponents = componentNames != null && componentNames.Length > 0;
                if (isProductDisabled)
                    disabledProductMessage = transferToCore.GetDisabledItemMessage(productName);
                if (isHasComponents)
                {
                    components = new DxComponent[componentNames.Length];
                    for (int j = 0; j < componentNames.Length; j++)
                    {
                        string componentName = componentNames[j];
                        string componentDisplayName;
                        bool isComponentRegistered;
                        bool isComponentDisabled;
                        string disabledComponentMessage = string.Empty;
                        transferToCore.GetComponent(productName, componentName,
                            out componentDisplayName, out isComponentDisabled, out isComponentRegistered);
                        if (isComponentDisabled || isProductDisabled)
                            disabledComponentMessage = transferToCore.GetDisabledItemMessage(componentName);
                        components[j] = new DxComponent(componentName, componentDisplayName, isComponentRegistered, isComponentDisabled, disabledComponentMessage);
                        components[j].IsInstalled = transferToCore.IsInstalled(componentName);
                    }
                }
                else
                    components = null;
                products[i] = new DxProduct(productName, displayName, isProductRegistered, isProductDisabled, disabledProductMessage, components);
                products[i].IsInstalled = transferToCore.IsInstalled(productName);
            }
            return products;
        }

        void ViewPageChooseComponents()
        {
            // The product list is rebuilt each time this page is reached, so it reflects the
            // current registration and installation state.
            dxProducts = CreateDxProducts();
            PageChooseComponentsInitResult initResult = PageChooseComponentsInitResult.Success;
            pageChooseComponents.Dispatcher.Invoke(new System.Action(delegate
            {
                // The last flag is false for IDE tools installations. It is evaluated on the
                // page's dispatcher so that TryInit can touch the page.
                initResult = pageChooseComponents.TryInit(dxProducts, installType, !isIDETools && !isJapan);
            }));
            switch (initResult)
            {
                case PageChooseComponentsInitResult.Success:
                    ViewNextPage(pageChooseComponents);
                    break;
                // When TryInit finds nothing to choose, a final message replaces the page;
                // ShowFinalMessage sets finishInstall, so closing afterwards needs no
                // confirmation.
                case PageChooseComponentsInitResult.AllProductsRegistered:
                    ShowFinalMessage(Properties.Resources.modify_allRegistered);
                    break;
                case PageChooseComponentsInitResult.NoRegisteredProducts:
                    ShowFinalMessage(Properties.Resources.modify_NoRegistered);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Marks the registered path before any toolbox warning, so the warning's exit handler
        /// continues to login instead of the trial destination.
        /// </summary>
        void pageInstall_InstallRegisterClick(object sender, RoutedEventArgs e)
        {
            isInTrialWay = false;
            if (hasToolboxProblems)
            {
                ViewNextPage(pageWarningMessage);
                return;
            }
            ViewPageLogin();
        }

        void pageProcess_closeClick(object sender, RoutedEventArgs e)
        {
            Close();
        }
  
        /// <summary>
        /// IDE tools and toolbox problems both show the warning first; the warning's exit handler
        /// then resumes the trial path.
        /// </summary>
        void pageInstall_installTrialClick(object sender, RoutedEventArgs e)
        {
            isInTrialWay = true;
            if (isIDETools || hasToolboxProblems)
            {
                ViewNextPage(pageWarningMessage);
                return;
            }
            ViewPageDestinationTrial();
        }

        /// <summary>
        /// The subscription details go to the core before the install starts directly, without
        /// another availability check.
        /// </summary>
        void pageSubscribe_onNextClick(object sender, RoutedEventArgs e)
        {
            transferToCore.SetSubscribe(pageSubscribe.UserName, pageSubscribe.UserSurname, pageSubscribe.UserEmail, pageSubscribe.IsNeedSendEmails);
            Install();
        }

        /// <summary>
        /// Builds a product for one trial part. The part's internal name doubles as its display
        /// name and its registered flag is always false. Each component keeps its enum value in
        /// Tag, and the product keeps the part type, so the web page can map selections back. The
        /// part's size is returned through size.
        /// </summary>
        DxProduct GetTrialPartProduct(TrialPartType partType, WebTrialComponents[] allComponents, out int size)
        {
            bool isDisabled;
            string partName;
            transferToCore.GetTrialPart(partType, out partName, out isDisabled, out size);
            bool isProductInstalled = transferToCore.IsInstalled(partName);

            DxComponent[] components = new DxComponent[allComponents.Length];
            for (int i = 0; i < allComponents.Length; i++)
            {
                string componentName;
                bool isComponentDisabled;
                transferToCore.GetTrialComponent(allComponents[i], out componentName, out isComponentDisabled);
                bool isComponentInstalled = transferToCore.IsInstalled(componentName);
                string componentDisabledItemMessage = string.Empty;
                if (isComponentDisabled)
                    componentDisabledItemMessage = transferToCore.GetDisabledItemMessage(componentName);
                components[i] = new DxComponent(componentName, componentName, false, isComponentDisabled,
                    componentDisabledItemMessage);
                components[i].IsInstalled = isComponentInstalled;
                components[i].Tag = allComponents[i];
            }
            string disabledProductMessage = string.Empty;
            if (isDisabled)
                disabledProductMessage = transferToCore.GetDisabledItemMessage(partName);
            return new DxProduct(partName, partName, false, isDisabled, disabledProductMessage, components)                
                {IsInstalled = isProductInstalled, Tag = partType};
        }

        /// <summary>
        /// The three trial parts are built in a fixed order, and productsSize holds their sizes at
        /// the same indexes for the page's Init. ViewPage is used, so this first page has no back
        /// entry.
        /// </summary>
        void ViewPageChooseComponentsWebInstallation()
        {
            DxProduct[] products = new DxProduct[3];
            int[] productsSize = new int[3];
            products[0] = GetTrialPartProduct(
                TrialPartType.DXperience, 
                pageChooseComponentsWebInstall.AllComponents[TrialPartType.DXperience].ToArray(), out productsSize[0]);

            products[1] = GetTrialPartProduct(
                TrialPartType.DXTREME,
                pageChooseComponentsWebInstall.AllComponents[TrialPartType.DXTREME].ToArray(), out productsSize[1]);

            products[2] = GetTrialPartProduct(
                TrialPartType.CodeRush,
                pageChooseComponentsWebInstall.AllComponents[TrialPartType.CodeRush].ToArray(), out productsSize[2]);

            pageChooseComponentsWebInstall.Init(products, productsSize);
            ViewPage(pageChooseComponentsWebInstall);
        }

        void pageChooseComponentsWebInstall_onNextClick(object sender, RoutedEventArgs e)
        {
            var selectedProducts = pageChooseComponentsWebInstall.GetSelectedProducts();
            string[] selectedComponents = new string[] { };
            // The web chooser returns product names only; components are sent empty while sources
            // and demos are always requested.
            ViewEulaOrDestinationRegistered(selectedProducts, selectedComponents, true, true);
        }

        /// <summary>
        /// Install resumes the path chosen on the install page. Update clears the back stack and
        /// installs. Other types do nothing here.
        /// </summary>
        void pageWarningMessage_onExitClick(object sender, RoutedEventArgs e)
        {
            if (installType == InstallType.Install)
            {
                if (isInTrialWay)
                    ViewPageDestinationTrial();
                else
                    ViewPageLogin();
                return;
            }
            if (installType == InstallType.Update)
            {
                StopBackNavigation();

                TryInstall();
            }
        }

        void pageDestination_installClick(object sender, RoutedEventArgs e)
        {
            
            Dispatcher.Invoke(new System.Action(delegate
            {
                // The destination must reach the core before IsFewMemory runs, since the space
                // check follows the chosen path.
                transferToCore.SetDestination(Destination);
            }));
            string requiredSizeGBytes;
            if (transferToCore.IsFewMemory(out requiredSizeGBytes))
            {
                ShowMessageFewMemory(requiredSizeGBytes);
                return;
            }

            // Once past the space check, going back is disabled and the install button is locked
            // against a second click.
            StopBackNavigation();
            pageDestination.Dispatcher.Invoke(new System.Action(delegate{
            pageDestination.LockInstallButton();
            }));
            TryInstall();
        }

        /// <summary>
        /// Defaults the close button to Enabled when the overlay opens and to Disabled when it
        /// closes.
        /// </summary>
        void SetFrontPageVisible(bool isVisible, UserControl page)
        {
            SetFrontPageVisible(isVisible, page, isVisible ? CloseButtonStyle.Enabled : CloseButtonStyle.Disabled);
        }

        /// <summary>
        /// An open overlay hides the back button and disables the presenter beneath it; closing the
        /// overlay restores both. The overlay page itself is enabled and shown, or disabled and
        /// hidden, to match.
        /// </summary>
        void SetFrontPageVisible(bool isVisible, UserControl page, CloseButtonStyle closeButtonStyle)
        {
            if (isVisible)
                BtnPrevSetVisible(false);
            else
                BtnPrevUpdateVisible();
            ChangeCloseButtonStyle(closeButtonStyle);

            mainPresenter.Dispatcher.Invoke(new System.Action(() => { mainPresenter.IsEnabled = !isVisible; }));
            page.Dispatcher.Invoke(new System.Action(delegate{
            page.IsEnabled = isVisible;
            VisibilityHelper.SetIsVisible(page, isVisible);
            }));

        }


        /// <summary>
        /// Sets stopInstallation before the message so that any later ViewPage call cannot cover
        /// the error overlay.
        /// </summary>
        public void ShowCriticalError(string message)
        {
            stopInstallation = true;
            ShowFinalMessage(message, true);
        }

        public void ShowFinalMessage(string message)
        {
            ShowFinalMessage(message, false);
        }

        /// <summary>
        /// Sets finishInstall, so closing the window after this message queues the core's Finish
        /// call instead of asking.
        /// </summary>
        public void ShowFinalMessage(string message, bool showErrorImage)
        {
            finishInstall = true;
            pageError.Dispatcher.Invoke(new System.Action(delegate{
            pageError.Init(message, showErrorImage);
            }));
            SetFrontPageVisible(true, pageError);
        }

        void ShowComplete()
        {
            pageComplete.Dispatcher.Invoke(new System.Action(delegate{
            string processErrors = string.Empty;
            // A registration run has no process errors to collect. Demos are listed only for a web
            // installation that ended with no process error and an empty error text, and only when
            // the core returns exactly two keys with non-null values.
            if (installType != InstallType.Register)
                processErrors = transferToCore.GetProcessErrors();
            Dictionary<string, string> demos = new Dictionary<string, string>();
            if (isWebInstallation && currentProcessError == ProcessErrorType.None && string.IsNullOrEmpty(processErrors))
            {
                string[] keys, values;
                transferToCore.GetDemos(out keys, out values);
                if(keys!=null && values!=null && keys.Length==2)
                for (int i = 0; i < keys.Length; i++)
                    demos[keys[i]] = values[i];
            }
            pageComplete.Init(installType, currentProcessError, demos, processErrors, transferToCore);
            }));
            CloseButtonStyle closeStyle;
            // Only a registration run keeps the close button available, because Finish leads back
            // to the choose-install-type page; other runs hide it until Finish is pressed.
            if (installType == InstallType.Register)
                closeStyle = CloseButtonStyle.Enabled;
            else
                closeStyle = CloseButtonStyle.Disabled;

            StopBackNavigation();
            SetFrontPageVisible(true, pageComplete, closeStyle);
        }

        /// <summary>
        /// Clears every back entry and hides the back button to match.
        /// </summary>
        void StopBackNavigation()
        {
            pagesStack.Clear();
            BtnPrevUpdateVisible();
        }

        /// <summary>
        /// Asks the core whether installing can start. When it can, a fresh, unregistered install
        /// may first show the subscribe page if the core requires it; otherwise installing begins.
        /// Blocking processes lead to the active processes page. Any other availability value
        /// leaves the current page as it is.
        /// </summary>
        void TryInstall()
        {
            StopBackNavigation();

            string[] preventProcessNames;
            InstallAvailability available = transferToCore.GetInstallAvailability(out preventProcessNames);
            if (available == InstallAvailability.Available)
            {
                if (!isRegisterInstallation
                    && installType == InstallType.Install
                    && transferToCore.IsNeedSubscribe())
                {
                    ViewPage(pageSubscribe);
                    return;
                }
                Install();
                return;
            }
            if (available == InstallAvailability.PreventProcesses)
            {
                ViewPagePreventProcesses(preventProcessNames);
                return;
            }
        }

        /// <summary>
        /// Records the error before anything else. None returns without showing a question.
        /// Connection and LocalFile get retry messages; any other type shows the question with an
        /// empty message.
        /// </summary>
        public void RiseProcessError(ProcessErrorType error)
        {
            string message = string.Empty;
            currentProcessError = error;
            switch (error)
            {
                case ProcessErrorType.None:
                    return;
                case ProcessErrorType.Connection:
                    message = "Internet connection error. Do you want to retry?"; 
                    break;
                case ProcessErrorType.LocalFile:
                    message = "Local file access error. Do you want to retry?";
                     break;
            }
            ShowMessageBox(message, PageQuestionType.ProcessError);
        }

        void ViewPagePreventProcesses(string[] processes)
        {
            // The process list is set before the page is shown, so a retry from that page shows
            // the newest list.
            pageDestination.Dispatcher.Invoke(new System.Action(delegate{
            pageActiveProcesses.SetActiveProcesses(processes);
            }));
            ViewPage(pageActiveProcesses);
        }

        void Install()
        {
            StopBackNavigation();

            // The core is told to install before the progress page appears. The page is
            // initialized only once; its download flag is false for Remove and true when the core
            // downloads from the web or this is a web installation.
            transferToCore.Install();

            if (!pageProcess.IsInited)
                pageProcess.Init(installType, installType != InstallType.Remove && 
                    (transferToCore.IsDownloadFromWeb() || isWebInstallation));

            ViewPage(pageProcess);
        }

        void ViewPageLogin()
        {
            string login, password;
            // The login page is prefilled with any credentials the core already holds before it is
            // pushed as the next page.
            transferToCore.GetLogin(out login, out password);
            SetLogin(login, password);
            ViewNextPage(pageLogin);
        }

        void btnClose_Click(object sender, RoutedEventArgs e)
        {
            // Goes through WinInstall_Closing, which decides whether to ask, finish or close.
            Close();
        }
    }
}
