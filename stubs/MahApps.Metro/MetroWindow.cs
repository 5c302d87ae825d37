// Stand-in for MahApps.Metro's MetroWindow, which can't be had here: a plain WPF window whose
// background, foreground and border brushes come from the application's resources by dynamic
// reference, where ThemeManager puts them.
using System;
using System.Windows;

namespace MahApps.Metro.Controls
{
    public class MetroWindow : Window
    {
        public MetroWindow()
        {
            // The window starts in the style the application has, as long as nothing changed it.
            Tuple<AppTheme, Accent> appStyle = ThemeManager.DetectAppStyle(Application.Current);
            ThemeManager.ChangeAppStyle(Application.Current, appStyle.Item2, appStyle.Item1);

            BorderThickness = new Thickness(1);
            SetResourceReference(BackgroundProperty, ThemeManager.BackgroundBrushKey);
            SetResourceReference(ForegroundProperty, ThemeManager.ForegroundBrushKey);
            SetResourceReference(BorderBrushProperty, ThemeManager.AccentBrushKey);
        }
    }
}
