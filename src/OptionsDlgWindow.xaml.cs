/*
 * A modal dialog that edits an OptionsData object supplied by the caller. The difficulty radio
 * buttons fill in preset board sizes, and the Custom button unlocks the size and mine fields. OK
 * validates the fields, writes them into that same object, saves it to disk and closes with
 * DialogResult true. Cancel leaves the object untouched.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace Hexagonal_Minesweeper_2019
{
    /// <summary>
    /// Interaction logic for OptionsDlgWindow.xaml
    /// </summary>
    public partial class OptionsDlgWindow : Window
    {
        private OptionsData m_optionsData;

        public OptionsDlgWindow()
        {
            InitializeComponent();
            // The range labels are built from the same constants that buttonOK_Click checks
            // against, so the text always matches the validation.
            labelColumns.Content = "Columns wide (" + OptionsData.MIN_HEXES_WIDE + "-" + OptionsData.MAX_HEXES_WIDE + "):";
            labelRows.Content = "Rows high (" + OptionsData.MIN_HEXES_HIGH + "-" + OptionsData.MAX_HEXES_HIGH + "):";
        }

        /// <summary>
        /// Must be called before the dialog is shown. Checking a radio button runs its Checked
        /// handler, which writes preset text into the boxes, so the stored values are written into
        /// the boxes afterwards and are what the user sees.
        /// </summary>
        public void SetOptionsData(OptionsData optionsData)
        {
            m_optionsData = optionsData;

            // set our radio buttons & labels
            switch (m_optionsData.GetDifficulty())
            {
                case OptionsData.Difficulty.BEGINNER:
                    radioButtonBeginner.IsChecked = true;
                    break;

                case OptionsData.Difficulty.INTERMEDIATE:
                    radioButtonIntermediate.IsChecked = true;
                    break;

                case OptionsData.Difficulty.EXPERT:
                    radioButtonExpert.IsChecked = true;
                    break;

                case OptionsData.Difficulty.CUSTOM:
                    radioButtonCustom.IsChecked = true;
                    break;
            }
            EnableAndDisableControls();

            // set our control values
            textBoxMines.Text = m_optionsData.numMines.ToString();
            textBoxColumns.Text = m_optionsData.hexesWide.ToString();
            textBoxRows.Text = m_optionsData.hexesHigh.ToString();
            checkBoxQuestionMarks.IsChecked = m_optionsData.useQuestionMarks;
            checkBoxRightToLeft.IsChecked = m_optionsData.rightToLeft;
            checkBoxBlue.IsChecked = (m_optionsData.colorScheme == OptionsData.ColorScheme.BLUE);
        }

        /// <summary>
        /// The mine, column and row fields can be edited only when Custom is selected; with a
        /// preset selected they just display its values.
        /// </summary>
        private void EnableAndDisableControls()
        {
            bool bEnableNumHexes = radioButtonCustom.IsChecked == true;

            labelMines.IsEnabled = bEnableNumHexes;
            labelColumns.IsEnabled = bEnableNumHexes;
            labelRows.IsEnabled = bEnableNumHexes;
            textBoxMines.IsEnabled = bEnableNumHexes;
            textBoxColumns.IsEnabled = bEnableNumHexes;
            textBoxRows.IsEnabled = bEnableNumHexes;
        }

        private void buttonCancel_Click(object sender, RoutedEventArgs e)
        {
            // no need to do anything - the caller just checks
            // DialogResult == false, and discards our m_optionsData
        }

        /// <summary>
        /// Each preset writes exactly the values that OptionsData.GetDifficultyFromValues
        /// recognises, so saved preset settings map back to the same radio button the next time the
        /// dialog opens.
        /// </summary>
        private void radioButtonBeginner_Checked(object sender, RoutedEventArgs e)
        {
            textBoxMines.Text = "15";
            textBoxColumns.Text = "12";
            textBoxRows.Text = "8";
            EnableAndDisableControls();
        }

        private void radioButtonIntermediate_Checked(object sender, RoutedEventArgs e)
        {
            textBoxMines.Text = "60";
            textBoxColumns.Text = "24";
            textBoxRows.Text = "16";
            EnableAndDisableControls();
        }

        private void radioButtonExpert_Checked(object sender, RoutedEventArgs e)
        {
            textBoxMines.Text = "135";
            textBoxColumns.Text = "36";
            textBoxRows.Text = "16";
            EnableAndDisableControls();
        }

        private void radioButtonCustom_Checked(object sender, RoutedEventArgs e)
        {
            EnableAndDisableControls();
        }

        /// <summary>
        /// Columns and rows are validated before mines, because the mine limit depends on both of
        /// them. On any failure a message is shown and the dialog stays open with nothing written
        /// back.
        /// </summary>
        private void buttonOK_Click(object sender, RoutedEventArgs e)
        {
            int numMines, hexesWide, hexesHigh;

            // validate column and row values
            if (!int.TryParse(textBoxColumns.Text, out hexesWide) || hexesWide < OptionsData.MIN_HEXES_WIDE || hexesWide > OptionsData.MAX_HEXES_WIDE)
            {
                MessageBox.Show("Columns wide must be between " + OptionsData.MIN_HEXES_WIDE + " and " + OptionsData.MAX_HEXES_WIDE + ".");
                return;
            }
            if (!int.TryParse(textBoxRows.Text, out hexesHigh) || hexesHigh < OptionsData.MIN_HEXES_HIGH || hexesHigh > OptionsData.MAX_HEXES_HIGH)
            {
                MessageBox.Show("Rows high must be between " + OptionsData.MIN_HEXES_HIGH + " and " + OptionsData.MAX_HEXES_HIGH + ".");
                return;
            }

            // validate num mines entry
            int maxNumMines = (hexesWide * hexesHigh * 6) / 7;
            if (!int.TryParse(textBoxMines.Text, out numMines) || numMines < 10 || numMines > maxNumMines)
            {
                MessageBox.Show("For a " + hexesWide + " by " + hexesHigh + " grid, mines must be between 10 and " + maxNumMines + ".");
                return;
            }

            // copy the values from our controls into the OptionsData (caller will use
            //  them after we're destroyed)
            m_optionsData.hexesHigh = hexesHigh;
            m_optionsData.hexesWide = hexesWide;
            m_optionsData.numMines = numMines;
            m_optionsData.useQuestionMarks = (checkBoxQuestionMarks.IsChecked == true);
            m_optionsData.rightToLeft = (checkBoxRightToLeft.IsChecked == true);
            m_optionsData.colorScheme = (checkBoxBlue.IsChecked == true) ? OptionsData.ColorScheme.BLUE : OptionsData.ColorScheme.CLASSIC;

            // The caller's object is changed in place, and the dialog closes with DialogResult
            // true whether or not the save returned true.
            m_optionsData.Serialize();

            DialogResult = true;
            Close();
        }
    }
}
