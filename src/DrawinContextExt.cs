using System.Windows.Media;
using System.Windows;

namespace Fenbera.Applications.DrawAnywhere
{
    public static class DrawinContextExt
    {
        public static void DrawTextKaks(this DrawingContext dc, string text, Point p)
        {
            
        }

        public static void TestingKaks(this object dc, string text, Point p)
        {
        }
    }
}
