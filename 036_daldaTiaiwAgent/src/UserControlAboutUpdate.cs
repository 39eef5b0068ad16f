using System;
using System.Drawing;
using System.Windows.Forms;

namespace daldaTia.iwAgent
{
    /// <summary>
    /// About-update page: the products of the selected update channel, each with its state
    /// (up to date or can be updated), a back picture and Check for updates.
    /// </summary>
    public class UserControlAboutUpdate : LocalizableUserControlAboutUpdate
    {
        public event EventHandler ButtonCloseClicked;
        public event EventHandler ButtonCheckUpdatesClicked;

        public UserControlAboutUpdate()
        {
            pictureBoxBack.Click += (s, e) => ButtonCloseClicked?.Invoke(this, e);
            buttonCheckUpdates.Click += (s, e) => ButtonCheckUpdatesClicked?.Invoke(this, e);
            listBoxProducts.DrawItem += ListBoxProducts_DrawItem;
            Load += (s, e) => pictureBoxBack.Image = LoadedImages.GetImage(LoadedImages.EWorkImages.Goback);
        }

        /// <summary>
        /// Lists the products of the channel (none when the channel is unknown).
        /// </summary>
        public void SetUpdatedChannel(WUpdateChannel channel)
        {
            listBoxProducts.Items.Clear();
            if (channel?.Products == null)
            {
                return;
            }
            foreach (var product in channel.Products)
            {
                listBoxProducts.Items.Add(product);
            }
        }

        private void ListBoxProducts_DrawItem(object sender, DrawItemEventArgs e)
        {
            e.DrawBackground();
            if (e.Index < 0)
            {
                return;
            }
            var item = listBoxProducts.Items[e.Index];
            var product = item as WUpdatedProductDetail;
            var image = LoadedImages.GetImage(product != null && !product.UpToDate
                ? LoadedImages.EWorkImages.CanUpdate : LoadedImages.EWorkImages.Updated);
            e.Graphics.DrawImage(image, e.Bounds.Left + 4, e.Bounds.Top + (e.Bounds.Height - image.Height) / 2);
            var textBounds = new Rectangle(e.Bounds.Left + image.Width + 10, e.Bounds.Top, e.Bounds.Width - image.Width - 10, e.Bounds.Height);
            TextRenderer.DrawText(e.Graphics, product?.Description ?? item.ToString(), e.Font, textBounds, e.ForeColor,
                TextFormatFlags.Left | TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis);
        }
    }
}
