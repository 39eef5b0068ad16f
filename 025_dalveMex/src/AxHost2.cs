using System;
using System.Drawing;
using stdole;
using Implements = System.Runtime.InteropServices.ClassInterfaceAttribute;
using ClassInterfaceType = System.Runtime.InteropServices.ClassInterfaceType;
using System.Windows.Forms;

namespace dalveMex
{
  /// <summary>
  /// Subclasses AxHost only to reach its protected static GetIPictureDispFromPicture; the private
  /// constructor means it is never instantiated.
  /// </summary>
  public class AxHost2 : AxHost
  {

    private AxHost2() : base(null)
    {
    }

    /// <summary>
    /// Converts an image to a COM picture
    /// </summary>
    /// <param name="image">
    ///  the Image instance
    /// </param>
    /// <returns>
    /// the IPictureDisp corresponding to the input image
    /// </returns>
    public static IPictureDisp Convert(Image image)
    {
      // Produces a COM IPictureDisp, for example for Office ribbon images.
      return (IPictureDisp)AxHost.GetIPictureDispFromPicture(image);
    }
  }
}
