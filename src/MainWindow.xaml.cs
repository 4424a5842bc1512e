/*
 * Runs the main game window. It builds a GameData from saved options and statistics, or from
 * defaults, hands it to the mine grid, and keeps the elapsed-time and mines-left labels current. A
 * one-second DispatcherTimer refreshes the clock only after DoTimeUpdates starts it. The
 * statistics, options and about dialogs, and minimizing, stop the clock; if the game is still
 * running afterwards, the paused span is added to totalTimeNotCounted before the clock restarts.
 * Menu clicks and the F1, F2, F4 and F5 commands reach the same handlers, and typed text is
 * matched against a hidden key sequence that toggles the grid's cheating flag.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Media.Imaging;
using System.Windows.Threading;

namespace Hexagonal_Minesweeper_2019
{
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Shared commands; their function-key gestures are added in the constructor, and
        /// F1KeyPressed through F5KeyPressed forward them to the matching menu actions.
        /// </summary>
        public static RoutedCommand F1pressed = new RoutedCommand();
        public static RoutedCommand F2pressed = new RoutedCommand();
        public static RoutedCommand F4pressed = new RoutedCommand();
        public static RoutedCommand F5pressed = new RoutedCommand();

        private GameData m_gameData;
        private DispatcherTimer m_timeUpdateTimer;
        /// <summary>
        /// Index into m_cheatString of the next character expected from typed input; it returns to
        /// 0 after a mismatch or a completed sequence.
        /// </summary>
        private int m_nextCheatStringChar;
        private const string m_cheatString = "xyzzy\r\r";
        /// <summary>
        /// DateTime.MinValue means the clock was not paused by minimizing, so restoring the window
        /// adds no time.
        /// </summary>
        private DateTime m_minimizedTime = DateTime.MinValue;

        // Frees a GDI bitmap handle from GetHbitmap once CreateBitmapSourceFromHBitmap has copied it
        [DllImport("gdi32.dll")]
        internal static extern bool DeleteObject(IntPtr hObject);

        public MainWindow()
        {
            InitializeComponent();

            // Both icons follow the same steps: get a GDI bitmap handle, copy it into a WPF
            // BitmapSource, then free the handle.
            IntPtr hBitmap = Properties.Resources.TIME_ICON.GetHbitmap();
            BitmapSource bitmap = Imaging.CreateBitmapSourceFromHBitmap(hBitmap, IntPtr.Zero, Int32Rect.Empty, BitmapSizeOptions.FromEmptyOptions());
            DeleteObject(hBitmap);
            imageTimeIcon.Source = bitmap;
            hBitmap = Properties.Resources.MINES_LEFT_ICON.GetHbitmap();
            bitmap = Imaging.CreateBitmapSourceFromHBitmap(hBitmap, IntPtr.Zero, Int32Rect.Empty, BitmapSizeOptions.FromEmptyOptions());
            DeleteObject(hBitmap);
            imageMinesLeftIcon.Source = bitmap;

            // A null result from either Deserialize call means no usable saved data, so defaults
            // are built instead.
            OptionsData options = OptionsData.Deserialize();
            if (options == null)
            {
                options = new OptionsData();
            }
            StatisticsData statistics = StatisticsData.Deserialize();
            if (statistics == null)
            {
                statistics = new StatisticsData(true);
            }

            // GameData and its hex array must exist before the grid receives it and sizes the
            // window to fit, and before the mines-left label reads minesLeft.
            m_gameData = new GameData(options, statistics);
            m_gameData.CreateHexArrayFromOptions();
            mineGrid.SetGameData(m_gameData);
            mineGrid.ResizeWindowToFitHexGrid();
            mineGrid.SetOwner(this);
            UpdateMinesLeftDisplay();

            // Created stopped; the clock only starts ticking through DoTimeUpdates.
            m_timeUpdateTimer = new DispatcherTimer();
            m_timeUpdateTimer.Interval = TimeSpan.FromSeconds(1);
            m_timeUpdateTimer.Tick += timer_Tick;

            F1pressed.InputGestures.Add(new KeyGesture(Key.F1));
            F2pressed.InputGestures.Add(new KeyGesture(Key.F2));
            F4pressed.InputGestures.Add(new KeyGesture(Key.F4));
            F5pressed.InputGestures.Add(new KeyGesture(Key.F5));
        }

        public static string AppDataDir
        {
            get
            {
                // Per-user application data folder plus an application subfolder.
                return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Hexagonal Minesweeper 2019");
            }
        }

        public void DoTimeUpdates()
        {
            // The IsEnabled check keeps repeated calls from restarting the interval. The immediate
            // display update stops the label lagging up to a second.
            if (!m_timeUpdateTimer.IsEnabled)
            {
                m_timeUpdateTimer.Start();
            }
            UpdateTimeDisplay();
        }

        public void StopTimeUpdates()
        {
            if (m_timeUpdateTimer.IsEnabled)
            {
                m_timeUpdateTimer.Stop();
            }
            UpdateTimeDisplay();
        }

        public void GameOver()
        {
            // The clock stops first, so the time shown in the dialog stays fixed. Exit closes the
            // window and skips the play-again check.
            StopTimeUpdates();
            GameOverDlgWindow dlg = new GameOverDlgWindow();
            dlg.Owner = this;
            dlg.SetGameData(m_gameData);
            dlg.ShowDialog();
            if (dlg.exitWasPressed)
            {
                Close();
                return;
            }
            if (dlg.playAgainWasPressed)
            {
                DoNewGame();
            }
        }

        private void timer_Tick(object sender, EventArgs e)
        {
            UpdateTimeDisplay();
        }

        public void UpdateTimeDisplay()
        {
            // Before the first move there is no elapsed time, so a placeholder is shown.
            if (m_gameData.gamePlayStatus == GameData.GamePlayStatus.NOT_STARTED)
            {
                LabelTime.Content = "---";
                return;
            }
            LabelTime.Content = m_gameData.ElapsedTime;
        }

        public void UpdateMinesLeftDisplay()
        {
            LabelMinesRemaining.Content = m_gameData.minesLeft;
        }

        private void Statistics_Click(object sender, RoutedEventArgs e)
        {
            // The time spent in the dialog is measured and excluded only if the game is still
            // running afterwards; a game not yet started stays stopped.
            DateTime startTime = DateTime.Now;
            StopTimeUpdates();
            StatisticsDlgWindow dlg = new StatisticsDlgWindow() { Owner = this };
            dlg.SetStatisticsData(m_gameData.Statistics, m_gameData.Options);
            dlg.ShowDialog();
            if (m_gameData.gamePlayStatus == GameData.GamePlayStatus.RUNNING)
            {
                m_gameData.totalTimeNotCounted += DateTime.Now - startTime;
                DoTimeUpdates();
            }
        }

        private void DoNewGame()
        {
            // Rebuilding the hex array from the current options resets the board; the labels and
            // the grid are then refreshed to match.
            StopTimeUpdates();
            m_gameData.CreateHexArrayFromOptions();
            UpdateMinesLeftDisplay();
            UpdateTimeDisplay();
            mineGrid.InvalidateVisual();
        }

        private void NewGame_Click(object sender, RoutedEventArgs e)
        {
            DoNewGame();
        }

        private void Options_Click(object sender, RoutedEventArgs e)
        {
            DateTime startTime = DateTime.Now;
            StopTimeUpdates();
            // Saves the current values because the dialog edits the same Options object. After OK,
            // the new values are compared with these to decide what to rebuild.
            int oldHexesHigh = m_gameData.Options.hexesHigh;
            int oldHexesWide = m_gameData.Options.hexesWide;
            int oldNumMines = m_gameData.Options.numMines;
            bool oldRightToLeft = m_gameData.Options.rightToLeft;
            OptionsData.ColorScheme oldColorScheme = m_gameData.Options.colorScheme;

            OptionsDlgWindow dlg = new OptionsDlgWindow() { Owner = this };
            dlg.SetOptionsData(m_gameData.Options);
            bool? result = dlg.ShowDialog();
            if (result == true)
            {
                // A change in size, mine count or direction rebuilds the board and resizes the
                // window. A change in colour scheme only reloads the grid bitmaps and keeps the
                // game in progress.
                if (m_gameData.Options.hexesHigh != oldHexesHigh || m_gameData.Options.hexesWide != oldHexesWide || m_gameData.Options.numMines != oldNumMines || m_gameData.Options.rightToLeft != oldRightToLeft)
                {
                    m_gameData.CreateHexArrayFromOptions();
                    mineGrid.ResizeWindowToFitHexGrid();
                    mineGrid.InvalidateVisual();
                    UpdateTimeDisplay();
                    UpdateMinesLeftDisplay();
                }
                if (m_gameData.Options.colorScheme != oldColorScheme)
                {
                    mineGrid.SetBitmapsForColorScheme();
                    mineGrid.InvalidateVisual();
                }
            }
            // Runs whether the dialog was accepted or cancelled, so the clock resumes in both
            // cases.
            if (m_gameData.gamePlayStatus == GameData.GamePlayStatus.RUNNING)
            {
                m_gameData.totalTimeNotCounted += DateTime.Now - startTime;
                DoTimeUpdates();
            }
        }

        private void AppExit_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void ViewHelp_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // The file name has no path and is opened through the shell. Any failure is caught
                // and reported in a message box.
                Process.Start("HexSweep2019Help.html");
            }
            catch
            {
                MessageBox.Show("Could not launch HexSweep2019Help.html");
            }
        }

        private void About_Click(object sender, RoutedEventArgs e)
        {
            DateTime startTime = DateTime.Now;
            StopTimeUpdates();
            new AboutDlgWindow() { Owner = this }.ShowDialog();
            if (m_gameData.gamePlayStatus == GameData.GamePlayStatus.RUNNING)
            {
                m_gameData.totalTimeNotCounted += DateTime.Now - startTime;
                DoTimeUpdates();
            }
        }

        private void Window_StateChanged(object sender, EventArgs e)
        {
            if (WindowState == WindowState.Minimized)
            {
                // Time only pauses for a running game; the start of the pause is stored so
                // restoring can measure it.
                if (m_gameData.gamePlayStatus == GameData.GamePlayStatus.RUNNING)
                {
                    StopTimeUpdates();
                    m_minimizedTime = DateTime.Now;
                }
            }
            else if (m_gameData.gamePlayStatus == GameData.GamePlayStatus.RUNNING && m_minimizedTime != DateTime.MinValue)
            {
                // Example: minimized for 30 seconds, so 30 seconds are added to
                // totalTimeNotCounted and the sentinel is cleared.
                m_gameData.totalTimeNotCounted += DateTime.Now - m_minimizedTime;
                m_minimizedTime = DateTime.MinValue;
                DoTimeUpdates();
            }
        }

        private void Window_TextInput(object sender, TextCompositionEventArgs e)
        {
            if (string.IsNullOrEmpty(e.Text))
            {
                return;
            }
            // Only the first character of the input is compared, lower-cased. The sequence is the
            // five letters, then Enter with Shift, then Enter without Shift.
            if (e.Text.ToLower()[0] == m_cheatString[m_nextCheatStringChar])
            {
                switch (m_nextCheatStringChar)
                {
                    case 5:
                        // At positions 5 and 6 a wrong Shift state returns without advancing and
                        // without resetting, so the user can press Enter again with the right
                        // modifier.
                        if ((Keyboard.Modifiers & ModifierKeys.Shift) != ModifierKeys.Shift)
                        {
                            return;
                        }
                        break;
                    case 6:
                        if ((Keyboard.Modifiers & ModifierKeys.Shift) == ModifierKeys.Shift)
                        {
                            return;
                        }
                        break;
                }
                m_nextCheatStringChar++;
                // After the last character the cheating flag flips, so entering the sequence again
                // turns it back.
                if (m_nextCheatStringChar == m_cheatString.Length)
                {
                    mineGrid.cheating = !mineGrid.cheating;
                    m_nextCheatStringChar = 0;
                }
            }
            else if (m_nextCheatStringChar > 0)
            {
                m_nextCheatStringChar = 0;
            }
        }

        private void F1KeyPressed(object sender, ExecutedRoutedEventArgs e)
        {
            ViewHelp_Click(sender, e);
        }

        /// <summary>
        /// Calls DoNewGame directly, the same as the New Game menu handler.
        /// </summary>
        private void F2KeyPressed(object sender, ExecutedRoutedEventArgs e)
        {
            DoNewGame();
        }

        private void F4KeyPressed(object sender, ExecutedRoutedEventArgs e)
        {
            Statistics_Click(sender, e);
        }

        private void F5KeyPressed(object sender, ExecutedRoutedEventArgs e)
        {
            Options_Click(sender, e);
        }
    }
}
