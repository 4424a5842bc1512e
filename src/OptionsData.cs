/*
 * Holds the game settings, with field initializers set to the beginner board of 12 by 8 with 15
 * mines. It maps a size and mine count to a named difficulty, and saves and loads the settings as
 * options.xml in MainWindow.AppDataDir using XmlSerializer. Only the public instance fields go
 * into the file. When a file is loaded, any element missing from it keeps its initializer default.
 */
using System.IO;
using System.Xml.Serialization;

namespace Hexagonal_Minesweeper_2019
{
    public class OptionsData
    {
        public int hexesWide = 12;
        public int hexesHigh = 8;
        public int numMines = 15;
        public bool useQuestionMarks = true;
        public bool rightToLeft = false;
        public enum ColorScheme { CLASSIC, BLUE }
        public ColorScheme colorScheme = ColorScheme.CLASSIC; 

        public enum Difficulty { BEGINNER, INTERMEDIATE, EXPERT, CUSTOM }

        public const int MIN_HEXES_WIDE = 12;     // these are nonserialized constants
        public const int MIN_HEXES_HIGH = 8;
        public const int MAX_HEXES_WIDE = 48;
        public const int MAX_HEXES_HIGH = 24;

        /// <summary>
        /// Returns a named level only on an exact match of all three values; for example, a 24 by
        /// 16 board with 61 mines is CUSTOM.
        /// </summary>
        public static Difficulty GetDifficultyFromValues(int mines, int columns, int rows)
        {
            if (columns == 12 && rows == 8 && mines == 15)
                return Difficulty.BEGINNER;

            if (columns == 24 && rows == 16 && mines == 60)
                return Difficulty.INTERMEDIATE;

            if (columns == 36 && rows == 16 && mines == 135)
                return Difficulty.EXPERT;

            return Difficulty.CUSTOM;
        }

        public Difficulty GetDifficulty()
        {
            return GetDifficultyFromValues(numMines, hexesWide, hexesHigh);
        }

        /// <summary>
        /// Overwrites any existing options.xml, creating the folder first if needed. Any exception
        /// makes it return false after closing the stream if it was opened.
        /// </summary>
        public bool Serialize()
        {
            FileStream stream = null;
            try
            {
                string dir = MainWindow.AppDataDir;
                if (!Directory.Exists(dir))
                {
                    Directory.CreateDirectory(dir);
                }
                stream = new FileStream(Path.Combine(dir, "options.xml"), FileMode.Create, FileAccess.Write, FileShare.None);
                XmlSerializer serializer = new XmlSerializer(typeof(OptionsData));
                serializer.Serialize(stream, this);
                stream.Close();
                return true;
            }
            catch
            {
                if (stream != null)
                {
                    stream.Close();
                }
                return false;
            }
        }

        /// <summary>
        /// Returns null if the folder or file is missing or the file cannot be read as OptionsData,
        /// so callers must handle a null result.
        /// </summary>
        public static OptionsData Deserialize()
        {
            try
            {
                string dir = MainWindow.AppDataDir;
                if (!Directory.Exists(dir))
                {
                    return null;
                }
                using (FileStream stream = new FileStream(Path.Combine(dir, "options.xml"), FileMode.Open, FileAccess.Read, FileShare.None))
                {
                    XmlSerializer serializer = new XmlSerializer(typeof(OptionsData));
                    OptionsData options = serializer.Deserialize(stream) as OptionsData;
                    return options;
                }
            }
            catch
            {
                return null;
            }
        }
    }
}
