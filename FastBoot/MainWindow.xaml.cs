/*
 * Shows three firmware boot settings (fast boot, AC mode and enter-setup), lets the user change
 * them, and writes them back through FastBootLib.EasySetupTable, either on Save or right before a
 * forced restart. At start-up the constructor applies the stored accent, theme and language, and
 * then reads the settings so the radio buttons and option rows match the firmware. Each setting
 * has two records: a source record that is read and then edited by the radio handlers, and a save
 * record that ToSaveTunningConfigData fills just before UpdateAllData writes it. Accent, theme and
 * language change events may arrive off the UI thread, so their handlers pass the work to the
 * window's dispatcher.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;
using FastBootLib;

using System.Diagnostics;
using Microsoft.Win32;
using MahApps.Metro;
using MahApps.Metro.Controls;
using System.Security.Principal;
using System.Windows.Automation;

using Norrano.MultiLanguage;
using Norrano.SkinColor;
using Norrano.Diagnostics;
using Norrano.EasyTune.Common;

namespace FastBoot
{
    /// <summary>
    /// MainWindow.xaml 的互動邏輯
    /// </summary>
    public partial class MainWindow : MetroWindow
    {
        #region Define local variables
        /// <summary>
        /// Primary-screen width, in device-independent units, at or above which SetupWindowLocation
        /// gives a normal-state window its default size and centers it. Below this width the window
        /// spans the full screen width from the top-left corner.
        /// </summary>
        private const int VAL_SCREEN_WIDTH_MEDIAN       = 512;
        /// <summary>
        /// Fixed size given to the window by SetupWindowLocation. The height is also used on narrow
        /// screens, where the width follows the screen instead.
        /// </summary>
        private const int VAL_DIALOG_DEFAULT_WIDTH      = 512;
        private const int VAL_DIALOG_DEFAULT_HEIGHT     = 600;
        private const string REG_PROJECT_NAME           = @"FastBoot";
        private const string STR_MESSAGEBOX_TITLE = REG_PROJECT_NAME;
        #endregion

        #region Declaring local objects
        /// <summary>
        /// Language manager. InitLanguageResource creates it once, its change event reloads the
        /// window text, and it is disposed on closing, on exit and before the restart.
        /// </summary>
        private MultiLanguagePath m_cultureMgr                 = null;
        /// <summary>
        /// Theme manager, created and subscribed once by InitAccentColorChangedEventHandler. Its
        /// accent and theme events drive the skin handlers below.
        /// </summary>
        private GuiSkinInfo m_themeMgr                         = null;
        /// <summary>
        /// Firmware settings access, created in InitObjects. Its getters fill the three source
        /// records and its setters take the three save records.
        /// </summary>
        private FastBootLib.EasySetupTable m_easySetupMgr      = null;
        /// <summary>
        /// Source records hold the values read from the firmware. The radio-button handlers change
        /// their CurrentValue, so they also carry the user's pending choice until it is saved.
        /// </summary>
        private TuningConfigData pFastBootSrcData       =  null;
        private TuningConfigData pACModeSrcData         =  null;
        private TuningConfigData pEnterBIOSSrcData      =  null;
        /// <summary>
        /// Save records are filled only by copying from the matching source record in
        /// ToSaveTunningConfigData, just before UpdateAllData hands them to the writer.
        /// </summary>
        private SaveTunningConfigData pFastBootData     =  null;
        private SaveTunningConfigData pACModeData       =  null;
        private SaveTunningConfigData pEnterBIOSData    =  null;
        private TuningConfigDataConverter m_tcdConverter = null;
        #endregion

        #region Firmware option values
        /// <summary>
        /// Raw fast boot values as stored in CurrentValue. Any other value makes
        /// CheckFastBootStatus hide both the fast boot and AC mode groups.
        /// </summary>
        private enum FastBoot
        {
            Disabled = 0,
            Enabled = 1,
            UltraFast = 2,
        }

        /// <summary>
        /// AC mode values. A value outside these makes CheckACModeStatus hide the AC mode rows.
        /// </summary>
        private enum ACMode
        {
            NormalBoot = 0,
            FastBoot = 1,
        }

        /// <summary>
        /// Only Enabled is ever assigned by this window, from the enter-setup button. Otherwise the
        /// value read at start-up is written back unchanged.
        /// </summary>
        private enum EnterBIOS
        {
            Disabled = 0,
            Enabled = 1,
        }
        #endregion

        #region Properties
        /// <summary>
        /// Last accent applied to the application style. ChangeSkin and HandleAccentColorChanged
        /// compare against it to skip requests that would change nothing.
        /// </summary>
        public GuiAccentColors AccentColor { get; set; }
        /// <summary>
        /// Last theme applied. ChangeAppTheme records it before applying the style.
        /// </summary>
        public AppThemeTypes AppTheme { get; set; }
        #endregion

        #region constructor and Event Handler
        public MainWindow()
        {
            // Must run first, because every later init step touches named controls such as
            // _headerLogoImage and the option grids.
            InitializeComponent();

            /// Vars initial        
            this.AccentColor = GuiAccentColors.Blue;
            // These starting values equal the fallback defaults in
            // InitAccentColorChangedEventHandler. As a result, a stored Blue accent or Dark theme
            // makes ChangeSkin or ChangeAppTheme return at once during InitGuiResource, leaving
            // the style that is already loaded.
            this.AppTheme = AppThemeTypes.Dark;

            /// Init event handler
            InitEventHandlers();
            
            //// Init resource, image & string
            InitGuiResource();

            //// Init objects
            InitObjects();
        }

        /// <summary>
        /// Besides the window lifetime events, subscribes to the static display-settings event, so
        /// every display change re-sizes and re-positions the window.
        /// </summary>
        private void InitEventHandlers()
        {
            this.Loaded += new RoutedEventHandler(MainWindow_Loaded);
            this.Unloaded += new RoutedEventHandler(MainWindow_Unloaded);
            this.Closing += new CancelEventHandler(MainWindow_Closing);
            SystemEvents.DisplaySettingsChanged += new EventHandler(SystemEvents_DisplaySettingsChanged);
        }

        private void InitObjects()
        {
            try
            {
                // Pins both culture settings of the calling thread to en-US, so formatting on that
                // thread does not follow the user's regional settings.
                System.Threading.Thread.CurrentThread.CurrentCulture = System.Globalization.CultureInfo.CreateSpecificCulture("en-US");
                System.Threading.Thread.CurrentThread.CurrentUICulture = System.Globalization.CultureInfo.CreateSpecificCulture("en-US");
                // The getters in RetrieveAllData assign their out parameters, so these instances
                // are replaced by the records the library returns.
                pFastBootSrcData = new TuningConfigData();
                pACModeSrcData = new TuningConfigData();
                pEnterBIOSSrcData = new TuningConfigData();

                // The save records are created once and reused. Each save or enter-setup click
                // overwrites their four copied fields.
                pFastBootData = new SaveTunningConfigData();
                pACModeData = new SaveTunningConfigData();
                pEnterBIOSData = new SaveTunningConfigData();

                m_easySetupMgr = new FastBootLib.EasySetupTable();
                // Reads all three settings before the UI is synced. An exception here or in the
                // two status checks skips the rest and lands in the catch below.
                RetrieveAllData();

                if ((pFastBootData == null) || (pACModeData == null) || (pEnterBIOSData == null))
                    return;
                // Sets the radio buttons and AC mode row visibility from the values read. The
                // EnterBIOS value is not shown anywhere in the UI.
                CheckFastBootStatus(ref pFastBootSrcData);
                CheckACModeStatus(ref pACModeSrcData);
            }
            catch (Exception e)
            {
                // The error is logged and the window stays open, with only the two writing buttons
                // turned off.
                DebugConsole.WriteLine(e, System.Diagnostics.EventLogEntryType.Error);

                // The records do not hold the firmware's values, so none of them may be written.
                _btnSaveButton.IsEnabled = false;
                _btnEnterBIOSButton.IsEnabled = false;
            }
        }

        /// <summary>
        /// Reads the stored accent and theme once, then applies the icon, accent, theme and finally
        /// the language. The window icon is loaded even when the accent itself is skipped as
        /// unchanged.
        /// </summary>
        private void InitGuiResource()
        {
            GuiAccentColors accentColor;
            AppThemeTypes appTheme;

            InitAccentColorChangedEventHandler(out accentColor, out appTheme);

            /// 1. Skin color
            ChangeWindowIcon(accentColor);

            ChangeSkin(accentColor);

            if (accentColor == GuiAccentColors.Blue)
                ChangeImageResource(accentColor);

            /// 2. App theme
            ChangeAppTheme(appTheme);

            /// 3. Localize string
            InitLanguageResource();
        }
        #endregion

        #region MainWindow events
        private void MainWindow_Loaded(object sender, RoutedEventArgs e)
        {
            // The change is posted at Normal priority through the dispatcher, so the taskbar entry
            // is turned on after this Loaded handler has returned rather than during it.
            if (this.ShowInTaskbar == false)
            {
                Action fn_ShowInTaskbarTrue = () =>
                {
                    this.ShowInTaskbar = true;
                };

                System.Windows.Application.Current.Dispatcher.BeginInvoke(
                                System.Windows.Threading.DispatcherPriority.Normal,
                                fn_ShowInTaskbarTrue);

            }
        }

        private void MainWindow_Unloaded(object sender, EventArgs e)
        {
            System.Console.WriteLine("Add extra code here");
        }
        
        /// <summary>
        /// Releases both managers when the window closes. The exit and enter-setup buttons dispose
        /// them on their own paths.
        /// </summary>
        private void MainWindow_Closing(object sender, CancelEventArgs e)
        {
            /// Release the culture and theme managers
            if (m_cultureMgr != null)
                m_cultureMgr.Dispose();

            if (m_themeMgr != null)
                m_themeMgr.Dispose();
        }

        /// <summary>
        /// Underlying code logic should not reference to the UI component which can change according to the visual design.
        /// </summary>
        void SystemEvents_DisplaySettingsChanged(object sender, EventArgs e)
        {
            // Re-applies size and position after any display change, for example a resolution
            // switch on the primary screen.
            SetupWindowLocation();
        }
        #endregion
        #region Handle skin color when user changed it
        /// <summary>
        /// Same mapping as ChangeWindowIcon. The four named accents pick the image folder named
        /// after the enum member, any other value falls back to the Blue folder, and both the
        /// window icon and the header logo are replaced.
        /// </summary>
        private void HandleWindow4ChangeWindowIcon(GuiAccentColors newAccentColor)
        {
            Uri icoUri, imageUri;

            switch (newAccentColor)
            {
                /// Blue page
                case GuiAccentColors.Blue:
                case GuiAccentColors.Orange:
                case GuiAccentColors.Green:
                case GuiAccentColors.Red:
                    // The folder is the enum member's name. For example, Green gives
                    // .../Images/Green/app.ico, so a renamed member needs a resource folder with
                    // the new name.
                    string appIconUri = string.Format(@"pack://application:,,,/FastBoot;component/Images/{0}/app.ico", newAccentColor.ToString());
                    icoUri = new Uri(appIconUri, UriKind.RelativeOrAbsolute);

                    string logoiconUri = string.Format(@"pack://application:,,,/FastBoot;component/Images/{0}/MainFrame.jpg", newAccentColor.ToString());
                    imageUri = new Uri(logoiconUri, UriKind.RelativeOrAbsolute);
                    break;
                /// Default is blue
                default:
                    icoUri = new Uri(@"pack://application:,,,/FastBoot;component/Images/Blue/app.ico", UriKind.RelativeOrAbsolute);
                    imageUri = new Uri(@"pack://application:,,,/FastBoot;component/Images/Blue/MainFrame.jpg", UriKind.RelativeOrAbsolute);
                    break;
            }

            Icon = System.Windows.Media.Imaging.BitmapFrame.Create(icoUri);
            _headerLogoImage.Source = System.Windows.Media.Imaging.BitmapFrame.Create(imageUri);
        }

        /// <summary>
        /// Reads the current language from m_cultureMgr, which must already exist. This method is
        /// reached only from HandleMultiLanguageChanged, which is subscribed right after
        /// m_cultureMgr is created. A null or empty language stops here.
        /// </summary>
        private void HandleLanguageChanged4DisplayFeatureFrame()
        {
            MultiLanguagePath cpMgr = new MultiLanguagePath();
            string strLan;

            m_cultureMgr.GetLanguage(out strLan);

            if (string.IsNullOrEmpty(strLan) == true)
                return;

            HandleLanguageChanged4DisplayFeatureFrame(strLan);
        }

        /// <summary>
        /// Returns on an empty abbreviation, or on one the language manager reports as unsupported.
        /// </summary>
        private void HandleLanguageChanged4DisplayFeatureFrame(string languageAbbreviation)
        {
            if (string.IsNullOrEmpty(languageAbbreviation) == true)
                return;

            MultiLanguagePath lpMgr = new MultiLanguagePath();

            if (lpMgr.IsSupport(languageAbbreviation) == false)
                return;
        }
        #endregion
        #region Handle windows displaying when modeless window initial
        private void SetupWindowLocation()
        {
            if (SystemParameters.PrimaryScreenWidth >= VAL_SCREEN_WIDTH_MEDIAN)
            {
                // On wide screens a maximized or minimized window keeps its state and bounds.
                if (this.WindowState == WindowState.Normal)
                {
                    Width = VAL_DIALOG_DEFAULT_WIDTH;
                    Height = VAL_DIALOG_DEFAULT_HEIGHT;

                    // Example: on a 1920 by 1080 primary screen the 512 by 600 window gets Left =
                    // 960 - 256 = 704 and Top = 540 - 300 = 240.
                    double screenWidth = SystemParameters.PrimaryScreenWidth;
                    double screenHeight = SystemParameters.PrimaryScreenHeight;

                    double windowWidth = this.Width;
                    double windowHeight = this.Height;

                    /// Center the window on the primary screen
                    this.Left = screenWidth / 2 - windowWidth / 2;
                    this.Top = screenHeight / 2 - windowHeight / 2;
                }
            }
            else
            {
                // On a screen narrower than the threshold, the window takes the whole screen
                // width, keeps the default height and moves to the top-left corner, whatever its
                // state.
                Width = System.Windows.SystemParameters.PrimaryScreenWidth;
                Height = VAL_DIALOG_DEFAULT_HEIGHT;
                /// Setup windows locate at Top_Left
                Left = 0.0;
                Top = 0.0;
            }
        }

        #endregion
        #region Skin Color & Theme Hanlder
        /// <summary>
        /// Returns the stored accent and theme through the out parameters. Both start as Blue and
        /// Dark and are reset to those values if creating or reading the manager throws.
        /// </summary>
        private void InitAccentColorChangedEventHandler(out GuiAccentColors pAccentColor, out AppThemeTypes pAppTheme)
        {
            pAccentColor = GuiAccentColors.Blue;
            pAppTheme = AppThemeTypes.Dark;

            try
            {
                // Creating and subscribing only on the first call keeps a repeated call from
                // adding duplicate event subscriptions.
                if (m_themeMgr == null)
                {
                    m_themeMgr = new GuiSkinInfo();
                    m_themeMgr.GuiAccentColorChanged += new GuiAccentColorChangedEventHandler(HandleAccentColorChanged);
                    m_themeMgr.GuiAppThemeChanged += new GuiAppThemeChangedEventHandler(HandleGuiAppThemeChanged);
                }

                m_themeMgr.GetColor(out pAccentColor);
                m_themeMgr.GetAppTheme(out pAppTheme);                
            }
            catch (Exception e)
            {
                DebugConsole.WriteLine(e, System.Diagnostics.EventLogEntryType.Error);

                pAccentColor = GuiAccentColors.Blue;
                pAppTheme = AppThemeTypes.Dark;
            }
        }

        /// <summary>
        /// Maps the accent to its color name, with Blue for Blue and for any unlisted value, and
        /// logs the elapsed milliseconds under its own tag.
        /// </summary>
        private void ChangeImageResource(GuiAccentColors newAccentColor)
        {
            string strAccentColor;

            System.Diagnostics.Stopwatch stopwatch = new System.Diagnostics.Stopwatch();
            stopwatch.Start();
            switch (newAccentColor)
            {
                /// Green
                case GuiAccentColors.Green:
                    strAccentColor = "Green";
                    break;
                /// Orange
                case GuiAccentColors.Orange:
                    strAccentColor = "Orange";
                    break;
                /// Red
                case GuiAccentColors.Red:
                    strAccentColor = "Red";
                    break;
                /// Blue
                case GuiAccentColors.Blue:
                default:
                    strAccentColor = "Blue";
                    break;
            }
            stopwatch.Stop();

            System.TimeSpan timeSpan = stopwatch.Elapsed;

            DebugTickCount.Write("MainWindows.ChangeImageResource", timeSpan.TotalMilliseconds);
        }


        /// <summary>
        /// Resets the accent and window images to Blue. The accent part returns at once if Blue is
        /// already the recorded accent.
        /// </summary>
        private void ChangeSkin()
        {
            ChangeSkin(GuiAccentColors.Blue);
            ChangeWindowIcon(GuiAccentColors.Blue);
        }


        /// <summary>
        /// Switches the application-wide MahApps accent, keeping the current light or dark theme.
        /// It returns early when the recorded accent already matches, and records the new accent
        /// only after the style change succeeds.
        /// </summary>
        private void ChangeSkin(GuiAccentColors newAccentColor)
        {
            /// Equals() depends on override of objects
            if (this.AccentColor == newAccentColor)
                return;

            string strAccentColor;

            System.Diagnostics.Stopwatch stopwatch = new System.Diagnostics.Stopwatch();
            stopwatch.Start();

            GuiAccentColors cpAccentColor = newAccentColor;

            // Any value outside the three named colors is treated as Blue, both for the accent
            // lookup and for the value recorded afterwards.
            switch (newAccentColor)
            {
                /// Green
                case GuiAccentColors.Green:
                    strAccentColor = "Green";
                    break;
                /// Orange
                case GuiAccentColors.Orange:
                    strAccentColor = "Orange";
                    break;
                /// Red
                case GuiAccentColors.Red:
                    strAccentColor = "Red";
                    break;
                /// Blue
                case GuiAccentColors.Blue:
                default:
                    strAccentColor = "Blue";
                    cpAccentColor = GuiAccentColors.Blue;
                    break;
            }

            try
            {
                /// MahApps.Metro, Version=1.0.0.9, Culture=neutral, PublicKeyToken=f4fb5a3c4d1e5b4f, MahApps.Metro.styles
                /// 1.0.0.5
                Accent ac_getAccent = null;
                // Looks for the MahApps accent whose name matches case-insensitively; for example,
                // "green" matches "Green".
                foreach (Accent ac in ThemeManager.Accents)
                {
                    if (String.Compare(ac.Name, strAccentColor, true) != 0)// ignore case
                        continue;
                    
                    /// accent
                    ac_getAccent = ac;
                    break;
                }

                // Returns without touching the style when the recorded accent has the found
                // accent's name. That return and the early one above both skip the timing log at
                // the end.
                if (String.Compare(this.AccentColor.ToString(), ac_getAccent.Name, true) == 0)
                    return;



                /// 1.0.0.5
                Tuple<AppTheme, Accent> detectTheme = ThemeManager.DetectAppStyle(Application.Current);
                // Item1 of the detected style is the current application theme, so only the accent
                // is swapped.
                Accent newAccent = ThemeManager.GetAccent(strAccentColor);
                // AccentColor is recorded only after this call returns. On an exception it keeps
                // its old value, so the same request is attempted again later.
                ThemeManager.ChangeAppStyle(Application.Current, newAccent, detectTheme.Item1);

                /// record the latest it
                this.AccentColor = cpAccentColor;
            }
            catch (Exception ex)
            {
                // Errors are only written to the console, and the timing log below still runs.
                Console.WriteLine(ex);
            }

            stopwatch.Stop();
            System.TimeSpan timeSpan = stopwatch.Elapsed;
            DebugTickCount.Write("MainWindows.ChangeSkin", timeSpan.TotalMilliseconds);
        }

        /// <summary>
        /// Replaces the window icon and the header logo with the images from the accent's folder in
        /// this assembly, using Blue for any unlisted accent. It is called at start-up and from
        /// HandleAccentColorChanged.
        /// </summary>
        private void ChangeWindowIcon(GuiAccentColors newAccentColor)
        {
            Uri icoUri, imageUri;

            switch (newAccentColor)
            {
                /// Blue page
                case GuiAccentColors.Blue:
                case GuiAccentColors.Orange:
                case GuiAccentColors.Green:
                case GuiAccentColors.Red:
                    string appIconUri = string.Format(@"pack://application:,,,/FastBoot;component/Images/{0}/app.ico", newAccentColor.ToString());
                    icoUri = new Uri(appIconUri, UriKind.RelativeOrAbsolute);

                    string logoiconUri = string.Format(@"pack://application:,,,/FastBoot;component/Images/{0}/MainFrame.jpg", newAccentColor.ToString());
                    imageUri = new Uri(logoiconUri, UriKind.RelativeOrAbsolute);
                    break;
                /// Default is blue
                default:
                    icoUri = new Uri(@"pack://application:,,,/FastBoot;component/Images/Blue/app.ico", UriKind.RelativeOrAbsolute);
                    imageUri = new Uri(@"pack://application:,,,/FastBoot;component/Images/Blue/MainFrame.jpg", UriKind.RelativeOrAbsolute);
                    break;
            }

            Icon = System.Windows.Media.Imaging.BitmapFrame.Create(icoUri);
            _headerLogoImage.Source = System.Windows.Media.Imaging.BitmapFrame.Create(imageUri);
        }

        /// <summary>
        /// Switches the application-wide theme by name and keeps the accent in use. It returns
        /// early when the recorded theme already matches.
        /// </summary>
        private void ChangeAppTheme(AppThemeTypes newAppTheme)
        {
            /// Equals() depends on override of objects
            if (this.AppTheme == newAppTheme)
                return;

            string strAppTheme;

            System.Diagnostics.Stopwatch stopwatch = new System.Diagnostics.Stopwatch();
            stopwatch.Start();
            /// MahApps.Metro, Version=1.0.0.9, Culture=neutral, PublicKeyToken=f4fb5a3c4d1e5b4f, MahApps.Metro.styles
            /// 1.0.0.5

            try
            {
                // The enum member's name is used as the MahApps theme name, so each AppThemeTypes
                // member must match a theme that ThemeManager knows by that name.
                strAppTheme = newAppTheme.ToString();

                if (string.IsNullOrEmpty(strAppTheme) == true)
                    return;

                // AppTheme is recorded before the style change. If the change then throws, the new
                // value stays recorded, and a repeated request for it returns at the check above.
                this.AppTheme = newAppTheme;

                Tuple<MahApps.Metro.AppTheme, Accent> detectTheme = ThemeManager.DetectAppStyle(Application.Current);

                AppTheme theme = MahApps.Metro.ThemeManager.GetAppTheme(strAppTheme);

                // Item2 is the accent currently in use, so only the theme changes.
                MahApps.Metro.ThemeManager.ChangeAppStyle(System.Windows.Application.Current, detectTheme.Item2, theme);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
            }

            stopwatch.Stop();
            System.TimeSpan timeSpan = stopwatch.Elapsed;
            DebugTickCount.Write("MainWindows.ChangeAppTheme", timeSpan.TotalMilliseconds);
        }
        #endregion
        #region Handle skin color & theme event
        /// <summary>
        /// Delegate types that let Dispatcher.Invoke call the one-argument skin, icon and theme
        /// methods on the UI thread.
        /// </summary>
        private delegate void OnChangeToolChainSkin(GuiAccentColors newAccentColor);
        private delegate void OnChangeAppTheme(AppThemeTypes newAppTheme);

        /// <summary>
        /// Raised by the theme manager. The accent, icon and logo updates run one after another on
        /// the window's dispatcher, and Invoke waits for each, so the handler returns only after
        /// all three are done.
        /// </summary>
        private void HandleAccentColorChanged(object sender, GuiAccentColorChangedEventArgs e)
        {
            GuiAccentColors cpAccentColor = GuiAccentColors.Blue;

            try
            {
                cpAccentColor = e.SkinColor;

                // Skips everything when the accent is unchanged. ChangeSkin checks again on the UI
                // thread.
                if (AccentColor == cpAccentColor)
                    return;

                /// Not main thread, refer to http://www.codeproject.com/Articles/152137/Multi-Threaded-UI-with-WPF
                /// Handle skin color changed
                this.Dispatcher.Invoke(new OnChangeToolChainSkin(ChangeSkin),
                                                    new object[] { cpAccentColor });
                /// Handle window icon changed
                this.Dispatcher.Invoke(new OnChangeToolChainSkin(ChangeWindowIcon),
                                                    new object[] { cpAccentColor });
                /// Handle display feature frame icon changed
                this.Dispatcher.Invoke(new OnChangeToolChainSkin(HandleWindow4ChangeWindowIcon),
                                                    new object[] { cpAccentColor });
            }
            catch (Exception ex)
            {
                DebugConsole.WriteLine(ex, System.Diagnostics.EventLogEntryType.Error);
            }
        }

        /// <summary>
        /// Same pattern for the theme, with a single blocking call to ChangeAppTheme on the
        /// window's dispatcher.
        /// </summary>
        private void HandleGuiAppThemeChanged(object sender, GuiAppThemeChangedEventArgs e)
        {
            AppThemeTypes cpAppTheme = AppThemeTypes.Dark;

            try
            {
                cpAppTheme = e.AppTheme;

                if (AppTheme == cpAppTheme)
                    return;

                /// Not main thread, refer to http://www.codeproject.com/Articles/152137/Multi-Threaded-UI-with-WPF
                this.Dispatcher.Invoke(new OnChangeAppTheme(ChangeAppTheme),
                                                    new object[] { cpAppTheme });
            }
            catch (Exception ex)
            {
                DebugConsole.WriteLine(ex, System.Diagnostics.EventLogEntryType.Error);
            }
        }
        #endregion
        #region Display multi language string
        /// <summary>
        /// Creates the language manager once, and later calls return at the first check. For "eng"
        /// in any letter case, the text defined in the window's markup is kept and no file is
        /// loaded. String.Compare treats a null language as different from "eng", so null still
        /// goes on to load.
        /// </summary>
        private void InitLanguageResource()
        {
            if (m_cultureMgr != null)
                return;

            m_cultureMgr = new MultiLanguagePath();
            m_cultureMgr.MultiLanguageChanged += new MultiLanguagePath.MultiLanguageChangedEventHandler(HandleMultiLanguageChanged);

            string strLan;
            m_cultureMgr.GetLanguage(out strLan);

            /// Forbidden loading English resource for setup UI text as default
            if (string.Compare(strLan, "eng", true) == 0)
                return;

            /// Setup the text for UI
            LoadLanguageResource();
        }

        /// <summary>
        /// Builds a resource loader for this window from the fixed names below, then applies
        /// whatever language the manager reports at the moment of the call.
        /// </summary>
        private void LoadLanguageResource()
        {
            string strLan;

            /// Load XAML resource
            MultiLanguageResource pLanResource = new MultiLanguageResource(this, "Multilanguage", "_xmlLanguage", @"Language", "FastBoot.xml");
            m_cultureMgr.GetLanguage(out strLan);
            pLanResource.LoadResource(strLan, true);
        }

        /// <summary>
        /// Raised by the language manager. The reload is posted with BeginInvoke, so the handler
        /// returns at once and the text changes later on the UI thread. Unlike
        /// InitLanguageResource, this path also loads the file for "eng".
        /// </summary>
        private void HandleMultiLanguageChanged(object sender, MultiLanguageChangedEventArg e)
        {
            try
            {
                Action fn_HandleLanguageChanged4DisplayFeatureFrame = () =>
                {
                    /// Setup the text for UI
                    LoadLanguageResource();

                    /// Handle the display feature frame language resource
                    HandleLanguageChanged4DisplayFeatureFrame();
                };

                /// Not main thread, refer to http://www.codeproject.com/Articles/152137/Multi-Threaded-UI-with-WPF
                System.Windows.Application.Current.Dispatcher.BeginInvoke(
                                System.Windows.Threading.DispatcherPriority.Normal,
                                fn_HandleLanguageChanged4DisplayFeatureFrame);
            }
            catch (Exception ex)
            {
                DebugConsole.WriteLine(ex, System.Diagnostics.EventLogEntryType.Error);
            }
        }
        #endregion
        #region FastBoot Operation
        /// <summary>
        /// Fills the three source records in order. An exception from any getter leaves the later
        /// ones unread and propagates to the catch in InitObjects.
        /// </summary>
        private void RetrieveAllData()
        {
            m_easySetupMgr.GetFastBoot(out pFastBootSrcData);
            m_easySetupMgr.GetACMode(out pACModeSrcData);
            m_easySetupMgr.GetEnterBIOS(out pEnterBIOSSrcData);
        }

        /// <summary>
        /// Writes fast boot, then AC mode, then enter-setup. The records are passed by ref, so the
        /// writer may replace them.
        /// </summary>
        private void UpdateAllData()
        {
            m_easySetupMgr.SetFastBoot(ref pFastBootData);
            m_easySetupMgr.SetACMode(ref pACModeData);
            m_easySetupMgr.SetEnterBIOS(ref pEnterBIOSData);
        }

        /// <summary>
        /// Copies every source record into its save record, including the EnterBIOS value read at
        /// start-up, and then writes all three.
        /// </summary>
        private void btnSaveButton_Click(object sender, EventArgs e)
        {
            ToSaveTunningConfigData(ref pFastBootSrcData, ref pFastBootData);
            ToSaveTunningConfigData(ref pACModeSrcData, ref pACModeData);
            ToSaveTunningConfigData(ref pEnterBIOSSrcData, ref pEnterBIOSData);
            UpdateAllData();
        }

        private void btnExitButton_Click(object sender, EventArgs e)
        {
            // Environment.Exit(0) below ends the process immediately with exit code 0, so both
            // managers are released here first.
            if (m_cultureMgr != null)
                m_cultureMgr.Dispose();

            if (m_themeMgr != null)
                m_themeMgr.Dispose();

            Environment.Exit(0);
        }

        /// <summary>
        /// Writes all three settings the same way Save does, but with EnterBIOS forced to Enabled.
        /// It then releases the managers and starts a hidden cmd that runs shutdown with forced
        /// close (-f) and restart (-r) after 5 seconds (-t 5).
        /// </summary>
        private void btnEnterBIOSButton_Click(object sender, EventArgs e)
        {
            // Set on the source record so that the copy below carries it into the save record that
            // gets written.
            pEnterBIOSSrcData.CurrentValue = (uint)EnterBIOS.Enabled;
            ToSaveTunningConfigData(ref pFastBootSrcData, ref pFastBootData);
            ToSaveTunningConfigData(ref pACModeSrcData, ref pACModeData);
            ToSaveTunningConfigData(ref pEnterBIOSSrcData, ref pEnterBIOSData);
            UpdateAllData();

            if (m_cultureMgr != null)
                m_cultureMgr.Dispose();

            if (m_themeMgr != null)
                m_themeMgr.Dispose();

            Process shutdown = new Process();
            ProcessStartInfo startInfo = new ProcessStartInfo();
            startInfo.WindowStyle = ProcessWindowStyle.Hidden;
            startInfo.FileName = "cmd";
            startInfo.Arguments = "/C shutdown -f -r -t 5";
            shutdown.StartInfo = startInfo;
            shutdown.Start();
        }

        /// <summary>
        /// Radio handlers change only the source record, and nothing reaches the firmware until
        /// Save or the enter-setup button. The fast boot handlers re-run CheckFastBootStatus so the
        /// AC mode rows follow the choice.
        /// </summary>
        private void DisabledButton_Checked(object sender, RoutedEventArgs e)
        {
            pFastBootSrcData.CurrentValue = (uint)FastBoot.Disabled;
            CheckFastBootStatus(ref pFastBootSrcData);
        }

        private void EnabledButton_Checked(object sender, RoutedEventArgs e)
        {
            pFastBootSrcData.CurrentValue = (uint)FastBoot.Enabled;
            CheckFastBootStatus(ref pFastBootSrcData);
        }

        private void UltraFastButton_Checked(object sender, RoutedEventArgs e)
        {
            pFastBootSrcData.CurrentValue = (uint)FastBoot.UltraFast;
            CheckFastBootStatus(ref pFastBootSrcData);
        }

        /// <summary>
        /// AC mode choices only update the value. Row visibility depends on the fast boot value
        /// alone.
        /// </summary>
        private void NormalBootButton_Checked(object sender, RoutedEventArgs e)
        {
            pACModeSrcData.CurrentValue = (uint)ACMode.NormalBoot;
        }

        private void FastBootButton_Checked(object sender, RoutedEventArgs e)
        {
            pACModeSrcData.CurrentValue = (uint)ACMode.FastBoot;
        }

        /// <summary>
        /// Disabled hides the AC mode rows, disables their options and checks the Disabled radio.
        /// Enabled and UltraFast show and enable them and check the matching radio. Any other
        /// value, for example 3, hides both the fast boot and AC mode groups and checks no radio.
        /// </summary>
        private void CheckFastBootStatus(ref TuningConfigData pData)
        {
            switch (pData.CurrentValue)
            {
                case (uint)FastBoot.Disabled:
                    /// update ui
                    _grd_ACMode.Visibility = System.Windows.Visibility.Hidden;
                    _grd_ACMode_Option.Visibility = System.Windows.Visibility.Hidden;

                    _grd_ACMode.IsEnabled = true;
                    _grd_ACMode_Option.IsEnabled = false;

                    _grd_FastBoot_Disabled.IsChecked = true;
                    break;
                //----+-----------------------------------------------+------
                case (uint)FastBoot.Enabled:
                case (uint)FastBoot.UltraFast:
                    /// update ui
                    _grd_ACMode.Visibility = System.Windows.Visibility.Visible;
                    _grd_ACMode_Option.Visibility = System.Windows.Visibility.Visible;

                    _grd_ACMode.IsEnabled = true;
                    _grd_ACMode_Option.IsEnabled = true;

                    if (pData.CurrentValue == (uint)FastBoot.Enabled)
                    {
                        _grd_FastBoot_Enabled.IsChecked = true;
                    }
                    else
                    {
                        _grd_FastBoot_UltraFast.IsChecked = true;
                    }
                    break;
                //----+-----------------------------------------------+------
                default:
                    /// update ui
                    _grd_FastBoot.Visibility = System.Windows.Visibility.Hidden;
                    _grd_FastBoot_Option.Visibility = System.Windows.Visibility.Hidden;
                    _grd_ACMode.Visibility = System.Windows.Visibility.Hidden;
                    _grd_ACMode_Option.Visibility = System.Windows.Visibility.Hidden;
                    break;
            }
        }
        /// <summary>
        /// Checks the radio for a known AC mode value. An unknown value hides the AC mode rows;
        /// since InitObjects calls this after CheckFastBootStatus, the rows stay hidden even when
        /// fast boot showed them.
        /// </summary>
        private void CheckACModeStatus(ref TuningConfigData pData)
        {
            switch (pData.CurrentValue)
            {
                case (uint)ACMode.NormalBoot:
                    /// update ui
                    _grd_ACMode_NormalBoot.IsChecked = true;
                    break;
                //----+-----------------------------------------------+------
                case (uint)ACMode.FastBoot:
                    /// update ui
                    _grd_ACMode_FastBoot.IsChecked = true;
                    break;
                //----+-----------------------------------------------+------
                default:
                    /// update ui
                    _grd_ACMode.Visibility = System.Windows.Visibility.Hidden;
                    _grd_ACMode_Option.Visibility = System.Windows.Visibility.Hidden;
                    break;
            }
        }

        /// <summary>
        /// Copies the four fields from source to destination. A null source returns at once,
        /// leaving the destination with its earlier contents, which are then written unchanged.
        /// </summary>
        private void ToSaveTunningConfigData(ref TuningConfigData pSrcData, ref SaveTunningConfigData pDestData)
        {
            if (pSrcData == null)
                return;
            pDestData.ApplicationId = pSrcData.ApplicationId;
            pDestData.Type = pSrcData.Type;
            pDestData.CurrentValue = pSrcData.CurrentValue;
            pDestData.IsEditable = pSrcData.IsEditable;
        }
        #endregion
    }
}
