/*
 * Code-behind for the statistics dialog: a list box names every stored record, and selecting one
 * fills the labels with its best times and counters. SetStatisticsData must be called before the
 * dialog is used, because the event handlers index m_statisticsData.statCollection by the list
 * box's SelectedIndex. That indexing works because the items are added in collection order. The
 * Reset button clears every record through ResetAll and redraws the selected one.
 */
using System.Windows;
using System.Windows.Controls;

namespace Hexagonal_Minesweeper_2019
{
    /// <summary>
    /// Interaction logic for StatisticsDlgWindow.xaml
    /// </summary>
    public partial class StatisticsDlgWindow : Window
    {
        private StatisticsData m_statisticsData;

        public StatisticsDlgWindow()
        {
            this.InitializeComponent();
        }

        public void SetStatisticsData(StatisticsData statisticsData, OptionsData opts)
        {
            this.m_statisticsData = statisticsData;

            // Populate "list of difficulties"
            StatisticsData.StatisicsForOneDifficulty sfodCurrent = this.m_statisticsData.FindByDifficulty(opts.numMines, opts.hexesWide, opts.hexesHigh, opts.rightToLeft);
            // The record for the current options, if there is one, is preselected and shown. If
            // none matches, no item is selected and the labels keep their XAML values.
            foreach (StatisticsData.StatisicsForOneDifficulty sfod in this.m_statisticsData.statCollection)
            {
                int pos = this.listBoxDifficulties.Items.Add(sfod.DifficultyName);
                if (sfod == sfodCurrent)
                {
                    this.listBoxDifficulties.SelectedIndex = pos;
                    this.Populate(sfod);
                }
            }
        }

        private void Populate(StatisticsData.StatisicsForOneDifficulty sfod)
        {
            // Slots holding 999 are empty and show blank; the others show the time, a tab, and the
            // date it was set.
            for (int i = 0; i < StatisticsData.StatisicsForOneDifficulty.NUM_BEST_TIMES; i++)
            {
                Label theLabel = null;

                switch (i)
                {
                    case 0: theLabel = this.labelBestTime1; break;
                    case 1: theLabel = this.labelBestTime2; break;
                    case 2: theLabel = this.labelBestTime3; break;
                    case 3: theLabel = this.labelBestTime4; break;
                    case 4: theLabel = this.labelBestTime5; break;
                    default:
                        break;
                }

                if (theLabel != null)
                {
                    if (sfod.bestTimes[i] >= 999)
                        theLabel.Content = "";
                    else
                        theLabel.Content = sfod.bestTimes[i] + "\t" + sfod.dateOfBestTimes[i].ToShortDateString();
                }
            }

            this.labelGamesPlayed.Content = sfod.gamesPlayed;
            this.labelGamesWon.Content = sfod.gamesWon;
            this.labelWinPercentage.Content = sfod.WinPercentage + "%";
            this.labelLongestWinningStreak.Content = sfod.longestWinStreak;
            this.labelLongestLosingStreak.Content = sfod.longestLoseStreak;
            // Shown as stored, so a negative number is a losing streak.
            this.labelCurrentStreak.Content = sfod.currentStreak;
        }

        private void buttonReset_Click(object sender, RoutedEventArgs e)
        {
            if (MessageBox.Show("Do you want to reset all your statistics to zero?", "Reset statistics", MessageBoxButton.YesNo) != MessageBoxResult.Yes)
                return;

            // ResetAll also saves the cleared statistics to disk.
            this.m_statisticsData.ResetAll();
            if (this.listBoxDifficulties.SelectedIndex < 0)
                return;
            StatisticsData.StatisicsForOneDifficulty sfod = this.m_statisticsData.statCollection[this.listBoxDifficulties.SelectedIndex];
            this.Populate(sfod);
        }

        private void listBoxDifficulties_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (this.listBoxDifficulties.SelectedIndex < 0)
                return;
            StatisticsData.StatisicsForOneDifficulty sfod = this.m_statisticsData.statCollection[this.listBoxDifficulties.SelectedIndex];
            this.Populate(sfod);
        }
    }
}
