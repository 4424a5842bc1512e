/*
 * Holds the state of one hexagonal Minesweeper game: a grid of hexes indexed by column then row,
 * their mines and cover states, the clock and the mine counters. CreateHexArrayFromOptions builds
 * the grid from OptionsData and scatters mines. The first UncoverHex call then moves mines off the
 * clicked hex and its neighbors and starts the clock. UncoverHex, ClearAroundHex and GetNeighbors
 * together form a recursive flood fill, and UncoverHex decides a loss (through BlowUp) or a win,
 * recording each outcome in the shared StatisticsData and saving it to disk. Pixel positions map
 * to hexes through GetGridCoords and its inverse FindHex, using fixed 12 by 16 cells with odd
 * columns shifted half a row down.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Hexagonal_Minesweeper_2019
{
    public class GameData
    {
        /// <summary>
        /// Pixel size of one grid cell: each row step is 16 pixels and each column step is 12. Odd
        /// columns sit half a row (8 pixels) lower, and both GetGridCoords and FindHex rely on
        /// that.
        /// </summary>
        public const int HEX_ROW_HEIGHT = 16;
        public const int HEX_COL_WIDTH = 12;
        private OptionsData m_optionsData;
        private StatisticsData m_statisticsData;

        /// <summary>
        /// Game lifecycle: NOT_STARTED until the first uncover, RUNNING after it, then EXPLODED or
        /// WON. ElapsedTime stops counting in the last two.
        /// </summary>
        public enum GamePlayStatus { NOT_STARTED, RUNNING, EXPLODED, WON };
        public enum HexStatus { UNCOVERED, COVERED, MARKED, QUESTION_MARKED };

        /// <summary>
        /// One grid cell. It keeps a reference to the whole grid array so GetNeighbors can look up
        /// adjacent cells without going through GameData.
        /// </summary>
        public class Hex
        {
            private GameData.Hex[,] m_arrayOwner;
            private int m_col;
            private int m_row;
            /// <summary>
            /// Display state of the cell (uncovered, covered, flagged or question-marked), kept
            /// separate from whether it holds a mine.
            /// </summary>
            public HexStatus covered;
            public bool hasMine;

            public int Col { get { return m_col; } }
            public int Row { get { return m_row; } }

            public Hex(int c, int r, GameData.Hex[,] arrayOwner)
            {
                this.m_col = c;
                this.m_row = r;
                this.m_arrayOwner = arrayOwner;
                this.covered = HexStatus.COVERED;
                this.hasMine = false;
            }

            /// <summary>
            /// Get the (up to) six neighboring hexes
            /// </summary>
            public List<Hex> GetNeighbors()
            {
                Hex[,] arr = this.m_arrayOwner;
                int cntCols = arr.GetLength(0);
                int cntRows = arr.GetLength(1);
                List<Hex> hexes = new List<Hex>();

                // Neighbors in the same column and the same row come first. The other two depend
                // on column parity, because odd columns are drawn half a row lower. In a 24 by 16
                // grid, hex (2,3) in an even column gets (2,2), (1,3), (3,3), (2,4), (1,2), (3,2).
                // Edge hex (1,0) in an odd column gets only five: (0,0), (2,0), (1,1), (0,1),
                // (2,1).
                if (this.Row > 0)
                    hexes.Add(this.m_arrayOwner[this.Col, this.Row - 1]);
                if (this.Col > 0)
                    hexes.Add(this.m_arrayOwner[this.Col - 1, this.Row]);
                if (this.Col < cntCols - 1)
                    hexes.Add(this.m_arrayOwner[this.Col + 1, this.Row]);
                if (this.Row < cntRows - 1)
                    hexes.Add(this.m_arrayOwner[this.Col, this.Row + 1]);
                // An odd column's side neighbors are in rows r and r+1, and an even column's are
                // in rows r-1 and r. The edge checks drop any that fall outside the grid.
                if ((this.Col % 2 != 0) && (this.Row < cntRows - 1))
                {
                    if (this.Col > 0)
                        hexes.Add(this.m_arrayOwner[this.Col - 1, this.Row + 1]);
                    if (this.Col < cntCols - 1)
                        hexes.Add(this.m_arrayOwner[this.Col + 1, this.Row + 1]);
                }
                else if ((this.Col % 2 == 0) && (this.Row > 0))
                {
                    if (this.Col > 0)
                        hexes.Add(this.m_arrayOwner[this.Col - 1, this.Row - 1]);
                    if (this.Col < cntCols - 1)
                        hexes.Add(this.m_arrayOwner[this.Col + 1, this.Row - 1]);
                }

                return hexes;
            }

            /// <summary>
            /// Pixel position of the cell in game-area coordinates. Column 3, row 2 gives x = 36
            /// and y = 32 + 8 = 40, where the 8 is the half-row shift of an odd column.
            /// </summary>
            public void GetGridCoords(out int x, out int y)
            {
                y = this.Row * HEX_ROW_HEIGHT;
                x = this.Col * HEX_COL_WIDTH;
                if (this.Col % 2 != 0)
                    y += HEX_ROW_HEIGHT / 2;
            }

            
        }
        /// <summary>
        /// Start of the clock, set on the first uncover. Until then it stays at DateTime.MinValue.
        /// </summary>
        public DateTime startTime = DateTime.MinValue;
        /// <summary>
        /// Subtracted from wall-clock time in ElapsedTime. It is reset to zero when the grid is
        /// built and not changed elsewhere in this class.
        /// </summary>
        public TimeSpan totalTimeNotCounted = TimeSpan.Zero;
        /// <summary>
        /// Frozen elapsed seconds, written once when the game is won or lost and returned by
        /// ElapsedTime from then on.
        /// </summary>
        public int endTime = 0;
        /// <summary>
        /// Set when a win lands in first place of the best-times list; the game-over dialog reads
        /// it.
        /// </summary>
        public bool isNewBest = false;
        public GamePlayStatus gamePlayStatus = GamePlayStatus.NOT_STARTED;
    
        /// <summary>
        /// The mine hex whose uncovering lost the game; null otherwise.
        /// </summary>
        public Hex deathHex = null;
        /// <summary>
        /// Mine counter shown to the player. The win handling in UncoverHex adjusts it as it
        /// changes marks.
        /// </summary>
        public int minesLeft = 0;
        /// <summary>
        /// Safe hexes still covered. When this reaches zero in UncoverHex, the game is won.
        /// </summary>
        public int unMinedHexesLeft = 0;

        private Hex[,] m_hexArray;
        /// <summary>
        /// Mine count captured when the grid is built, so NumMines and the statistics key follow
        /// the actual grid rather than later values in Options.
        /// </summary>
        private int m_numMinesCached;

        public GameData(OptionsData options, StatisticsData statistics)
        {
            this.m_optionsData = options;
            this.m_statisticsData = statistics;
        }

        public OptionsData Options { get { return m_optionsData; } }
        public StatisticsData Statistics { get { return m_statisticsData; } }

        // The width of the grid, in hexagons
        public int HexesWide
        {
            get
            {
                // Zero until CreateHexArrayFromOptions has run.
                if (this.m_hexArray == null)
                    return 0;

                return this.m_hexArray.GetLength(0);
            }
        }

        // The height of the grid, in hexagons
        public int HexesHigh
        {
            get
            {
                if (this.m_hexArray == null)
                    return 0;

                return this.m_hexArray.GetLength(1);
            }
        }

        public int NumMines { get { return this.m_numMinesCached; } }

        public void CreateHexArrayFromOptions()
        {
            this.m_hexArray = new Hex[this.Options.hexesWide, this.Options.hexesHigh];
            for (int c = 0; c < this.Options.hexesWide; c++)
            {
                for (int r = 0; r < this.Options.hexesHigh; r++)
                {
                    // Every Hex shares this one array, which its GetNeighbors indexes directly.
                    this.m_hexArray[c, r] = new Hex(c, r, this.m_hexArray);
                }
            }

            // Mine totally random positions

            Random random = new Random();
            int col, row, iMine;
            for( iMine = 0; iMine < this.Options.numMines; iMine++ )
            {
                // Retries random cells until an unmined one is found, so numMines distinct hexes
                // get mines.
                while (true)
                {
                    col = random.Next(0, this.Options.hexesWide);
                    row = random.Next(0, this.Options.hexesHigh);
                    if (this.m_hexArray[col, row].hasMine == false)
                        break;
                }
                this.m_hexArray[col, row].hasMine = true;
            }

            this.m_numMinesCached = this.Options.numMines;

            // Clear everything else
            startTime = DateTime.MinValue;
            totalTimeNotCounted = TimeSpan.Zero;
            endTime = 0;
            isNewBest = false;
            gamePlayStatus = GamePlayStatus.NOT_STARTED;
            deathHex = null;
            minesLeft = this.m_numMinesCached;
            // Number of safe hexes to uncover before a win. A 24 by 16 grid with 60 mines gives
            // 384 - 60 = 324.
            unMinedHexesLeft = this.Options.hexesWide * this.Options.hexesHigh - this.m_numMinesCached;
        }

        // Move only mines that are immediately around hex to be away from hex, including itself
        public void RearrangeMinesAwayFromHex(Hex hex)
        {
            // Strips mines from the hex and its up to six neighbors, then places the same number
            // elsewhere, so the total stays NumMines. Afterwards the hex has no mined neighbors,
            // so the first uncover always opens an area through ClearAroundHex.
            int numMines = 0;
            List<Hex> hexes = hex.GetNeighbors();
            hexes.Add(hex);
            foreach (Hex h in hexes)
            {
                if (h.hasMine)
                {
                    h.hasMine = false;
                    numMines++;
                }
            }

            Random random = new Random();
            int col, row;
            Hex targHex;
            for (int i = 0; i < numMines; i++)
            {
                while (true)
                {
                    col = random.Next(0, this.Options.hexesWide);
                    row = random.Next(0, this.Options.hexesHigh);
                    targHex = this.m_hexArray[col, row];
                    // hexes now holds the hex itself plus its neighbors, so a moved mine can't
                    // land back in that group or on a hex that is already mined.
                    if (targHex.hasMine || hexes.Contains(targHex))
                        continue;
                    break;
                }
                targHex.hasMine = true;
            }
        }

        /// <summary>
        /// Indices must lie within 0..HexesWide-1 and 0..HexesHigh-1; otherwise the array access
        /// throws.
        /// </summary>
        public Hex GetHex(int col, int row)
        {
            return this.m_hexArray[col, row];
        }

        // Count zero to six
        public byte CountNeighborsWithMines(Hex hex)
        {
            byte count = 0;

            foreach (Hex h in hex.GetNeighbors())
            {
                if( h.hasMine )
                    count++;
            }

            return count;
        }

        /// <summary>
        /// Counts only neighbors in the UNCOVERED state; flagged and question-marked neighbors are
        /// not included.
        /// </summary>
        public byte CountUncoveredNeighbors(Hex hex)
        {
            byte count = 0;

            foreach (Hex h in hex.GetNeighbors())
            {
                if (h.covered == HexStatus.UNCOVERED)
                    count++;
            }

            return count;
        }

        public int ElapsedTime
        {
            get
            {
                // Once the game has ended, the time is frozen at endTime, so every read after a
                // win or loss gives the same value.
                if (this.gamePlayStatus == GamePlayStatus.WON || this.gamePlayStatus == GamePlayStatus.EXPLODED)
                    return this.endTime;

                // Maximum elapsed time in game is 999 seconds
                int time = (int)(DateTime.Now - this.startTime - this.totalTimeNotCounted).TotalSeconds;
                if( time > 999 )
                    time = 999;

                return time;
            }
        }

        // Uncover a hex position. Return false if this causes player to lose the game
        public bool UncoverHex(Hex hex)
        {
            // Only a COVERED hex is acted on. Flagged, question-marked and already uncovered hexes
            // return true unchanged, which also stops the flood fill from revisiting a hex.
            if (hex.covered == HexStatus.COVERED)
            {
                // Prevent blowing up the first hex you click on
                if (this.gamePlayStatus == GamePlayStatus.NOT_STARTED)
                {
                    // Must run before the hex is uncovered and checked for a mine, so the first
                    // click can never hit one.
                    this.RearrangeMinesAwayFromHex(hex);
                    this.gamePlayStatus = GamePlayStatus.RUNNING;
                    this.startTime = DateTime.Now;
                }

                hex.covered = HexStatus.UNCOVERED;

                // BlowUp sets the status to EXPLODED, which the check below turns into the false
                // return.
                if (hex.hasMine)
                {
                    this.BlowUp(hex);
                }

                if (this.gamePlayStatus == GameData.GamePlayStatus.EXPLODED)
                {
                    return false;
                }

                // Decrements only for safe hexes. In right-to-left mode, uncovered hexes that join
                // column 0 to the rightmost column also win.
                if ((--this.unMinedHexesLeft <= 0) ||
                    (this.Options.rightToLeft && this.UncoveredHexesJoinLeftAndRightColumns(hex)))
                {
                    // endTime must be read before the status becomes WON, because ElapsedTime
                    // returns endTime once the game has ended.
                    this.endTime = this.ElapsedTime;
                    this.gamePlayStatus = GamePlayStatus.WON;

                    // Put all remaining mines as marked and adjust the minesLeft counter
                    foreach (Hex h in this.m_hexArray)
                    {
                        // Leaves marks only on mines. Covered mines become MARKED and marks on
                        // safe hexes revert to COVERED, moving minesLeft by one for each change.
                        // Question-marked hexes are left as they are.
                        if ((h.covered == HexStatus.COVERED) && h.hasMine)
                        {
                            h.covered = HexStatus.MARKED;
                            this.minesLeft--;
                        }
                        else if ((h.covered == HexStatus.MARKED) && !h.hasMine)
                        {
                            h.covered = HexStatus.COVERED;
                            this.minesLeft++;
                        }
                    }

                    // Update player's statistics

                    StatisticsData.StatisicsForOneDifficulty sfod = this.Statistics.FindByDifficulty(this.NumMines, this.HexesWide, this.HexesHigh, this.Options.rightToLeft);
                    // Statistics are keyed by mine count, grid size and right-to-left mode. A
                    // combination not seen before gets a new record.
                    if (sfod == null)
                    {
                        sfod = new StatisticsData.StatisicsForOneDifficulty(this.NumMines, this.HexesWide, this.HexesHigh, this.Options.rightToLeft);
                        this.Statistics.statCollection.Add(sfod);
                    }

                    // ElapsedTime now returns the frozen endTime. DoGameWonInTime counts the game
                    // and the win, and returns true only for a new first-place time.
                    if (sfod.DoGameWonInTime(this.ElapsedTime))
                        this.isNewBest = true;

                    // The file is rewritten after every finished game; the result of the write is
                    // not checked here.
                    this.Statistics.Serialize();
                }
                else if (this.CountNeighborsWithMines(hex) == 0)
                {
                    // With no mined neighbors, uncovering them all is safe. ClearAroundHex calls
                    // back into UncoverHex for each one, which spreads through every connected
                    // zero-count area.
                    return this.ClearAroundHex(hex);
                }
            }

            return true;
        }

        // True when the uncovered hexes connected to hex reach both column 0 and the last column
        private bool UncoveredHexesJoinLeftAndRightColumns(Hex hex)
        {
            // Breadth-first search over uncovered hexes, starting at the hex just uncovered; the
            // reached set prevents revisits. In a 24-wide grid the search must reach both column 0
            // and column 23.
            HashSet<Hex> reached = new HashSet<Hex> { hex };
            Queue<Hex> toVisit = new Queue<Hex>(reached);
            bool left = false, right = false;
            while (toVisit.Count > 0)
            {
                Hex h = toVisit.Dequeue();
                left |= (h.Col == 0);
                right |= (h.Col == this.HexesWide - 1);
                foreach (Hex n in h.GetNeighbors())
                {
                    if (n.covered == HexStatus.UNCOVERED && reached.Add(n))
                        toVisit.Enqueue(n);
                }
            }

            return left && right;
        }

        // Player lost. Adjust state of game
        private void BlowUp(Hex hex)
        {
            // Read before the status changes; once the status is EXPLODED, ElapsedTime would
            // return the old endTime.
            this.endTime = this.ElapsedTime;
            this.gamePlayStatus = GamePlayStatus.EXPLODED;
            this.deathHex = hex;

            // Uncover all the hexes that have mines in them
            foreach (Hex h in this.m_hexArray)
            {
                // Marked hexes stay marked, so correct flags remain visible among the revealed
                // mines.
                if (h.hasMine && (h.covered != HexStatus.MARKED))
                {
                    h.covered = HexStatus.UNCOVERED;
                }
            }

            // Update player's statistics

            StatisticsData.StatisicsForOneDifficulty sfod = this.Statistics.FindByDifficulty(this.NumMines, this.HexesWide, this.HexesHigh, this.Options.rightToLeft);
            if (sfod == null)
            {
                sfod = new StatisticsData.StatisicsForOneDifficulty(this.NumMines, this.HexesWide, this.HexesHigh, this.Options.rightToLeft);
                this.Statistics.statCollection.Add(sfod);
            }
            // A loss counts as played but not won. currentStreak is negative during a losing run:
            // 3 becomes -1, and -2 becomes -3, which then updates longestLoseStreak if that was
            // below 3.
            sfod.gamesPlayed++;
            if (sfod.currentStreak < 0)
                sfod.currentStreak--;
            else
                sfod.currentStreak = -1;
            if (-sfod.currentStreak > sfod.longestLoseStreak)
                sfod.longestLoseStreak = -sfod.currentStreak;

            this.Statistics.Serialize();
        }

        // Count zero to six
        private byte CountMarkedNeighbors(Hex hex)
        {
            byte count = 0;

            foreach (Hex h in hex.GetNeighbors())
            {
                if (h.covered == HexStatus.MARKED)
                    count++;
            }

            return count;
        }

        /// <summary>
        /// Returns only COVERED hexes; marked and question-marked neighbors are left out.
        /// </summary>
        public List<Hex> NeighboringCoveredUnmarkedHexes(Hex hex)
        {
            List<Hex> hexes = new List<Hex>();

            foreach (Hex h in hex.GetNeighbors())
            {
                if (h.covered == HexStatus.COVERED)
                    hexes.Add(h);
            }

            return hexes;
        }

        // This is a crude implementation. 
        // Return false if this results in player losing the game
        public bool ClearAroundHex(Hex hex)
        {
            // Uncovers every neighbor once the number of marked neighbors equals the number of
            // mined ones. The marks need not be on the mines, and a wrong one makes UncoverHex
            // lose the game. With zero mined neighbors, as when called from UncoverHex, the check
            // always passes.
            int numNeighborsWithMines = this.CountNeighborsWithMines(hex);

            if (numNeighborsWithMines > 0 && this.CountMarkedNeighbors(hex) != numNeighborsWithMines)
            {
                // Don't do anything if the number of neighbors marked doesn't equal the number of neighbors with mines
                return true;
            }

            foreach (Hex h in hex.GetNeighbors())
            {
                if (!this.UncoverHex(h))
                {
                    // Failed if any of the neighbors revealed a mine
                    return false;
                }
                // Stops once the game is won, so no more neighbors are uncovered. In right-to-left
                // mode covered safe hexes can still remain, and uncovering one would run the win
                // branch of UncoverHex again.
                if (this.gamePlayStatus == GamePlayStatus.WON)
                {
                    // No need to do anything else. Just return success.
                    return true;
                }
            }

            return true;
        }

        // x and y are in the pixel coordinates of the game area
        public Hex FindHex(int x, int y)
        {
            // Inverse of GetGridCoords. x = 40, y = 45 gives column 3, which is odd, so y becomes
            // 37 and the row is 2.
            int col = x / GameData.HEX_COL_WIDTH;
            if (col % 2 != 0)
                y -= GameData.HEX_ROW_HEIGHT / 2;
            int row = y / GameData.HEX_ROW_HEIGHT;

            // Points outside the grid return null rather than throwing.
            if ((col < 0) || (col >= this.HexesWide))
                return null;
            if ((row < 0) || (row >= this.HexesHigh))
                return null;

            return this.m_hexArray[col, row];
        }
    }
}
