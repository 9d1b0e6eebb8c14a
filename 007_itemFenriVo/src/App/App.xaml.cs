using System.Windows;

namespace item.FenriVo
{
    public partial class App : Application
    {
    }
}
