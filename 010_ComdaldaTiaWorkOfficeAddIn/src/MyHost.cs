using System;
using System.Drawing;
using System.Windows.Forms;

using stdole;

namespace Com.daldaTia.WorkOfficeAddIn
{
    /// <summary>
    /// This class purpose is to make life a little easier (see below). Because 
    /// the authors of the .net framework made to class functions protected, we 
    /// have to override the class.Then
    /// as a bonus, we can add functionality to the class!(I've put two overloads 
    /// of the 
    /// Convert function below.)This is a common pattern found all over the wild.
    ///  Sure, the classes Microsoft craft are perfect, but they will never be 
    /// perfect for 
    /// you and me. The fix for this problem is to derive a new class which is 
    /// modified by
    /// you to suit your needs.The handling of protected variables problem is 
    /// solved,and it looks
    /// like you're ready to start writting rocket science. 
    /// The other reason we're using this new class is 
    /// convenience. 
    /// We can put all the needed silly message loops, fake windows and 
    /// application 
    /// "pumping" in one place.We can use this pattern over and over.
    /// </summary>
    public class MyHost : AxHost
    {
        /// <summary>
        /// AxHost requires a CLSID string; null is passed since the class is used only for the
        /// protected static picture conversion helpers.
        /// </summary>
        public MyHost() :
            base(null) //we also have to pass in a null.
        {
        }

        //Our first overload converts to a IPictureDISP.
        /// <summary>
        /// Provided image converted to IPictureDisp
        /// </summary>
        /// <param name="image">Image</param>
        /// <returns>IPictureDisp</returns>
        public static stdole.IPictureDisp Convert(Image image)
        {
            if (image == null)
                return null;
            // GetIPictureDispFromPicture is a protected AxHost member, which is why this class
            // derives from AxHost.
            return (stdole.IPictureDisp)GetIPictureDispFromPicture(image);
        }

        public static stdole.IPictureDisp Convert(Image image, bool fixDpi)
        {
            if (image == null)
                return null;

            if (!fixDpi)
            {
                return Convert(image);
            }

            // The icon height serves as the DPI reference, with 32 treated as 100%; at 150% the
            // icon is 48, so a 48x48 image becomes 32x32.
            int currentDpi = System.Windows.Forms.SystemInformation.IconSize.Height;
            int width = image.Width * 32 / currentDpi;
            int height = image.Height * 32 / currentDpi;
            // The resized bitmap is not disposed here because it is converted and handed out.
            Bitmap resized = new Bitmap(width, height);
            using (Graphics graphics = System.Drawing.Graphics.FromImage(resized))
            {
                graphics.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.High;
                graphics.DrawImage(image, 0, 0, width, height);
            }
            return (stdole.IPictureDisp)GetIPictureDispFromPicture(resized);
        }

    }
}
