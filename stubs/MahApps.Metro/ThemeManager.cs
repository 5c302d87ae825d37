// Stand-in for MahApps.Metro's theme manager, which can't be had here: four accents and the Light
// and Dark themes, each a colour or two, put into an application's resources as brushes.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace MahApps.Metro
{
    public class Accent
    {
        public Accent(string name, Color color)
        {
            Name = name;
            Color = color;
        }

        public string Name { get; private set; }
        public Color Color { get; private set; }
    }

    public class AppTheme
    {
        public AppTheme(string name, Color background, Color foreground)
        {
            Name = name;
            Background = background;
            Foreground = foreground;
        }

        public string Name { get; private set; }
        public Color Background { get; private set; }
        public Color Foreground { get; private set; }
    }

    public static class ThemeManager
    {
        internal const string BackgroundBrushKey = "MetroBackgroundBrush";
        internal const string ForegroundBrushKey = "MetroForegroundBrush";
        internal const string AccentBrushKey = "MetroAccentBrush";

        /// <summary>
        /// Four accents, each a single colour. MahApps.Metro itself offers many more accents, and
        /// each is a resource dictionary.
        /// </summary>
        private static readonly List<Accent> accents = new List<Accent>
        {
            new Accent("Blue", Colors.DodgerBlue),
            new Accent("Green", Colors.ForestGreen),
            new Accent("Orange", Colors.DarkOrange),
            new Accent("Red", Colors.Crimson),
        };

        /// <summary>
        /// The themes here are named Light and Dark. MahApps.Metro names its base themes BaseLight
        /// and BaseDark.
        /// </summary>
        private static readonly List<AppTheme> appThemes = new List<AppTheme>
        {
            new AppTheme("Light", Colors.White, Colors.Black),
            new AppTheme("Dark", Color.FromRgb(0x25, 0x25, 0x25), Colors.White),
        };

        private static readonly Dictionary<Application, Tuple<AppTheme, Accent>> appStyles = new Dictionary<Application, Tuple<AppTheme, Accent>>();

        public static IEnumerable<Accent> Accents { get { return accents; } }

        public static Accent GetAccent(string accentName)
        {
            return accents.FirstOrDefault(accent => string.Equals(accent.Name, accentName, StringComparison.OrdinalIgnoreCase));
        }

        public static AppTheme GetAppTheme(string appThemeName)
        {
            return appThemes.FirstOrDefault(theme => string.Equals(theme.Name, appThemeName, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// Sets three brushes and a RadioButton style. MahApps.Metro instead swaps the theme and
        /// accent resource dictionaries.
        /// </summary>
        public static void ChangeAppStyle(Application app, Accent newAccent, AppTheme newTheme)
        {
            appStyles[app] = Tuple.Create(newTheme, newAccent);

            SolidColorBrush foreground = new SolidColorBrush(newTheme.Foreground);
            app.Resources[BackgroundBrushKey] = new SolidColorBrush(newTheme.Background);
            app.Resources[ForegroundBrushKey] = foreground;
            app.Resources[AccentBrushKey] = new SolidColorBrush(newAccent.Color);

            // Radio buttons take their text colour from their own style, not from the window.
            Style radioButtonStyle = new Style(typeof(RadioButton));
            radioButtonStyle.Setters.Add(new Setter(Control.ForegroundProperty, foreground));
            app.Resources[typeof(RadioButton)] = radioButtonStyle;
        }

        public static Tuple<AppTheme, Accent> DetectAppStyle(Application app)
        {
            Tuple<AppTheme, Accent> appStyle;
            if (appStyles.TryGetValue(app, out appStyle))
            {
                return appStyle;
            }
            return Tuple.Create(GetAppTheme("Dark"), GetAccent("Blue"));
        }
    }
}
