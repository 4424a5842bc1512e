/*
 * Keeps the player's results per game setup (mine count, columns, rows and right-to-left mode),
 * and saves and loads them as statistics.xml in MainWindow.AppDataDir through XmlSerializer.
 * GameData looks records up with FindByDifficulty, adds a new one to statCollection when none
 * matches, and updates it on every win or loss before calling Serialize. The statistics dialog
 * reads and resets the records. Best times are kept as a sorted list of five, with 999 marking an
 * empty slot.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;

namespace Hexagonal_Minesweeper_2019
{
    public class StatisticsData
    {
        /// <summary>
        /// One record per setup. XmlSerializer writes the public fields and settable properties;
        /// WinPercentage and DifficultyName have no setters and are computed when read.
        /// </summary>
        public class StatisicsForOneDifficulty
        {
            public const int NUM_BEST_TIMES = 5;

            public int Mines { get; set; }
            public int Columns { get; set; }
            public int Rows { get; set; }
            public bool RightToLeft { get; set; }

            public int gamesPlayed;
            public int gamesWon;

            public int WinPercentage
            {
                get
                {
                    if (gamesPlayed <= 0)
                        return 0;

                    // Integer percentage, truncated: 2 wins in 3 games gives 66. The guard above
                    // avoids dividing by zero.
                    return gamesWon * 100 / gamesPlayed;
                }
            }

            public int longestWinStreak;
            public int longestLoseStreak;
            /// <summary>
            /// Signed streak: a positive value counts consecutive wins, a negative one consecutive
            /// losses.
            /// </summary>
            public int currentStreak;

            /// <summary>
            /// Sorted ascending with the fastest time first; dateOfBestTimes is kept in the same
            /// order.
            /// </summary>
            public int[] bestTimes = new int[NUM_BEST_TIMES];
            public DateTime[] dateOfBestTimes = new DateTime[NUM_BEST_TIMES];

            /// <summary>
            /// Parameterless constructor used by XmlSerializer. The best-time slots are not set to
            /// 999 here.
            /// </summary>
            public StatisicsForOneDifficulty()
            {
                this.Mines = 0;
                this.Columns = 0;
                this.Rows = 0;
                this.RightToLeft = false;
            }

            public StatisicsForOneDifficulty(int mines, int columns, int rows, bool rightToLeft)
            {
                this.Mines = mines;
                this.Columns = columns;
                this.Rows = rows;
                this.RightToLeft = rightToLeft;

                // 999 marks an empty slot, and readers treat any value of 999 or more as no time.
                for (int i = 0; i < NUM_BEST_TIMES; i++)
                {
                    bestTimes[i] = 999;
                    dateOfBestTimes[i] = DateTime.MinValue;
                }
            }

            // Returns: true if this is best time
            public bool DoGameWonInTime(int elapsedTime)
            {
                // Counts the win and extends the winning run, or starts a new run at 1 after a
                // loss or on a fresh record.
                this.gamesPlayed++;
                this.gamesWon++;
                if (this.currentStreak > 0)
                    this.currentStreak++;
                else
                    this.currentStreak = 1;
                if (this.currentStreak > this.longestWinStreak)
                    this.longestWinStreak = this.currentStreak;

                // Check for new best time
                for (int i = 0; i < NUM_BEST_TIMES; i++)
                {
                    // Inserts the time before the first slower entry and shifts the rest down,
                    // dropping the last one. Example: [50, 80, 999, 999, 999] with 60 becomes [50,
                    // 60, 80, 999, 999] and returns false; only an insertion at slot 0 returns
                    // true. A time equal to an existing one goes after it, and 999 is never
                    // inserted.
                    if (elapsedTime < this.bestTimes[i])
                    {
                        for (int j = NUM_BEST_TIMES - 1; j > i; j--)
                        {
                            this.bestTimes[j] = this.bestTimes[j - 1];
                            this.dateOfBestTimes[j] = this.dateOfBestTimes[j - 1];
                        }
                        this.bestTimes[i] = elapsedTime;
                        this.dateOfBestTimes[i] = DateTime.Now;
                        return (i == 0);
                    }
                }

                return false;
            }

            public String DifficultyName
            {
                get
                {
                    String name;
                    // The default branch builds, for example, "20 mines, 10x10" from Mines 20,
                    // Columns 10 and Rows 10.
                    switch (OptionsData.GetDifficultyFromValues(this.Mines, this.Columns, this.Rows))
                    {
                        case OptionsData.Difficulty.BEGINNER:
                            name = "Beginner";
                            break;
                        case OptionsData.Difficulty.INTERMEDIATE:
                            name = "Intermediate";
                            break;
                        case OptionsData.Difficulty.EXPERT:
                            name = "Expert";
                            break;
                        default:
                            name = this.Mines + " mines, " + this.Columns + "x" + this.Rows;
                            break;
                    }

                    if (this.RightToLeft)
                        name = name + " (right-to-left)";

                    return name;
                }

            }
        }

        /// <summary>
        /// All records in insertion order. The statistics dialog relies on this order to map list
        /// positions back to records.
        /// </summary>
        public List<StatisicsForOneDifficulty> statCollection = new List<StatisicsForOneDifficulty>();

        /// <summary>
        /// Needed by XmlSerializer to create the object when loading.
        /// </summary>
        public StatisticsData()
        {
        }

        // Creates default stats for when user opens app for the first time
        public StatisticsData(bool prepopulate)
        {
            // Three empty records, none of them right-to-left: 15 mines on 12 by 8, 60 on 24 by
            // 16, and 135 on 36 by 16.
            if (prepopulate)
            {
                statCollection.Add( new StatisticsData.StatisicsForOneDifficulty(15, 12, 8, false));
                statCollection.Add( new StatisticsData.StatisicsForOneDifficulty(60, 24, 16, false));
                statCollection.Add( new StatisticsData.StatisicsForOneDifficulty(135, 36, 16, false));
            }
        }

        /// <summary>
        /// Returns the first record that matches all four values, or null; callers add a new record
        /// themselves.
        /// </summary>
        public StatisticsData.StatisicsForOneDifficulty FindByDifficulty(int mines, int columns, int rows, bool rightToLeft)
        {
            foreach (StatisticsData.StatisicsForOneDifficulty sfod in statCollection)
            {
                if ((sfod.Mines == mines) && (sfod.Columns == columns) && (sfod.Rows == rows) && (sfod.RightToLeft == rightToLeft))
                    return sfod;
            }

            return null;
        }

        /// <summary>
        /// Keeps every record but clears its counts, streaks and best times, then saves at once.
        /// </summary>
        public void ResetAll()
        {
            foreach (StatisticsData.StatisicsForOneDifficulty sfod in statCollection)
            {
                sfod.gamesPlayed = sfod.gamesWon = 0;
                sfod.longestWinStreak = sfod.longestLoseStreak = sfod.currentStreak = 0;
                for (int i = 0; i < StatisicsForOneDifficulty.NUM_BEST_TIMES; i++)
                {
                    sfod.bestTimes[i] = 999;
                    sfod.dateOfBestTimes[i] = DateTime.MinValue;
                }
            }

            this.Serialize();
        }

        /// <summary>
        /// Creates the folder if needed and overwrites statistics.xml. Any exception closes the
        /// stream and returns false instead of propagating.
        /// </summary>
        public bool Serialize()
        {
            FileStream fs = null;
            try
            {
                String dirName = MainWindow.AppDataDir;
                if (!Directory.Exists(dirName))
                    Directory.CreateDirectory(dirName);
                String path = Path.Combine(dirName, "statistics.xml");
                fs = new FileStream(path, FileMode.Create, FileAccess.Write, FileShare.None);
                XmlSerializer s = new XmlSerializer(typeof(StatisticsData));
                s.Serialize(fs, this);
                fs.Close();
                return true;
            }
            catch
            {
                if (fs != null)
                    fs.Close();

                return false;
            }
        }

        /// <summary>
        /// Returns null when the folder or file is missing, the XML cannot be read, or the root is
        /// not a StatisticsData, so callers must supply their own defaults.
        /// </summary>
        public static StatisticsData Deserialize()
        {
            FileStream fs = null;
            try
            {
                String dirName = MainWindow.AppDataDir;
                if (!Directory.Exists(dirName))
                    return null;
                String path = Path.Combine(dirName, "statistics.xml");
                fs = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.None);
                XmlSerializer s = new XmlSerializer(typeof(StatisticsData));
                StatisticsData sd = s.Deserialize(fs) as StatisticsData;
                fs.Close();
                return sd;
            }
            catch
            {
                if (fs != null)
                    fs.Close();

                return null;
            }
        }

    }
}
