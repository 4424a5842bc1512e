using System.Windows;

namespace Hexagonal_Minesweeper_2019
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : Application
    {
    }
}
