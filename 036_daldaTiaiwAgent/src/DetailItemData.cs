/*
 * Holds the values needed to render and act on one detail row: a link, its display text and
 * tooltip, a file path, flags for open, upload and unlock, and an unlock caption.
 */
namespace daldaTia.iwAgent
{
    public class DetailItemData
    {
        public string Link { get; set; }
        public string Text { get; set; }
        public string Tooltip { get; set; }
        public string FilePath { get; set; }
        public bool CanOpen { get; set; }
        public bool CanUpload { get; set; }
        public bool CanUnlock { get; set; }
        public string UnlockCaption { get; set; }
    }
}
