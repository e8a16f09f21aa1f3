/*
 * Loads an image file (equipment, exercise and cardio-test icons, the company logo) into a frozen
 * BitmapImage. The pixels are read completely while the file is open (OnLoad cache), so the file is
 * closed again at once and can be overwritten or deleted while the image is shown; frozen, the image
 * can be handed from any thread to the UI. An empty path, a missing file or a file that is not an
 * image gives null, which the views show as no image.
 */
using System;
using System.IO;
using System.Windows.Media.Imaging;
using static LorraZo.Controller.Logger;

namespace LorraZo.Main
{
    public static class BitmapImageCreation
    {
        /// <summary>
        /// Returns the image of the file at path, or null when there is none.
        /// </summary>
        public static BitmapImage CreateNewBitmapImage(string path)
        {
            if (string.IsNullOrEmpty(path) || !File.Exists(path))
                return null;

            try
            {
                using (FileStream stream = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite | FileShare.Delete))
                {
                    BitmapImage image = new BitmapImage();
                    image.BeginInit();
                    // OnLoad decodes the whole stream in EndInit, so the stream may be closed
                    // right after it.
                    image.CacheOption = BitmapCacheOption.OnLoad;
                    image.CreateOptions = BitmapCreateOptions.IgnoreImageCache;
                    image.StreamSource = stream;
                    image.EndInit();
                    image.Freeze();
                    return image;
                }
            }
            catch (Exception ex)
            {
                ErrorLogFile.LogException(ex);
                return null;
            }
        }
    }
}
