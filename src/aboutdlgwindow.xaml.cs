/*
 * Code-behind for the About dialog window; its constructor only loads the layout defined in XAML.
 */
using System.Windows;
using System.Windows.Controls;

namespace Hexagonal_Minesweeper_2019
{
    /// <summary>
    /// Interaction logic for AboutDlgWindow.xaml
    /// </summary>
    public partial class AboutDlgWindow : Window
    {
        public AboutDlgWindow()
        {
            this.InitializeComponent();
        }
    }
}
