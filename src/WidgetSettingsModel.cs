using SyvoDor.Common;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Windows.Input;

namespace SyvoDor.Widget
{
    /// <summary>
    /// ViewModel for System Settings page that manages various dispay pages settings and page navigations.
    /// </summary>
    public class WidgetSettingsModel : ObservableObject
    {
        #region Private Members
        private ICommand _changePageCommand;
        private IPageViewModel _currentPageViewModel;
        private List<IPageViewModel> _pageViewModels;

        private ICommand _changeInputCommand;
        private IPageViewModel _currentInputViewModel;
        private List<IPageViewModel> _inputViewModels;
        private WidgetUserSettings _userSettings;
        #endregion
        /// <summary>
        /// Initializes the widget settings ViewModel.
        /// The ViewModel fills the list of Page ViewModels.
        /// </summary>
        public WidgetSettingsModel()
        {
            // The order in which the pages are added matters. InitializePageRadioButtons selects by
            // index: 0 Audio, 1 Braille, 2 E-book, 3 Accessibility, 4 DAISY, and falls back to 0.
            _userSettings = WidgetUserSettings.GetInstance;
            // Add audio page view model.
            PageViewModels.Add(new Mp3ViewModel());

            // Add braille page view model.
            PageViewModels.Add(new BrailleViewModel());

            // Add ebook page view model
            PageViewModels.Add(new EbookViewModel());

            //Add accessibility page view model.
            PageViewModels.Add(new AccessibilityViewModel());

            // Add daisy page view model
            PageViewModels.Add(new DaisyViewModel());

            // This must run after all five pages are added, because the method indexes
            // PageViewModels[0] through [4].
            int CurrentRadio = InitializePageRadioButtons();

            // Set initial page model.
            CurrentPageViewModel = PageViewModels[CurrentRadio];
            
        }

        private int InitializePageRadioButtons()
        {
            // The match is on the page Name and is case-sensitive. For example, a saved value
            // "Braille" gives index 1, while "braille" or a missing setting gives -1.
            int index = PageViewModels.FindIndex(x => (x.Name == _userSettings.DefaultConversionType));
            // Each case sets exactly one page as selected and clears the other four, so the radio
            // buttons start with a single selection.
            switch (index)
            {
                case 0:
                    PageViewModels[0].SelectedConversionType = true;
                    PageViewModels[1].SelectedConversionType = false;
                    PageViewModels[2].SelectedConversionType = false;
                    PageViewModels[3].SelectedConversionType = false;
                    PageViewModels[4].SelectedConversionType = false;
                    break;
                case 1:
                    PageViewModels[0].SelectedConversionType = false;
                    PageViewModels[1].SelectedConversionType = true;
                    PageViewModels[2].SelectedConversionType = false;
                    PageViewModels[3].SelectedConversionType = false;
                    PageViewModels[4].SelectedConversionType = false;
                    break;
                case 2:
                    PageViewModels[0].SelectedConversionType = false;
                    PageViewModels[1].SelectedConversionType = false;
                    PageViewModels[2].SelectedConversionType = true;
                    PageViewModels[3].SelectedConversionType = false;
                    PageViewModels[4].SelectedConversionType = false;
                    break;
                case 3:
                    PageViewModels[0].SelectedConversionType = false;
                    PageViewModels[1].SelectedConversionType = false;
                    PageViewModels[2].SelectedConversionType = false;
                    PageViewModels[3].SelectedConversionType = true;
                    PageViewModels[4].SelectedConversionType = false;
                    break;
                case 4:
                    PageViewModels[0].SelectedConversionType = false;
                    PageViewModels[1].SelectedConversionType = false;
                    PageViewModels[2].SelectedConversionType = false;
                    PageViewModels[3].SelectedConversionType = false;
                    PageViewModels[4].SelectedConversionType = true;
                    break;
                // An unknown or missing default conversion type falls back to the Audio page.
                // Index is reset to 0 so the caller never indexes the list with -1.
                default:
                    PageViewModels[0].SelectedConversionType = true;
                    PageViewModels[1].SelectedConversionType = false;
                    PageViewModels[2].SelectedConversionType = false;
                    PageViewModels[3].SelectedConversionType = false;
                    PageViewModels[4].SelectedConversionType = false;
                    index = 0;
                    break;

            }
            return index;
        }

