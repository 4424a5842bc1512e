/*
 * Code-behind for the end-of-game dialog. SetGameData fills its labels from a finished GameData
 * and the matching statistics record, and each of the two buttons records that it was pressed
 * before closing the window.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace Hexagonal_Minesweeper_2019
{
    /// <summary>
    /// Interaction logic for GameOverDlgWindow.xaml
    /// </summary>
    public partial class GameOverDlgWindow : Window
    {
        /// <summary>
        /// These flags are left for the code that opened the dialog to read after it closes. Both
        /// stay false if the window is closed another way.
        /// </summary>
        public bool exitWasPressed = false;
        public bool playAgainWasPressed = false;

        public GameOverDlgWindow()
        {
            this.InitializeComponent();
        }

        public void SetGameData(GameData data)
        {
            if (data.gamePlayStatus == GameData.GamePlayStatus.WON)
            {
                this.labelWonLostMessage.Content = "Congratulations, you won the game!";
            }
            else
            {
                this.labelWonLostMessage.Content = "Sorry, you lost this game. Better luck next time!";
            }

            // For a finished game, ElapsedTime returns the frozen endTime.
            this.labelYouHaveFastestTime.Visibility = data.isNewBest ? Visibility.Visible : Visibility.Hidden;
            this.labelTime.Content = data.ElapsedTime;

            if (data.gamePlayStatus == GameData.GamePlayStatus.WON)
            {
                // Only a win shows a date; a loss hides both date labels.
                this.labelDate.Content = DateTime.Now.ToShortDateString();
            }
            else
            {
                this.labelDateLabel.Visibility = Visibility.Hidden;
                this.labelDate.Visibility = Visibility.Hidden;
            }

            StatisticsData.StatisicsForOneDifficulty sfod = data.Statistics.FindByDifficulty(data.NumMines, data.HexesWide, data.HexesHigh, data.Options.rightToLeft);
            // Without a matching record, the statistics labels keep the values set in XAML.
            if (sfod == null)
                return;

            this.labelGamesPlayed.Content = sfod.gamesPlayed;
            this.labelGamesWon.Content = sfod.gamesWon;
            this.labelPercentage.Content = sfod.WinPercentage + "%";
            // 999 is the empty-slot value set by the statistics constructor and ResetAll. Since a
            // time of 999 is never inserted, a first slot holding it means no win has been
            // recorded.
            if (sfod.bestTimes[0] >= 999)   // If you completed a game that you hadn't yet recorded any times for, then suppress the Best Time
            {
                this.labelBestTimeLabel.Visibility = Visibility.Hidden;
                this.labelBestTime.Visibility = Visibility.Hidden;
                this.labelBestTimeDateLabel.Visibility = Visibility.Hidden;
                this.labelBestTimeDate.Visibility = Visibility.Hidden;
            }
            else
            {
                this.labelBestTime.Content = sfod.bestTimes[0];
                if (data.isNewBest)     // If this game set the best time, that date obviously implicitly "goes with" the best time
                {
                    this.labelBestTimeDateLabel.Visibility = Visibility.Hidden;
                    this.labelBestTimeDate.Visibility = Visibility.Hidden;
                }
                else
                {
                    // Any other game shows the date of the stored best time, since today's date is
                    // not part of it.
                    this.labelBestTimeDate.Content = sfod.dateOfBestTimes[0].ToShortDateString();
                }
            }


        }

        private void buttonExit_Click(object sender, RoutedEventArgs e)
        {
            this.exitWasPressed = true;
            this.Close();
        }

        private void buttonPlayAgain_Click(object sender, RoutedEventArgs e)
        {
            this.playAgainWasPressed = true;
            this.Close();
        }
    }
}
