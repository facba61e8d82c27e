// Stand-in for the MahApps.Metro window library: a plain Window and Control under its names, so the
// views build and run without its styling.
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;

[assembly: XmlnsDefinition("http://metro.mahapps.com/winfx/xaml/controls", "MahApps.Metro.Controls")]

namespace MahApps.Metro.Controls
{
    public class MetroWindow : Window
    {
    }

    public class ProgressRing : Control
    {
    }
}
