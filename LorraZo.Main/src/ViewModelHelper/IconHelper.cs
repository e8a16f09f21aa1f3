/*
 * Builds paths to the device icon folder and loads icon files as bitmap images. The folder comes
 * from two system settings read through a short-lived unit of work.
 */
namespace LorraZo.Main.ViewModelHelper
{
    using System.Windows.Controls;
    using System.Windows.Media.Imaging;
    using System.IO;
    using static LorraZo.Controller.Logger;
    using LorraZo.DataAccess.Repositories;
    using LorraZo.Model;

    public class IconHelper
    {  
        public static string GetMachineIconDir()
        {
            string defaultIconDir = "";
            using (UnitOfWork unitwork = new UnitOfWork())
            {
                // Joins the icon root setting and the device name setting with a backslash; for
                // example, root "C:\Icons" and name "X" give "C:\Icons\X". The unit of work is
                // disposed before the path is returned.
                defaultIconDir = unitwork.SystemSettings.GetSystemSettingValue(SystemSettingEnum.IMAGE_PATH)
                                                        + @"\"
                                                        + unitwork.SystemSettings.GetSystemSettingValue(SystemSettingEnum.MACHINE_ICON_DIR);
            }
            return defaultIconDir;
        }

        /// <summary>
        /// Returns a bitmap image from the icon name
        /// </summary>
        /// <param name="dir"></param>
        /// <param name="name"></param>
        /// <returns></returns>
        public static BitmapImage GetIconAsBitmapImage(string dir, string name)
        {
            // Path.Combine adds a separator only when needed, and it returns the name unchanged
            // when the name is already a rooted path.
            string iconName = System.IO.Path.Combine(dir, name);

            BitmapImage bitmapImg = BitmapImageCreation.CreateNewBitmapImage(iconName);

            return bitmapImg;
        }
    }
}
