/*
 * Maps a Word header/footer index to the seek view of the matching footer, so callers can move the
 * view to a section's primary, first-page or even-page footer.
 */
using WdHeaderFooterIndex = Microsoft.Office.Interop.Word.WdHeaderFooterIndex;

namespace daldaTia.Work.Integration.Objects
{

    public static class WdHeaderFooterIndexExtensions
    {
        /// <summary>
        /// Convert <see cref="WdHeaderFooterIndex" /> to equivalent <see cref="Microsoft.Office.Interop.Word.WdSeekView"/>
        /// </summary>
        public static Microsoft.Office.Interop.Word.WdSeekView ToSeekView(this WdHeaderFooterIndex footerIndex)
        {
            switch (footerIndex)
            {
                // Every mapped index yields a footer view, never a header view.
                case WdHeaderFooterIndex.wdHeaderFooterPrimary:
                    return Microsoft.Office.Interop.Word.WdSeekView.wdSeekPrimaryFooter;

                case WdHeaderFooterIndex.wdHeaderFooterFirstPage:
                    return Microsoft.Office.Interop.Word.WdSeekView.wdSeekFirstPageFooter;

                case WdHeaderFooterIndex.wdHeaderFooterEvenPages:
                    return Microsoft.Office.Interop.Word.WdSeekView.wdSeekEvenPagesFooter;

                // Any index without a case here falls back to the main document view.
                default:
                    return Microsoft.Office.Interop.Word.WdSeekView.wdSeekMainDocument;

            }

        }
    }
}
