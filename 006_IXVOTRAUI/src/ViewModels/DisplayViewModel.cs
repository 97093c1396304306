/*
 * Backs the display settings page: screen brightness in the range 0–100, and a light or dark
 * theme. Brightness is read once from PersonalizationAPI at construction. Every later change goes
 * through SetBright, and its result decides whether the bound value moves. A theme choice is
 * parsed from the command text into ThemeType. The palette and SVG icons are then repainted on the
 * calling thread, while the choice is saved and pushed to PersonalizationAPI on a background task.
 * Last, RefreshThemeSource swaps the two checked and unchecked images.
 */
using CommunityToolkit.Mvvm.Input;
using Configuration;
using Framework;
using MaterialDesignThemes.Wpf;
using IXVOTRA.Common;
using IXVOTRA.Common.Enum;
using IXVOTRA.NngClient.API;
using IXVOTRA.NngComm.BusinessModel.SysData;
using IXVOTRA.UI.MasterStyle;
using System;
using System.Threading.Tasks;
using System.Windows;

namespace IXVOTRA.UI.ViewModels
{
    public class DisplayViewModel : WindowViewModelBase
    {
        #region UIBright
        /// <summary>
        /// Last brightness accepted by the device. GetBright and the step commands keep it within
        /// 0–100.
        /// </summary>
        private int _BrightValue;

        /// <summary>
        /// Starts as Light, but the constructor overwrites it with the saved user theme.
        /// </summary>
        private ThemeType _CurrentTheme=ThemeType.Light;
        public IRelayCommand IncreaseBrightCommand { get; private set; }
        public IRelayCommand ReduceBrightCommand { get; private set; }
        public IRelayCommand EditThemeCommand { get; private set; }
        public int BrightValue
        {
            get { return _BrightValue; }
            // The backing field changes only when SetBright reports success, so a refused
            // brightness leaves the UI on the old value and raises no change notification.
            set { if(_BrightValue != value) { if(SetBright(value)) SetProperty(ref _BrightValue, value); } }
        }
        public ThemeType CurrentTheme
        {
            get { return _CurrentTheme; }
            set { SetProperty(ref _CurrentTheme, value); }
        }

        private string _LightThemeSource = string.Empty;
        public string LightThemeSource
        {
            get { return _LightThemeSource; }
            set { SetProperty(ref _LightThemeSource, value); }
        }

        private string _DarkThemeSource = string.Empty;
        public string DarkThemeSource
        {
            get { return _DarkThemeSource; }
            set { SetProperty(ref _DarkThemeSource, value); }
        }
        #endregion

        public DisplayViewModel()
        {
            IncreaseBrightCommand = new RelayCommand(IncreaseBright);
            ReduceBrightCommand = new RelayCommand(ReduceBright);
            EditThemeCommand = new RelayCommand<string>(EditTheme);
            // Assigning through the property sends the value just read back to the device via
            // SetBright before it is stored.
            BrightValue = GetBright();
            CurrentTheme = UserConfig.Instance.Theme;
            RefreshThemeSource();
        }
        private void ReduceBright()
        {
            // Steps down by 5 and clamps at 0; for example, 3 becomes 0.
            int value = BrightValue - 5;
            if (value < 0)
            {
                value = 0;
            }
            if (SetBright(value))
            {
                BrightValue = value;
            }
        }
        private void IncreaseBright()
        {
            // Steps up by 5 and clamps at 100; for example, 98 becomes 100.
            int value = BrightValue + 5;
            if (value > 100)
            {
                value = 100;
            }
            if (SetBright(value))
            {
                BrightValue = value;
            }
        }
        public bool SetBright(int brightness)
        {
            int alapha = 10 + 90 * brightness / 100;
            // Returns the API result so callers can keep the old value when the device refuses.
            return PersonalizationAPI.SetBrightness(brightness);
        }
        public int GetBright()
        {
            int bright = 0;
            // A null reply yields 0. Otherwise the reported value is clamped, so 120 becomes 100
            // and -3 becomes 0.
            IXVOTRA.NngComm.BusinessModel.SysData.NngBrightness value = PersonalizationAPI.GetBrightness();
            if (value != null)
            {
                bright = value.BrightValue;
                if(bright < 0) bright = 0;
                if(bright > 100) bright = 100;
            }
            return bright;
        }

        private void EditTheme(string strTheme)
        {
            // Enum.Parse throws on text that names no ThemeType member. The comparison below is
            // case-sensitive, so only the exact text "Dark" selects the dark palette.
            ThemeType theme = (ThemeType)Enum.Parse(typeof(ThemeType), strTheme);
            CurrentTheme = theme;
            ApplyLightDarkTheme(string.Equals(strTheme, "Dark"));
            RefreshThemeSource();
        }

        private void RefreshThemeSource()
        {
            // Any theme other than Light or Dark leaves both image keys unchanged.
            if(CurrentTheme == ThemeType.Light)
            {
                LightThemeSource = "checkedLightTheme_SysSet_DrawingImage";
                DarkThemeSource = "uncheckedDarkTheme_SysSet_DrawingImage";
            }
            else if(CurrentTheme == ThemeType.Dark)
            {
                LightThemeSource = "uncheckedLightTheme_SysSet_DrawingImage";
                DarkThemeSource = "checkedDarkTheme_SysSet_DrawingImage";
            }
        }

        private void ApplyLightDarkTheme(bool isDark)
        {
            // Saving the config and notifying the API run off the UI thread, and the palette and
            // icon switches below do not wait for them.
            Task.Run(() =>
            {
                if(isDark)
                {
                    UserConfig.Instance.Theme = ThemeType.Dark;
                }
                else
                {
                    UserConfig.Instance.Theme = ThemeType.Light;
                }

                UserConfig.Instance.Save();
                
                PersonalizationAPI.SetTheme(UserConfig.Instance.Theme);
            });

            // These two helpers repaint the running UI immediately on the calling thread.
            var bundle = new PaletteHelper();
            bundle.SetLightDark(isDark);

            IconPacks.SvgIconHelper svgIconHelper = new IconPacks.SvgIconHelper();
            svgIconHelper.SetLightDark(isDark);
        }


        

    }
}
