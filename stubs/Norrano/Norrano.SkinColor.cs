// Stand-in for the maker's skin library (Norrano.SkinColor), which can't be had. The suite keeps its
// skin in the current user's registry, key Software\Norrano, values AccentColor and AppTheme (enum
// names); absent or unknown means Blue and Dark. A timer reads them once a second and raises the
// matching event, on the timer's thread, when a value differs from the last one read.
using System;
using System.Threading;
using Microsoft.Win32;

namespace Norrano.SkinColor
{
    public enum GuiAccentColors
    {
        Blue,
        Orange,
        Green,
        Red,
    }

    public enum AppThemeTypes
    {
        Light,
        Dark,
    }

    public delegate void GuiAccentColorChangedEventHandler(object sender, GuiAccentColorChangedEventArgs e);
    public delegate void GuiAppThemeChangedEventHandler(object sender, GuiAppThemeChangedEventArgs e);

    public class GuiAccentColorChangedEventArgs : EventArgs
    {
        public GuiAccentColorChangedEventArgs(GuiAccentColors skinColor)
        {
            SkinColor = skinColor;
        }

        public GuiAccentColors SkinColor { get; private set; }
    }

    public class GuiAppThemeChangedEventArgs : EventArgs
    {
        public GuiAppThemeChangedEventArgs(AppThemeTypes appTheme)
        {
            AppTheme = appTheme;
        }

        public AppThemeTypes AppTheme { get; private set; }
    }

    public class GuiSkinInfo : IDisposable
    {
        private const string REG_KEY_NAME = @"Software\Norrano";

        private readonly Timer m_timer;
        private GuiAccentColors m_accentColor;
        private AppThemeTypes m_appTheme;

        public event GuiAccentColorChangedEventHandler GuiAccentColorChanged;
        public event GuiAppThemeChangedEventHandler GuiAppThemeChanged;

        public GuiSkinInfo()
        {
            GetColor(out m_accentColor);
            GetAppTheme(out m_appTheme);
            m_timer = new Timer(ReadSkin, null, 1000, 1000);
        }

        public void GetColor(out GuiAccentColors pAccentColor)
        {
            pAccentColor = ReadValue("AccentColor", GuiAccentColors.Blue);
        }

        public void GetAppTheme(out AppThemeTypes pAppTheme)
        {
            pAppTheme = ReadValue("AppTheme", AppThemeTypes.Dark);
        }

        public void Dispose()
        {
            m_timer.Dispose();
        }

        private static T ReadValue<T>(string valueName, T defaultValue) where T : struct
        {
            using (RegistryKey key = Registry.CurrentUser.OpenSubKey(REG_KEY_NAME))
            {
                T value;
                if (key != null && Enum.TryParse(key.GetValue(valueName) as string, out value) && Enum.IsDefined(typeof(T), value))
                {
                    return value;
                }
                return defaultValue;
            }
        }

        private void ReadSkin(object state)
        {
            GuiAccentColors accentColor;
            AppThemeTypes appTheme;
            GetColor(out accentColor);
            GetAppTheme(out appTheme);

            if (accentColor != m_accentColor)
            {
                m_accentColor = accentColor;
                GuiAccentColorChangedEventHandler handler = GuiAccentColorChanged;
                if (handler != null) { handler(this, new GuiAccentColorChangedEventArgs(accentColor)); }
            }

            if (appTheme != m_appTheme)
            {
                m_appTheme = appTheme;
                GuiAppThemeChangedEventHandler handler = GuiAppThemeChanged;
                if (handler != null) { handler(this, new GuiAppThemeChangedEventArgs(appTheme)); }
            }
        }
    }
}
