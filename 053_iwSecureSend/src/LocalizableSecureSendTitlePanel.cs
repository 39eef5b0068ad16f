/*
 * A header strip with a title label and a logo. The designer setup runs through FormUtils with the
 * resource culture, and then the text color and image are applied.
 */
using System.Windows.Forms;

namespace iwSecureSend
{
    public partial class LocalizableSecureSendTitlePanel : UserControl
    {
        public LocalizableSecureSendTitlePanel() : base()
        {
            daldaTia.Utilities.FormUtils.InitializeComponent(Properties.Resources.Culture, () => InitializeComponent());
            labelSecureSendTitle.ForeColor = ColorConstants.PrimaryText;
            // The logo is a bitmap built from the handle of the icon resource.
            pictureBoxCompanyLogo.Image = System.Drawing.Bitmap.FromHicon(Properties.Resources.ICON_SECURE_MESSAGE.Handle);
        }
    }
}
