/*
 * Fills a web-installer page where the user picks which of three trial products to install, then
 * reports the choice. The constructor builds a fixed product-to-component map and an image lookup,
 * and a caller then runs Init once with the product data. Init disables, checks or dims checkboxes
 * and images from each product's and component's installed and disabled flags. GetSelectedProducts
 * returns the names of checked, enabled boxes, and the Next button raises onNextClick. Checkbox
 * handlers only adjust Next's visibility once Init has finished.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using Helpers;

namespace InstallerWPFUI {
    /// <summary>
    /// Логика взаимодействия для PageChooseComponentsWebInstall.xaml
    /// </summary>
    public partial class PageChooseComponentsWebInstall : UserControl {

        /// <summary>
        /// Fixed map from product type to its web components; CodeRush maps to an empty list.
        /// </summary>
        Dictionary<TrialPartType, List<WebTrialComponents>> allComponents;
        public Dictionary<TrialPartType, List<WebTrialComponents>> AllComponents {
            get { return allComponents; }
        }

        public event RoutedEventHandler onNextClick;

        /// <summary>
        /// Lookup used by Init to dim each component's image; it has no CodeRush entry.
        /// </summary>
        Dictionary<WebTrialComponents, Image> componentImagesList = new Dictionary<WebTrialComponents, Image>();
        List<CheckBox> disabledCheckBoxes = new List<CheckBox>();

        /// <summary>
        /// Must run after InitializeComponent, because the image fields it stores are created from
        /// the XAML.
        /// </summary>
        private void InitComponentsList() {
            allComponents = new Dictionary<TrialPartType, List<WebTrialComponents>>();
            allComponents[TrialPartType.DXperience] = new List<WebTrialComponents>();
            //DXperience
            allComponents[TrialPartType.DXperience].Add(WebTrialComponents.ASP);
            allComponents[TrialPartType.DXperience].Add(WebTrialComponents.SL);
            allComponents[TrialPartType.DXperience].Add(WebTrialComponents.Win);
            allComponents[TrialPartType.DXperience].Add(WebTrialComponents.WPF);
            allComponents[TrialPartType.DXperience].Add(WebTrialComponents.XAF);
            //DXTREME
            allComponents[TrialPartType.DXTREME] = new List<WebTrialComponents>();
            allComponents[TrialPartType.DXTREME].Add(WebTrialComponents.HTMLJS);
            allComponents[TrialPartType.DXTREME].Add(WebTrialComponents.Win8HTML);
            //CodeRush
            allComponents[TrialPartType.CodeRush] = new List<WebTrialComponents>();

            componentImagesList[WebTrialComponents.ASP] = imageASP;
            componentImagesList[WebTrialComponents.HTMLJS] = imageHTMLJS;
            componentImagesList[WebTrialComponents.SL] = imageSL;
            componentImagesList[WebTrialComponents.Win] = imageWin;
            componentImagesList[WebTrialComponents.Win8HTML] = imageWin8XAML;
            componentImagesList[WebTrialComponents.WPF] = imageWPF;
            componentImagesList[WebTrialComponents.XAF] = imageXAF;
        }

        /// <summary>
        /// Each entry is the product name that Init stored in the checkbox Tag. A checked but
        /// disabled box (an installed product) is left out, so the result can be empty.
        /// </summary>
        public string[] GetSelectedProducts() {
            var selectedItems = new List<string>();
            if(cbDXP.IsChecked.Value && cbDXP.IsEnabled)
                selectedItems.Add((string)cbDXP.Tag);
            if(cbDXT.IsChecked.Value && cbDXT.IsEnabled)
                selectedItems.Add((string)cbDXT.Tag);
            if(cbCodeRush.IsChecked.Value && cbCodeRush.IsEnabled)
                selectedItems.Add((string)cbCodeRush.Tag);
            return selectedItems.ToArray();
        }

        /// <summary>
        /// Dims the image to 25% opacity. The tooltip is set only for a non-empty message, and
        /// ShowOnDisabled makes it show even when the image is disabled.
        /// </summary>
        private static void DisableImage(Image image, string disabledMessage) {
            image.Opacity = 0.25;
            if(!String.IsNullOrEmpty(disabledMessage)) {
                image.ToolTip = disabledMessage;
                ToolTipService.SetShowOnDisabled(image, true);
                ToolTipService.SetIsEnabled(image, true);
            }
        }

        bool isInitialized;
        /// <summary>
        /// sizes is read in parallel with products, so sizes[i] belongs to products[i]. The length
        /// check sits inside the loop, so an empty array passes without throwing.
        /// </summary>
        public void Init(DxProduct[] products, int[] sizes) {
            bool isAvailableProductExist = false;
            for (int i = 0; i < products.Length; i++) {
                DxProduct product = products[i];
                if(!(product.Tag is TrialPartType))
                    throw new InvalidOperationException("PageChooseComponentsWebInstall.Init DxProduct.Tag not TrialPartType");
                if(products.Length != 3)
                    throw new InvalidOperationException("PageChooseComponentsWebInstall.Init DxProduct.Count != 3");

                // Only CodeRush has a product-level image; DXperience and DXTREME leave
                // currentProductImage null.
                TrialPartType currentProductType = (TrialPartType) product.Tag;
                CheckBox currentCheckBoxProduct = null;
                TextBlock currentProductSize = null;
                bool changeCheckedState = false;
                Image currentProductImage = null;

                switch(currentProductType) {
                    case TrialPartType.DXperience:
                        currentCheckBoxProduct = cbDXP;
                        currentProductSize = tbDXPSize;
                        changeCheckedState = true;
                        break;
                    case TrialPartType.DXTREME:
                        currentCheckBoxProduct = cbDXT;
                        currentProductSize = tbDXTSize;
                        changeCheckedState = true;
                        break;
                    case TrialPartType.CodeRush:
                        currentCheckBoxProduct = cbCodeRush;
                        currentProductSize = tbCodeRushSize;
                        changeCheckedState = false;
                        currentProductImage = imageCodeRush;
                        break;
                }
                // GetSelectedProducts later reads this Tag back as the product name.
                currentCheckBoxProduct.Tag = product.Name;
                   
                bool isDisabledOrInstalled = (product.IsInstalled.Value || product.IsDisabled);
                if(isDisabledOrInstalled) {
                    SetProductDisabled(product, product.IsInstalled.Value, currentCheckBoxProduct, currentProductImage);
                }
                else {
                    // An available DXperience or DXTREME product starts checked, while CodeRush
                    // starts unchecked.
                    if (changeCheckedState) 
                        currentCheckBoxProduct.IsChecked = true;
                }

                if(currentProductSize != null) {
                    // For example, sizes[i] = 120 shows "(120Mb)". Installed products hide the
                    // size label instead.
                    if(!product.IsInstalled.Value)
                        currentProductSize.Text = string.Format("({0}Mb)", sizes[i]);
                    else
                        currentProductSize.Visibility = Visibility.Collapsed;
                }

                bool hasWebProductInstalled = false;
                // Starts true only for a non-empty list and turns false at the first component
                // that is not disabled, so it ends true only when every component is disabled.
                bool hasEnabledWebProduct = product.Components.Length != 0;
                foreach(DxComponent component in product.Components) {
                    if(hasEnabledWebProduct && !component.IsDisabled)
                        hasEnabledWebProduct = false;
                    // Any installed component checks the product box; the flag stops the check
                    // after the first one.
                    if(!hasWebProductInstalled && component.IsInstalled.Value) {
                        currentCheckBoxProduct.IsChecked = true;
                        hasWebProductInstalled = true;
                    }
                }

                // A product whose components are all disabled, or which has one installed, is
                // disabled. Otherwise it counts as available unless it was already disabled or
                // installed above.
                if(hasEnabledWebProduct || hasWebProductInstalled) {
                    SetProductDisabled(product, hasWebProductInstalled, currentCheckBoxProduct, currentProductImage);
                }
                else if(!isDisabledOrInstalled)
                    isAvailableProductExist = true;

                foreach(DxComponent component in product.Components) {
                    // A component image stays bright only when the component and product are
                    // enabled, the product is not installed and no component is installed.
                    if(!component.IsDisabled && !product.IsDisabled) {
                        if(!product.IsInstalled.Value && hasWebProductInstalled != true)
                            continue;
                    }
                    // Each component's Tag must be a key in componentImagesList, or the dictionary
                    // indexer throws.
                    Image image = componentImagesList[(WebTrialComponents)component.Tag];
                    DisableImage(image, component.DisabledMessage);
                }

            }

            // When CodeRush is the only enabled choice, it is pre-checked so Next has something to
            // install.
            if(!cbDXP.IsEnabled && !cbDXT.IsEnabled && cbCodeRush.IsEnabled) {
                cbCodeRush.IsChecked = true;
            }           

            if(!isAvailableProductExist) {
                VisibilityHelper.SetIsVisible(btnNext, false);
            }
            // Set last so cbPart_CheckedChanged ignores the IsChecked changes Init makes above.
            isInitialized = true;
        }

        private static void SetProductDisabled(DxProduct product, bool isInstalledState, CheckBox currentCheckBoxProduct, Image currentProductImage) {
            // For an installed product the box stays checked and shows a fixed message; otherwise
            // it is unchecked and shows the product's own message.
            string tooltip = isInstalledState ? "One or more of these products is already installed." : product.DisabledMessage;
            currentCheckBoxProduct.IsEnabled = false;
            currentCheckBoxProduct.IsChecked = isInstalledState;

            if(!String.IsNullOrEmpty(tooltip)) {
                currentCheckBoxProduct.ToolTip = tooltip;
                ToolTipService.SetShowOnDisabled(currentCheckBoxProduct, true);
                ToolTipService.SetIsEnabled(currentCheckBoxProduct, true);
            }
            if(currentProductImage != null) {
                DisableImage(currentProductImage, tooltip);
            }
        }

        /// <summary>
        /// Next starts visible; Init may hide it later.
        /// </summary>
        public PageChooseComponentsWebInstall() {
            InitializeComponent();
            InitComponentsList();
            btnNext.Click += btnNext_Click;
            VisibilityHelper.SetIsVisible(btnNext, true);
        }

        private void btnNext_Click(object sender, RoutedEventArgs e) {
            // The event is raised with null event args, so handlers must not read them.
            if(onNextClick != null)
                onNextClick(this, null);
        }

        /// <summary>
        /// Next stays visible while at least one box is both checked and enabled, which matches a
        /// non-empty GetSelectedProducts result.
        /// </summary>
        private void cbPart_CheckedChanged(object sender, RoutedEventArgs e) {
            if(!isInitialized) return;
            bool isNextButtonVisible = 
                (cbDXT.IsChecked.Value && cbDXT.IsEnabled) || 
                (cbDXP.IsChecked.Value && cbDXP.IsEnabled) ||
                (cbCodeRush.IsChecked.Value && cbCodeRush.IsEnabled);
            VisibilityHelper.SetIsVisible(btnNext, isNextButtonVisible);
        }

        /// <summary>
        /// Changes the enabled state and the visibility together, unlike the handler above, which
        /// only changes visibility.
        /// </summary>
        private void SetBtnNextVisibility(bool isVisible) {
            btnNext.IsEnabled = isVisible;
            VisibilityHelper.SetIsVisible(btnNext, isVisible);
        }
        
    }
}
