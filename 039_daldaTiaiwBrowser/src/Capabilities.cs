/*
 * Holds two drag-and-drop capability flags; both start true and nothing in the class changes them.
 */
namespace daldaTia.iwBrowser
{
    public class Capabilities
    {
        public bool im_tracker_dnd { get; private set; } = true;
        public bool im_tracker_individual_tasks_dnd { get; private set; } = true;

        public Capabilities()
        {
        }
    }
}
