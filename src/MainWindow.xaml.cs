using System.Windows;
using System.Windows.Input;
using Fenbera.Applications.DrawAnywhere.Utils;

namespace Fenbera.Applications.DrawAnywhere {
    /// <summary>
    /// Interaction logic for MainWindow.xaml: one DrawAnywhereCanvas, and a tray icon that brings
    /// the window back after Hide.
    /// </summary>
    public partial class MainWindow : Window {
        #region Attributes
        /// <summary>
        /// Shown in the tray while the window is open.
        /// </summary>
        private readonly System.Windows.Forms.NotifyIcon notifyIcon;
        #endregion
        #region Constructor
        /// <summary>
        /// Initialization of the window and its tray icon.
        /// </summary>
        public MainWindow() {
            InitializeComponent();
            this.notifyIcon = new System.Windows.Forms.NotifyIcon {
                Icon = this.Icon.ToIcon(),
                Text = this.Title,
                Visible = true
            };
            this.notifyIcon.DoubleClick += (sender, e) => WindowCommands.Show.Execute(null, this);
            this.Closed += (sender, e) => this.notifyIcon.Dispose();
        }
        #endregion
        #region Command handlers
        /// <summary>
        /// Switches between a borderless maximised window and a normal one.
        /// </summary>
        private void ToggleFullScreen_Executed(object sender, ExecutedRoutedEventArgs e) {
            bool toFullScreen = this.WindowStyle != WindowStyle.None;
            // A window that is already maximised keeps the taskbar uncovered unless it is
            // restored before the border goes.
            this.WindowState = WindowState.Normal;
            this.WindowStyle = toFullScreen ? WindowStyle.None : WindowStyle.SingleBorderWindow;
            if (toFullScreen)
                this.WindowState = WindowState.Maximized;
        }

        /// <summary>
        /// Shows and activates the window.
        /// </summary>
        private void Show_Executed(object sender, ExecutedRoutedEventArgs e) {
            this.Show();
            this.Activate();
        }

        /// <summary>
        /// Hides the window; the program stays in the tray.
        /// </summary>
        private void Hide_Executed(object sender, ExecutedRoutedEventArgs e) {
            this.Hide();
        }
        #endregion
    }
}
