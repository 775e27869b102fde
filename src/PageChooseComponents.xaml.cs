/*
 * A WPF page that lets the user install either every product or only the registered ones, and
 * shows the matching components as read-only checkboxes. TryInit stores the products and builds
 * the name-to-flags and name-to-message maps through MainHelper. For a Modify install it first
 * classifies what is already installed, and it may return early with a result instead of building
 * the page. InitCore then tallies the flags, picks a caption and which toggle button starts
 * checked, and creates the checkboxes. The toggle handler redraws the checkboxes, and GetResults
 * turns the chosen mode into lists of product and component names, so TryInit must run before
 * GetResults.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Collections.Generic;
using System.Windows.Media;
using Helpers;

namespace InstallerWPFUI
{
    public partial class PageChooseComponents : UserControl
    {
        /// <summary>
        /// Bottom margin, in device-independent units, put under each component checkbox.
        /// </summary>
        private const double space_between_checkboxes = 10;

        /// <summary>
        /// Set by TryInit and read again by GetResults.
        /// </summary>
        private DxProduct[] dxProducts;

        /// <summary>
        /// Maps each display name to its flags; it keys both the checkbox Tag lookups and the
        /// caption tallies in InitCore.
        /// </summary>
        private Dictionary<string, DXItemFlags> dxItemsDisplayList;
        /// <summary>
        /// Holds a tooltip text for names whose flags include Disabled; CreateCheckBoxes looks it
        /// up only for those names.
        /// </summary>
        private Dictionary<string, string> disabledMessages;
        /// <summary>
        /// True when the register-only toggle is checked; .Value throws if the button's IsChecked
        /// is null.
        /// </summary>
        public bool IsRegisterProductsChecked
        {
            get { return tbdRegister.IsChecked.Value; }
        }

        public event RoutedEventHandler onNextClick;
        public event RoutedEventHandler onAdvancedClick;

        private bool inButtonProcess;

        /// <summary>
        /// Starts in "install all" mode with an empty component panel until TryInit fills it.
        /// </summary>
        public PageChooseComponents()
        {
            InitializeComponent();
            wpComponents.Children.Clear();
            tbdAll.IsChecked = true;
            btnNext.Click += new RoutedEventHandler(btnNext_Click);
        }

        /// <summary>
        /// Returns AllProductsRegistered or NoRegisteredProducts without building the page when a
        /// Modify install finds a uniform state; otherwise builds the page and returns Success.
        /// </summary>
        public PageChooseComponentsInitResult TryInit(DxProduct[] dxProducts, InstallType installType, bool showAdvanced)
        {
            this.dxProducts = dxProducts;

            MainHelper.CreateDxItemsDisplayLists(dxProducts, out dxItemsDisplayList, out disabledMessages);

            InstallationState? installationState = null;
            if (installType == InstallType.Modify)
            {
                bool isAllRegistered, isNoRegistered;
                installationState = GetInstallationState(dxProducts, out isAllRegistered, out isNoRegistered);
                // A Fragment state always falls through to InitCore, whatever the registration
                // flags say.
                if (installationState != InstallationState.Fragment)
                {
                    if (isAllRegistered)
                    {
                        // With the advanced option, onAdvancedClick is raised and the method keeps
                        // going instead of returning; an empty product list leaves both flags true
                        // and so reaches the NoRegisteredProducts return.
                        if (showAdvanced)
                        {
                            btnAdvanced_Click(this, null);
                        }
                        else
                        {
                            return PageChooseComponentsInitResult.AllProductsRegistered;
                        }
                    }

                    if (isNoRegistered)
                    {
                        return PageChooseComponentsInitResult.NoRegisteredProducts;
                    }
                }
            }

            InitCore(dxItemsDisplayList, disabledMessages, installationState, showAdvanced);
            return PageChooseComponentsInitResult.Success;
        }

        /// <summary>
        /// Walks single products and the components of multi-part products. TrialAndRegister means
        /// every item is installed; RegisterOnly means every registered item is installed and no
        /// unregistered one is; anything else is Fragment. Example: A is registered and installed,
        /// B is unregistered and not installed, so the flags end as allRegister=true,
        /// allTrial=false, notInstalledTrial=true, giving RegisterOnly. The nullable IsInstalled
        /// and IsRegistered values must be set or .Value throws.
        /// </summary>
        InstallationState GetInstallationState(DxProduct[] dxProducts, out bool isAllRegistered, out bool isNoRegistered)
        {
            bool isInstalledAllRegister = true;
            bool isInstalledAllTrial = true;
            bool isNotInstalledTrial = true;
            isAllRegistered = true;
            isNoRegistered = true;

            foreach (DxProduct dxProduct in dxProducts)
            {
                if (dxProduct.IsSingle)
                {
                    if (dxProduct.IsRegistered.Value)
                        isNoRegistered = false;
                    else
                        isAllRegistered = false;

                    SaveInstallStates(dxProduct.IsInstalled.Value, dxProduct.IsRegistered.Value,
                        ref isInstalledAllRegister, ref isInstalledAllTrial, ref isNotInstalledTrial);
                }
                else
                {
                    foreach (DxComponent dxComponent in dxProduct.Components)
                    {
                        if (dxComponent.IsRegistered)
                            isNoRegistered = false;
                        else
                            isAllRegistered = false;

                        SaveInstallStates(dxComponent.IsInstalled.Value, dxComponent.IsRegistered,
                            ref isInstalledAllRegister, ref isInstalledAllTrial, ref isNotInstalledTrial);

                        if (!dxComponent.IsInstalled.Value)
                        {
                            if (!dxComponent.IsRegistered)
                                isInstalledAllTrial = false;
                            else
                                isInstalledAllRegister = false;
                        }
                        else if (!dxComponent.IsRegistered)
                            isNotInstalledTrial = false;
                    }
                }
            }

            if (isInstalledAllRegister)
            {
                if (isInstalledAllTrial)
                {
                    return InstallationState.TrialAndRegister;
                }
                else if (isNotInstalledTrial)
                {
                    return InstallationState.RegisterOnly;
                }
            }

            return InstallationState.Fragment;
        }

        /// <summary>
        /// Clears a flag when an item breaks its rule: a registered item that is not installed
        /// clears isInstalledAllRegister, an unregistered item that is not installed clears
        /// isInstalledAllTrial, and an installed unregistered item clears isNotInstalledTrial.
        /// </summary>
        void SaveInstallStates(
            bool isInstalled,
            bool isRegistered,
            ref bool isInstalledAllRegister,
            ref bool isInstalledAllTrial,
            ref bool isNotInstalledTrial)
        {
            if (!isInstalled)
            {
                if (isRegistered)
                    isInstalledAllRegister = false;
                else
                    isInstalledAllTrial = false;
            }
            else
            {
                if (!isRegistered)
                    isNotInstalledTrial = false;
            }
        }

        /// <summary>
        /// Only reached with a non-null state. Every branch except the last shows a fixed caption
        /// and hides the choice buttons; only a Fragment with mixed, usable registered items shows
        /// the buttons.
        /// </summary>
        void InitModifyCase(InstallationState? installationState, bool isNoRegisterProducts, bool isAllRegister, bool isAllRegisterDisabled)
        {
            switch (installationState)
            {
                case InstallationState.RegisterOnly:
                    ShowProductButtonsMode(false);
                    CheckProducts(false);
                    tbCaptionText.Text = Properties.Resources.pageChooseComponents_modify_textCaptionWithRegOnlyInstalled;
                    break;
                case InstallationState.TrialAndRegister:
                    ShowProductButtonsMode(false);
                    CheckProducts(true);
                    tbCaptionText.Text = Properties.Resources.pageChooseComponents_modify_textCaptionWithTrialInstalled;
                    break;
                case InstallationState.Fragment:
                    if (isNoRegisterProducts)
                    {
                        ShowProductButtonsMode(false);
                        CheckProducts(false);
                        tbCaptionText.Text = Properties.Resources.pageChooseComponents_textCaptionWithTrialOnly;
                    }
                    else if (isAllRegister)
                    {
                        ShowProductButtonsMode(false);
                        CheckProducts(true);
                        tbCaptionText.Text = Properties.Resources.pageChooseComponents_textCaptionWithAllRegister;
                    }
                    else if (isAllRegisterDisabled)
                    {
                        ShowProductButtonsMode(false);
                        CheckProducts(false);
                        tbCaptionText.Text = Properties.Resources.pageChooseComponents_textCaptionNoneOfRegisteredAvailable;
                    }
                    else
                    {
                        ShowProductButtonsMode(true);
                        CheckProducts(false);
                    }
                    break;
            }
        }

        /// <summary>
        /// isAllRegister is tested before isNoRegisterProducts, so an empty display list lands in
        /// register-only mode.
        /// </summary>
        void InitInstallCase(bool isNoRegisterProducts, bool isAllRegister, bool isAllRegisterDisabled)
        {
            if (isAllRegister)
            {
                ShowProductButtonsMode(false);
                CheckProducts(true);
                tbCaptionText.Text = Properties.Resources.pageChooseComponents_textCaptionWithAllRegister;
            }
            else if (isNoRegisterProducts)
            {
                ShowProductButtonsMode(false);
                CheckProducts(false);
                tbCaptionText.Text = Properties.Resources.pageChooseComponents_textCaptionWithTrialOnly;
            }
            else if (isAllRegisterDisabled)
            {
                ShowProductButtonsMode(false);
                CheckProducts(false);
                tbCaptionText.Text = Properties.Resources.pageChooseComponents_textCaptionNoneOfRegisteredAvailable;
            }
            else
            {
                ShowProductButtonsMode(true);
                CheckProducts(false);
            }
        }

        /// <summary>
        /// Content is built as "checked", so it never carries the asterisk. The last call then
        /// redraws every box for the current toggle mode.
        /// </summary>
        void CreateCheckBoxes(Dictionary<string, DXItemFlags> dxItemsDisplayList)
        {
            foreach (string name in dxItemsDisplayList.Keys)
            {
                string content = GetCheckBoxContent(name, true);
                bool isDisabled = (dxItemsDisplayList[name] & DXItemFlags.Disabled) == DXItemFlags.Disabled;
                string disabledMessage = string.Empty;
                if (isDisabled)
                    disabledMessage = disabledMessages[name];

                wpComponents.Children.Add(CreateComponentCheckBox(name, content, isDisabled, disabledMessage));
            }

            CheckUncheckComponents(IsRegisterProductsChecked);
        }

        void InitCore(
            Dictionary<string, DXItemFlags> dxItemsDisplayList, 
            Dictionary<string, string> dxItemsDisabledMessages,
            InstallationState? installationState,
            bool showAdvanced)
        {
            // Hidden rather than Collapsed, so the button keeps its layout space.
            btnAdvanced.Visibility = (showAdvanced) ? Visibility.Visible : Visibility.Hidden;

            wpComponents.Children.Clear();

            // isNoRegisterProducts ends true when no entry has Registered, isAllRegister when
            // every entry has it, and isAllRegisterDisabled when registered entries exist but each
            // one is Disabled.
            bool isNoRegisterProducts = true;
            bool isAllRegister = true;
            bool isDisabledProduct = false;
            bool isAllRegisterDisabled = true;

            foreach (KeyValuePair<string, DXItemFlags> pair in dxItemsDisplayList)
            {
                if (!isDisabledProduct && ((pair.Value & DXItemFlags.Disabled) == DXItemFlags.Disabled))
                    isDisabledProduct = true;
                if (isAllRegisterDisabled &&
                    ((pair.Value & DXItemFlags.Registered) == DXItemFlags.Registered) &&
                    ((pair.Value & DXItemFlags.Disabled) != DXItemFlags.Disabled))
                    isAllRegisterDisabled = false;

                // Once both flags are false, the answer cannot change, so later entries skip this
                // test.
                if (isNoRegisterProducts || isAllRegister)
                {
                    if ((pair.Value & DXItemFlags.Registered) == DXItemFlags.Registered)
                        isNoRegisterProducts = false;
                    else
                        isAllRegister = false;
                }
            }

            // With no registered entries, "all registered are disabled" would be true with nothing
            // to check, so it is cleared here.
            if (isNoRegisterProducts)
                isAllRegisterDisabled = false;

            if (!isDisabledProduct)
                tbDisabledMessage.Visibility = System.Windows.Visibility.Collapsed;

            if (installationState != null)
            {
                InitModifyCase(installationState, isNoRegisterProducts, isAllRegister, isAllRegisterDisabled);
            }
            else
            {
                InitInstallCase(isNoRegisterProducts, isAllRegister, isAllRegisterDisabled);
            }

            // Built after the Init*Case call so that CreateCheckBoxes' final redraw matches
            // whichever toggle button was just checked.
            CreateCheckBoxes(dxItemsDisplayList);
        }

        /// <summary>
        /// Appends "*" only to an unchecked name whose flags include Disabled, e.g. "Grid" becomes
        /// "Grid*".
        /// </summary>
        string GetCheckBoxContent(string name, bool isChecked)
        {
            string result = name;

            if (!isChecked)
                if ((dxItemsDisplayList[name] & DXItemFlags.Disabled) == DXItemFlags.Disabled)
                result += "*";

            return result;
        }

        /// <summary>
        /// Picks which toggle button is checked; true means register-only.
        /// </summary>
        void CheckProducts(bool isRegisterOnly)
        {
            if (isRegisterOnly)
                tbdRegister.IsChecked = true;
            else
                tbdAll.IsChecked = true;
        }

        void ShowProductButtonsMode(bool isShowButtons)
        {
            gridButtonsCaption.Visibility = (isShowButtons) ? Visibility.Visible : Visibility.Hidden;
            gridTextCaption.Visibility = (isShowButtons) ? Visibility.Hidden : Visibility.Visible;
        }

        /// <summary>
        /// A box is unchecked, silver and marked with the asterisk when its entry is Disabled, or
        /// when register-only mode is on and the entry lacks Registered; every other box is
        /// checked, orange and bold. Both brushes must exist in the first merged resource
        /// dictionary.
        /// </summary>
        void CheckUncheckComponents(bool isRegisterOnly)
        {
            foreach (CheckBox checkBox in wpComponents.Children)
            {
                if ((isRegisterOnly && ((dxItemsDisplayList[(string)checkBox.Tag] & DXItemFlags.Registered) != DXItemFlags.Registered)) ||
                    ((dxItemsDisplayList[(string)checkBox.Tag] & DXItemFlags.Disabled) == DXItemFlags.Disabled))
                {
                    checkBox.Content = GetCheckBoxContent((string)checkBox.Tag, false);
                    checkBox.IsChecked = false;
                    checkBox.Foreground = (Brush)Resources.MergedDictionaries[0]["ColorSilverUnchecked"];
                    checkBox.FontWeight = FontWeights.Normal;
                }
                else
                {
                    checkBox.Content = GetCheckBoxContent((string)checkBox.Tag, true);
                    checkBox.IsChecked = true;
                    checkBox.Foreground = (Brush)Resources.MergedDictionaries[0]["ColorOrangeCheckBox"];
                    checkBox.FontWeight = FontWeights.Bold;
                }
            }
        }

        CheckBox CreateComponentCheckBox(string name, string content, bool isDisabled, string disabledMessage)
        {
            CheckBox checkBox = new CheckBox();
            checkBox.Tag = name;
            checkBox.Style = (Style)Resources.MergedDictionaries[0]["SmallCheckBoxStyle"];
            checkBox.Content = content;
            checkBox.Margin = new Thickness(0, 0, 0, space_between_checkboxes);
            // The boxes are display-only; their state changes only through CheckUncheckComponents.
            checkBox.IsEnabled = false;
            checkBox.Focusable = false;
            if (isDisabled)
            {
                checkBox.ToolTip = disabledMessage;
                // Needed because the box is always disabled, and WPF hides tooltips on disabled
                // elements by default.
                ToolTipService.SetShowOnDisabled(checkBox, true);
                ToolTipService.SetIsEnabled(checkBox, true);
            }

            return checkBox;
        }

        private void btnNext_Click(object sender, RoutedEventArgs e)
        {
            if (onNextClick != null)
                onNextClick(this, null);
        }

        /// <summary>
        /// Makes the two toggle buttons act as a pair that cannot both be cleared: unchecking the
        /// sender re-checks it, and checking one clears the other and redraws the boxes. Any sender
        /// other than tbdAll is handled as the register-only side.
        /// </summary>
        private void tbdAll_Checked(object sender, RoutedEventArgs e)
        {
            // Setting IsChecked below can raise toggle events again; the flag makes those nested
            // calls return at once.
            if (inButtonProcess) return;
            inButtonProcess = true;

            ToggleButton tb = (ToggleButton)sender;
            if (!tb.IsChecked.Value)
                tb.IsChecked = true;
            else if (tb == tbdAll)
            {
                tbdRegister.IsChecked = false;
                CheckUncheckComponents(false);
            }
            else
            {
                tbdAll.IsChecked = false;
                CheckUncheckComponents(true);
            }

            inButtonProcess = false;
        }

        /// <summary>
        /// Disabled products are skipped. In "all" mode every other product name is returned. In
        /// register-only mode a registered single product or a fully registered multi-part product
        /// is returned by name, and otherwise only its registered components are listed. Example: a
        /// product with three components, two of them registered, adds those two component names.
        /// </summary>
        public void GetResults(out List<string> productsToInstall, out List<string> componentsToInstall)
        {
            productsToInstall = new List<string>();
            componentsToInstall = new List<string>();

            foreach (DxProduct dxProduct in dxProducts)
            {
                if (!dxProduct.IsDisabled)
                {
                    if (!IsRegisterProductsChecked)
                    {
                        productsToInstall.Add(dxProduct.Name);
                    }
                    else if (dxProduct.IsSingle)
                    {
                        if (dxProduct.IsRegistered.Value)
                            productsToInstall.Add(dxProduct.Name);
                    }
                    else if (!dxProduct.IsSingle && dxProduct.IsFullyRegistered)
                    {
                        productsToInstall.Add(dxProduct.Name);
                    }
                    else
                    {
                        foreach (DxComponent component in dxProduct.Components)
                        {
                            if (component.IsRegistered)
                                componentsToInstall.Add(component.Name);
                        }
                    }
                }
            }
        }

        private void btnAdvanced_Click(object sender, RoutedEventArgs e)
        {
            if (onAdvancedClick != null)
                onAdvancedClick(this, null);
        }
    }
}
