/*
 * A WPF user control that draws the hexagonal minesweeper board and turns mouse input into game
 * moves. The constructor and SetBitmapsForColorScheme load the tile images. OnRender then paints
 * every hex through DrawHex, using the GameData state and the hex currently held under the mouse.
 * A left press captures the mouse and tracks the pressed hex for a pressed-tile preview. Its
 * release uncovers that hex, or clears around it when the right button is also down, and a right
 * click on its own cycles the mark. After each move the control repaints and tells the owner
 * window about the time, the mine count or the game being over. SetOwner and SetGameData must both
 * be called before any mouse input arrives.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace Hexagonal_Minesweeper_2019
{
    /// <summary>
    /// Interaction logic for MineGrid.xaml
    /// </summary>
    public partial class MineGrid : UserControl
    {
        /// <summary>
        /// Window that is told about moves through DoTimeUpdates, UpdateMinesLeftDisplay and
        /// GameOver; it must be set through SetOwner before the first click.
        /// </summary>
        private MainWindow m_owner;
        /// <summary>
        /// Hex under the cursor while the mouse is captured after a left press, otherwise null;
        /// DrawHex uses it to show covered hexes as pressed.
        /// </summary>
        private GameData.Hex m_mouseDownHex;
        /// <summary>
        /// Null until SetGameData; OnRender tolerates that, but the mouse handlers and
        /// SetBitmapsForColorScheme dereference it directly.
        /// </summary>
        private GameData m_gameData;
        /// <summary>
        /// The covered and uncovered tiles depend on the color scheme and stay null until
        /// SetBitmapsForColorScheme runs; the cheating-mine image is loaded in the constructor.
        /// </summary>
        private BitmapSource m_coveredBitmap, m_uncoveredBitmap, m_uncoveredCheatingMineBitmap;
        private BitmapSource m_markedOverlay, m_mineOverlay, m_mineOverlayFaded, m_explodedMineBitmap, m_questionMarkOverlay;
        /// <summary>
        /// Indexed by the count of neighbouring mines, so slots 1 to 6 hold digit images and slot 0
        /// stays null because a zero count draws no digit.
        /// </summary>
        private BitmapSource[] m_numberBitmap;
        /// <summary>
        /// When true, pressed covered hexes that hold a mine are drawn with their own image instead
        /// of the plain uncovered tile.
        /// </summary>
        public bool cheating = false;

        public MineGrid()
        {
            // InitializeComponent runs first so the XAML-declared event handlers are hooked up;
            // after that, only the images that look the same in every color scheme are loaded
            // here.
            InitializeComponent();
            System.Drawing.Bitmap bitmap;

            bitmap = Hexagonal_Minesweeper_2019.Properties.Resources.MINE_OVERLAY;
            m_mineOverlay = System.Windows.Interop.Imaging.CreateBitmapSourceFromHBitmap(
                        bitmap.GetHbitmap(),
                        IntPtr.Zero,
                        Int32Rect.Empty,
                        System.Windows.Media.Imaging.BitmapSizeOptions.FromEmptyOptions());
            bitmap = Hexagonal_Minesweeper_2019.Properties.Resources.MINE_OVERLAY_FADED;
            m_mineOverlayFaded = System.Windows.Interop.Imaging.CreateBitmapSourceFromHBitmap(
                        bitmap.GetHbitmap(),
                        IntPtr.Zero,
                        Int32Rect.Empty,
                        System.Windows.Media.Imaging.BitmapSizeOptions.FromEmptyOptions());
            bitmap = Hexagonal_Minesweeper_2019.Properties.Resources.BOOM;
            m_explodedMineBitmap = System.Windows.Interop.Imaging.CreateBitmapSourceFromHBitmap(
                        bitmap.GetHbitmap(),
                        IntPtr.Zero,
                        Int32Rect.Empty,
                        System.Windows.Media.Imaging.BitmapSizeOptions.FromEmptyOptions());
            bitmap = Hexagonal_Minesweeper_2019.Properties.Resources.UNCOVERED_CHEATING_MINE;
            m_uncoveredCheatingMineBitmap = System.Windows.Interop.Imaging.CreateBitmapSourceFromHBitmap(
                        bitmap.GetHbitmap(),
                        IntPtr.Zero,
                        Int32Rect.Empty,
                        System.Windows.Media.Imaging.BitmapSizeOptions.FromEmptyOptions());
            // Seven slots so a neighbour count can be used directly as the index; a hex has at
            // most six neighbours.
            m_numberBitmap = new BitmapSource[7];
            m_numberBitmap[0] = null;
            bitmap = Hexagonal_Minesweeper_2019.Properties.Resources.NUMBER_1;
            m_numberBitmap[1] = System.Windows.Interop.Imaging.CreateBitmapSourceFromHBitmap(
                        bitmap.GetHbitmap(),
                        IntPtr.Zero,
                        Int32Rect.Empty,
                        System.Windows.Media.Imaging.BitmapSizeOptions.FromEmptyOptions());
            bitmap = Hexagonal_Minesweeper_2019.Properties.Resources.NUMBER_2;
            m_numberBitmap[2] = System.Windows.Interop.Imaging.CreateBitmapSourceFromHBitmap(
                        bitmap.GetHbitmap(),
                        IntPtr.Zero,
                        Int32Rect.Empty,
                        System.Windows.Media.Imaging.BitmapSizeOptions.FromEmptyOptions());
            bitmap = Hexagonal_Minesweeper_2019.Properties.Resources.NUMBER_3;
            m_numberBitmap[3] = System.Windows.Interop.Imaging.CreateBitmapSourceFromHBitmap(
                        bitmap.GetHbitmap(),
                        IntPtr.Zero,
                        Int32Rect.Empty,
                        System.Windows.Media.Imaging.BitmapSizeOptions.FromEmptyOptions());
            bitmap = Hexagonal_Minesweeper_2019.Properties.Resources.NUMBER_4;
            m_numberBitmap[4] = System.Windows.Interop.Imaging.CreateBitmapSourceFromHBitmap(
                        bitmap.GetHbitmap(),
                        IntPtr.Zero,
                        Int32Rect.Empty,
                        System.Windows.Media.Imaging.BitmapSizeOptions.FromEmptyOptions());
            bitmap = Hexagonal_Minesweeper_2019.Properties.Resources.NUMBER_5;
            m_numberBitmap[5] = System.Windows.Interop.Imaging.CreateBitmapSourceFromHBitmap(
                        bitmap.GetHbitmap(),
                        IntPtr.Zero,
                        Int32Rect.Empty,
                        System.Windows.Media.Imaging.BitmapSizeOptions.FromEmptyOptions());
            bitmap = Hexagonal_Minesweeper_2019.Properties.Resources.NUMBER_6;
            m_numberBitmap[6] = System.Windows.Interop.Imaging.CreateBitmapSourceFromHBitmap(
                        bitmap.GetHbitmap(),
                        IntPtr.Zero,
                        Int32Rect.Empty,
                        System.Windows.Media.Imaging.BitmapSizeOptions.FromEmptyOptions());
        }

        /// <summary>
        /// Needs m_gameData to be set, since it reads Options.colorScheme. BLUE selects the blue
        /// tiles together with the dark-background overlays, and any other scheme falls back to the
        /// classic tiles with the light-background overlays. Calling it again after the scheme
        /// changes replaces the four images, and the new look appears on the next repaint.
        /// </summary>
        public void SetBitmapsForColorScheme()
        {
            System.Drawing.Bitmap coveredBitmap, uncoveredBitmap, markedOverlay, questionMarkOverlay;

            switch (m_gameData.Options.colorScheme)
            {
                case OptionsData.ColorScheme.BLUE:
                    coveredBitmap = Hexagonal_Minesweeper_2019.Properties.Resources.COVERED_blue;
                    uncoveredBitmap = Hexagonal_Minesweeper_2019.Properties.Resources.UNCOVERED_blue;
                    markedOverlay = Hexagonal_Minesweeper_2019.Properties.Resources.MARKED_OVERLAY_darkBkgd;
                    questionMarkOverlay = Hexagonal_Minesweeper_2019.Properties.Resources.QUESTION_MARK_OVERLAY_darkBkgd;
                    break;
                default:
                    coveredBitmap = Hexagonal_Minesweeper_2019.Properties.Resources.COVERED;
                    uncoveredBitmap = Hexagonal_Minesweeper_2019.Properties.Resources.UNCOVERED;
                    markedOverlay = Hexagonal_Minesweeper_2019.Properties.Resources.MARKED_OVERLAY_lightBkgd;
                    questionMarkOverlay = Hexagonal_Minesweeper_2019.Properties.Resources.QUESTION_MARK_OVERLAY_lightBkgd;
                    break;
            }
            // The four handles are kept in variables so each one can be passed to
            // MainWindow.DeleteObject once its BitmapSource has been built.
            IntPtr hCovered = coveredBitmap.GetHbitmap(), hUncovered = uncoveredBitmap.GetHbitmap(), hMarked = markedOverlay.GetHbitmap(), hQuestionMark = questionMarkOverlay.GetHbitmap();
            m_coveredBitmap = System.Windows.Interop.Imaging.CreateBitmapSourceFromHBitmap(
                        hCovered,
                        IntPtr.Zero,
                        Int32Rect.Empty,
                        System.Windows.Media.Imaging.BitmapSizeOptions.FromEmptyOptions());
            m_uncoveredBitmap = System.Windows.Interop.Imaging.CreateBitmapSourceFromHBitmap(
                        hUncovered,
                        IntPtr.Zero,
                        Int32Rect.Empty,
                        System.Windows.Media.Imaging.BitmapSizeOptions.FromEmptyOptions());
            m_markedOverlay = System.Windows.Interop.Imaging.CreateBitmapSourceFromHBitmap(
                        hMarked,
                        IntPtr.Zero,
                        Int32Rect.Empty,
                        System.Windows.Media.Imaging.BitmapSizeOptions.FromEmptyOptions());
            m_questionMarkOverlay = System.Windows.Interop.Imaging.CreateBitmapSourceFromHBitmap(
                        hQuestionMark,
                        IntPtr.Zero,
                        Int32Rect.Empty,
                        System.Windows.Media.Imaging.BitmapSizeOptions.FromEmptyOptions());
            // These calls come only after all four BitmapSources exist, because each conversion
            // reads from its handle.
            MainWindow.DeleteObject(hCovered);
            MainWindow.DeleteObject(hUncovered);
            MainWindow.DeleteObject(hMarked);
            MainWindow.DeleteObject(hQuestionMark);
        }

        /// <summary>
        /// Must be called before any click, because the mouse handlers call back into this window
        /// without a null check.
        /// </summary>
        public void SetOwner(MainWindow win) { m_owner = win; }

        /// <summary>
        /// Sets the game data and then loads the scheme images, since SetBitmapsForColorScheme
        /// reads the options from m_gameData.
        /// </summary>
        public void SetGameData(GameData gd)
        {
            m_gameData = gd;
            SetBitmapsForColorScheme();
        }

        /// <summary>
        /// Sizes the parent Grid to fit the board plus this control's margins. If the parent is not
        /// a Grid, nothing is resized.
        /// </summary>
        public void ResizeWindowToFitHexGrid()
        {
            Thickness margins = this.Margin;
            // This works out to (HexesWide - 1) full column widths plus 16 pixels for the last
            // column, plus the 2-pixel edge; for 12 columns that is 11 * HEX_COL_WIDTH + 18.
            int width = m_gameData.HexesWide * GameData.HEX_COL_WIDTH + 16 - GameData.HEX_COL_WIDTH + 2;   // 2 added because I don't want outer edge of hex tht has lines on the bottom/right sides clipped
            // An extra half row of height is added on top of the full rows, plus the same 2-pixel
            // edge.
            int height = m_gameData.HexesHigh * GameData.HEX_ROW_HEIGHT + GameData.HEX_ROW_HEIGHT / 2 + 2;         // 2 added because I don't want outer edge of hex tht has lines on the bottom/right sides clipped
            Grid grid = this.Parent as Grid;
            if (grid != null)
            {
                grid.Width = margins.Left + width + margins.Right;
                grid.Height = margins.Top + height + margins.Bottom;
            }
        }

        /// <summary>
        /// Draws one hex as a stack of images in the same 17x17 box at the hex's grid position,
        /// where each later image is layered over the earlier ones. After an explosion, every mine
        /// hex goes through the first branch. All other hexes are drawn according to their covered
        /// status.
        /// </summary>
        private void DrawHex(DrawingContext dc, GameData.Hex hex)
        {
            int x, y;
            hex.GetGridCoords(out x, out y);
            Rect destRect = new Rect(x, y, 17, 17); // as used here, dest rect is independent of the actual image size

            // After an explosion every mine is shown. A mine marked by the player gets a faded
            // mine under the mark, and an unmarked mine gets the full mine image, with a question
            // mark kept on top if it had one.
            if (m_gameData.gamePlayStatus == GameData.GamePlayStatus.EXPLODED && hex.hasMine)
            {
                // Only the hex that ended the game gets the explosion image; it is drawn alone
                // with no uncovered tile under it.
                if (hex == m_gameData.deathHex)
                {

                    dc.DrawImage(m_explodedMineBitmap, destRect);
                }
                else
                {
                    dc.DrawImage(m_uncoveredBitmap, destRect);
                    
                    if (hex.covered == GameData.HexStatus.MARKED)
                    {
                        dc.DrawImage(m_mineOverlayFaded, destRect);
                        dc.DrawImage(m_markedOverlay, destRect);
                    }
                    else
                    {
                        dc.DrawImage(m_mineOverlay, destRect);

                        if (hex.covered == GameData.HexStatus.QUESTION_MARKED)
                        {
                            dc.DrawImage(m_questionMarkOverlay, destRect);
                        }
                    }
                }
            }
            else
            { 
                switch (hex.covered)
                {

                    case GameData.HexStatus.COVERED:
                        // The pressed set is the hex under the held mouse. When the right button
                        // is also down, it also includes that hex's covered, unmarked neighbours,
                        // which previews which hexes a clear-around would open.
                        List<GameData.Hex> clickedHexes = new List<GameData.Hex>();
                        if (m_mouseDownHex != null)
                        {
                            clickedHexes.Add(m_mouseDownHex);
                            if (Mouse.RightButton == MouseButtonState.Pressed)
                            {
                                List<GameData.Hex> neighbors = m_gameData.NeighboringCoveredUnmarkedHexes(m_mouseDownHex);
                                clickedHexes.AddRange(neighbors);
                            }
                        }
                        if (clickedHexes.Contains(hex))
                        {
                            // Only hexes in the pressed set show the cheating image, so holding
                            // the mouse over a hex reveals whether it holds a mine.
                            if (cheating && hex.hasMine)
                            {
                                dc.DrawImage(m_uncoveredCheatingMineBitmap, destRect);
                            }
                            else
                            {
                                dc.DrawImage(m_uncoveredBitmap, destRect);
                            }
                        }
                        else
                        {
                        dc.DrawImage(m_coveredBitmap, destRect);
                        }
                        break;

                    case GameData.HexStatus.UNCOVERED:
                        dc.DrawImage(m_uncoveredBitmap, destRect);
                        // The count is expected to be between 0 and 6, because m_numberBitmap has
                        // no slot above 6.
                        int num = m_gameData.CountNeighborsWithMines(hex);
                        if (num > 0)
                        {
                            dc.DrawImage(m_numberBitmap[num], destRect);
                        }
                        break;

                    case GameData.HexStatus.MARKED:
                        // A marked hex that reaches this point after an explosion can only be a
                        // mine-free hex, since marked mines are handled in the first branch; it is
                        // drawn as a wrongly marked hex.
                        if (m_gameData.gamePlayStatus == GameData.GamePlayStatus.EXPLODED && !hex.hasMine)
                        {
                            // draw a dead mine that was falsely marked by the player
                            dc.DrawImage(m_uncoveredBitmap, destRect);
                            dc.DrawImage(m_mineOverlayFaded, destRect);

                            // draw big red X over it
                            Pen pen = new Pen(Brushes.DarkRed, 2);
                            // The two lines form an X from (x+3, y+3) to (x+14, y+14) and from
                            // (x+3, y+14) to (x+14, y+3), inside the 17-pixel box.
                            dc.DrawLine(pen, new Point(x + 3, y + 3), new Point(x + 13 + 1, y + 13 + 1));
                            dc.DrawLine(pen, new Point(x + 3, y + 13 + 1), new Point(x + 13 + 1, y + 3));
                        }
                        else
                        { 
                            dc.DrawImage(m_coveredBitmap, destRect);
                            dc.DrawImage(m_markedOverlay, destRect);
                        }
                        break;

                    case GameData.HexStatus.QUESTION_MARKED:
                        dc.DrawImage(m_coveredBitmap, destRect);
                        dc.DrawImage(m_questionMarkOverlay, destRect);
                        break;
                }
            }
        }

        /// <summary>
        /// Paints the whole control gray and then every hex, column by column. Before SetGameData
        /// is called, only the background is drawn. Every state change in this control calls
        /// InvalidateVisual to bring this method around again.
        /// </summary>
        protected override void OnRender(System.Windows.Media.DrawingContext dc)
        {
            base.OnRender(dc);

            // paint background
            Rect backgroundRect = new Rect(0, 0, this.ActualWidth, this.ActualHeight);
            dc.DrawRectangle(Brushes.LightGray, null, backgroundRect);

            // draw hexes
            if (m_gameData != null)
            {
                for (int x = 0; x < m_gameData.HexesWide; ++x)
                {
                    for (int y = 0; y < m_gameData.HexesHigh; ++y)
                    {
                        GameData.Hex hex = m_gameData.GetHex(x, y);
                        DrawHex(dc, hex);
                    }
                }
            }
        }

        /// <summary>
        /// Shifts the position 2 pixels left and truncates it to integers before the grid lookup;
        /// for example, a point at (20.7, 9.3) looks up (18, 9). FindHex can return null, and the
        /// callers check for that.
        /// </summary>
        private GameData.Hex GetHexFromMouseEvent(MouseEventArgs e)
        {
            Point pos = e.GetPosition(this);
            pos.X -= 2;
            return m_gameData.FindHex((int)pos.X, (int)pos.Y);
        }

        /// <summary>
        /// Repaints only when the hex under the cursor actually changes, so moving within one hex
        /// causes no redraw; the value becomes null when the cursor leaves the grid.
        /// </summary>
        private void SetMouseDownHex(MouseEventArgs e)
        {
            GameData.Hex hex = GetHexFromMouseEvent(e);
            if (hex != m_mouseDownHex)
            {
                m_mouseDownHex = hex;
                InvalidateVisual();
            }
        }

        /// <summary>
        /// Returns true only when the clear-around ended the game, either by winning or by
        /// exploding. If there is no pressed hex or it is not uncovered, nothing is done and it
        /// returns false.
        /// </summary>
        private bool DoClearAroundMouseDownHex()
        {
            if (m_mouseDownHex == null)
                return false;

            if (m_mouseDownHex.covered != GameData.HexStatus.UNCOVERED) // must have a uncovered hex to clear around
                return false;                                           //  so we ignore double-clicks on mines

            m_gameData.ClearAroundHex(m_mouseDownHex);
            return m_gameData.gamePlayStatus == GameData.GamePlayStatus.WON || m_gameData.gamePlayStatus == GameData.GamePlayStatus.EXPLODED;
        }

        /// <summary>
        /// After the game ends, presses are ignored. Otherwise the mouse is captured, so the
        /// matching button-up comes back here even if it is released outside the control.
        /// </summary>
        private void UserControl_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (m_gameData.gamePlayStatus == GameData.GamePlayStatus.WON || 
                 m_gameData.gamePlayStatus == GameData.GamePlayStatus.EXPLODED)
            {
                return; // game is over - do nothing
            }

            this.CaptureMouse();
            SetMouseDownHex(e);
            // This forces a repaint when the right button is already held, so the neighbour
            // preview shows even if the pressed hex did not change.
            if (e.RightButton == MouseButtonState.Pressed)
            {
                InvalidateVisual();
            }
        }

        /// <summary>
        /// Acts only if the left press captured the mouse. Releasing the capture here means a later
        /// right-button-up sees no capture and does nothing, so a two-button clear runs only once,
        /// on whichever button is released first.
        /// </summary>
        private void UserControl_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (IsMouseCaptured)
            {
                this.ReleaseMouseCapture();
                // The hex is re-read at the release point, so dragging and releasing over a
                // different hex acts on that hex, and releasing outside the grid acts on none.
                SetMouseDownHex(e);

                if (m_mouseDownHex != null)
                {
                    if (e.RightButton == MouseButtonState.Pressed)
                    {
                        // double click - clear around hex
                        DoClearAroundMouseDownHex();
                    }
                    else
                    {
                        // A question mark is dropped before uncovering, while a marked hex is
                        // passed to UncoverHex unchanged.
                        if (m_mouseDownHex.covered == GameData.HexStatus.QUESTION_MARKED)
                        {
                            m_mouseDownHex.covered = GameData.HexStatus.COVERED;
                        }

                        // single click - uncover hex
                        m_gameData.UncoverHex(m_mouseDownHex);
                        if (m_gameData.gamePlayStatus == GameData.GamePlayStatus.RUNNING)
                        {
                            m_owner.DoTimeUpdates();
                        }
                    }
                }

                // The pressed state is cleared and the board repainted before the owner is told
                // the game is over, so the final board no longer shows a pressed preview.
                m_mouseDownHex = null;
                InvalidateVisual();

                // This check runs after both kinds of move, because the two-button clear above
                // ignores the result of DoClearAroundMouseDownHex.
                if (m_gameData.gamePlayStatus == GameData.GamePlayStatus.WON || m_gameData.gamePlayStatus == GameData.GamePlayStatus.EXPLODED)
                {
                    m_owner.GameOver();
                }
            }
            // else mouse was never captured by this hex (mouse button was released over X/Y/Time display)
        }

        /// <summary>
        /// Only while the left press holds the capture, this follows the cursor so the pressed
        /// preview moves with a drag.
        /// </summary>
        private void UserControl_MouseMove(object sender, MouseEventArgs e)
        {
            if (IsMouseCaptured)
            {
                SetMouseDownHex(e);
            }
        }

        private void UserControl_MouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (m_gameData.gamePlayStatus == GameData.GamePlayStatus.WON ||
                 m_gameData.gamePlayStatus == GameData.GamePlayStatus.EXPLODED)
            {
                return; // game is over - do nothing
            }

            // A right press during a left press only repaints, to show the neighbour preview. A
            // right press on its own cycles the mark on the hex under the cursor.
            if (IsMouseCaptured)
            {
                InvalidateVisual();
            }
            else
            {
                GameData.Hex hex = GetHexFromMouseEvent(e);
                if (hex != null)
                {
                    CycleMark(hex);
                }
            }
        }

        /// <summary>
        /// Runs only when the right button is released first during a two-button press; the
        /// left-button-up that follows then finds no capture and is ignored.
        /// </summary>
        private void UserControl_MouseRightButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (IsMouseCaptured)
            {
                ReleaseMouseCapture();
                SetMouseDownHex(e);
                bool gameOver = DoClearAroundMouseDownHex();
                m_mouseDownHex = null;
                InvalidateVisual();
                if (gameOver)
                {
                    m_owner.GameOver();
                }
            }
            // else mouse was never captured by this hex (mouse button was released over X/Y/Time display) - ignore it
        }

        /// <summary>
        /// Cycles the hex through covered, marked, and then back to covered. It goes through
        /// question-marked on the way when Options.useQuestionMarks is on. Only a change into or
        /// out of the marked state moves minesLeft, and nothing here keeps it from going below zero
        /// when more hexes are marked than there are mines. An uncovered hex is left unchanged but
        /// still repainted.
        /// </summary>
        private void CycleMark(GameData.Hex hex)
        {
            if (hex.covered == GameData.HexStatus.COVERED)
            {
                hex.covered = GameData.HexStatus.MARKED;
                m_gameData.minesLeft--;
                m_owner.UpdateMinesLeftDisplay();
            }
            else if (hex.covered == GameData.HexStatus.QUESTION_MARKED)
            {
                hex.covered = GameData.HexStatus.COVERED;
            }
            else if (hex.covered == GameData.HexStatus.MARKED)
            {
                if (m_gameData.Options.useQuestionMarks)
                    hex.covered = GameData.HexStatus.QUESTION_MARKED;
                else
                    hex.covered = GameData.HexStatus.COVERED;

                m_gameData.minesLeft++;
                m_owner.UpdateMinesLeftDisplay();
            }
            InvalidateVisual();
        }
    }
}
