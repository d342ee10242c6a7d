/*
 * Sets a button's content to an image. A path containing "Resources" loads as a relative URI. Any
 * other path without a backslash gets the image directory prefixed, must exist on disk and loads
 * as an absolute URI.
 */
using System;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using System.IO;
using Welnedor.Messaging;

namespace Welnedor.Tools
{
    public static class ButtonTools
    {
        public static void ApplyImage(this Button button, string imagePath)
        {
            Image image = new Image();

            if(imagePath.Contains("Resources"))
            {
                image.Source = new BitmapImage(new Uri(imagePath, UriKind.Relative));
            }
            else
            {
                // Insert the image directory if it doesn't have it right.
                if (!imagePath.Contains(@"\"))
                { imagePath = imagePath.Insert(0, Globals.ImageDirectory); }
                

                // Check to see if the file exists.
                if (!File.Exists(imagePath))
                { ValnetraMessage.ShowError(String.Format("The file \"{0}\" could not be found. The image will not be applied.", imagePath)); return; }

                image.Source = new BitmapImage(new Uri(imagePath, UriKind.Absolute));
            }
            // Any previous content is replaced. When the file is missing, the method returns
            // before this line, so the old content stays.
            button.Content = image;
        }
    }
}