        public ICommand ChangeInputCommand
        {
            get
            {
                if (_changeInputCommand == null)
                {
                    // CanExecute rejects parameters that are not page view models, so a bound
                    // button stays disabled instead of failing on the cast.
                    _changeInputCommand = new RelayCommand(
                        p => ChangeInputViewModel((IPageViewModel)p),
                        p => p is IPageViewModel);
                }

                return _changeInputCommand;
            }
        }

        public List<IPageViewModel> InputViewModels
        {
            get
            {
                if (_inputViewModels == null)
                    _inputViewModels = new List<IPageViewModel>();

                return _inputViewModels;
            }
        }

        public IPageViewModel CurrentInputViewModel
        {
            get
            {
                return _currentInputViewModel;
            }
            set
            {
                // Assigning the same instance again raises no notification, which avoids
                // rebuilding the view for nothing.
                if (_currentInputViewModel != value)
                {
                    _currentInputViewModel = value;
                    OnPropertyChanged("CurrentInputViewModel");
                }
            }
        }


        /// <summary>
        /// Asssociates the respective ICommand instance with the Buttons in the XAML for various Page Activation as part
        /// of MVVM pattern.
        /// </summary>
        public ICommand ChangePageCommand
        {
            get
            {
                if (_changePageCommand == null)
                {
                    _changePageCommand = new RelayCommand(
                        p => ChangeViewModel((IPageViewModel)p),
                        p => p is IPageViewModel);
                }

                return _changePageCommand;
            }
        }

        /// <summary>
        /// Gets the list of Page ViewModels for the Display Settings Pages.
        /// </summary>
        public List<IPageViewModel> PageViewModels
        {
            get
            {
                if (_pageViewModels == null)
                    _pageViewModels = new List<IPageViewModel>();

                return _pageViewModels;
            }
            set
            {
                _pageViewModels = value;
                OnPropertyChanged("PageViewModels");
            }
        }

        /// <summary>
        /// Gets the current Page IviewModel for the Binding between data and view in xaml.
        /// </summary>
        public IPageViewModel CurrentPageViewModel
        {
            get
            {
                return _currentPageViewModel;
            }
            set
            {
                if (_currentPageViewModel != value)
                {
                    _currentPageViewModel = value;
                    OnPropertyChanged("CurrentPageViewModel");
                }
            }
        }

        /// <summary>
        /// Method to Reflect the Changes in View whenever the Page Switch would be fired .
        /// </summary>
        /// <param name="viewModel"></param>
        private void ChangeViewModel(IPageViewModel viewModel)
        {
            // A page passed in from outside the list is added first, so later lookups find it.
            // Passing the same instance twice does not create a duplicate.
            if (!PageViewModels.Contains(viewModel))
                PageViewModels.Add(viewModel);

            // The item is always present after the add above, so this lookup returns that same
            // instance and never null, unless the argument itself is null.
            CurrentPageViewModel = PageViewModels
                .FirstOrDefault(vm => vm == viewModel);
        }

        /// <summary>
        /// Method to Reflect the Changes in View whenever the Page Switch would be fired.
        /// </summary>
        /// <param name="viewModel"></param>
        private void ChangeInputViewModel(IPageViewModel viewModel)
        {
            if (!InputViewModels.Contains(viewModel))
                InputViewModels.Add(viewModel);

            CurrentInputViewModel = InputViewModels
                .FirstOrDefault(vm => vm == viewModel);
        }
    }
}
