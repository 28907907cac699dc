using System.Drawing;
using System.Windows;
using System.Windows.Media;

namespace Fenbera.Applications.DrawAnywhere.Utils
{
    public static class ImageSourceExt
    {
        public static Icon ToIcon(this ImageSource imageSource)
        {
            // A null source gives a null icon instead of an exception.
            if (imageSource == null) return null;
            
            // Relies on the source's string form being a URI that GetResourceStream can resolve.
            var imgUri = new System.Uri(imageSource.ToString());
            var res = Application.GetResourceStream(imgUri);

            if (res == null) throw new System.ArgumentException(string.Format("The supplied image source '{0}' could not be resolved.", imageSource));
            
            // The icon copies the stream's bytes, so the stream is closed once it is made.
            using (var stream = res.Stream)
            {
                return new Icon(stream);
            }
        }
    }
}
