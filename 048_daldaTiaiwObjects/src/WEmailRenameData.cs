/*
 * Holds one renameable item by ID. InitialValue and CurrentValue both start as the constructor
 * value, so comparing them shows whether it changed.
 */
using daldaTia.IWInterfaces;

namespace daldaTia.iwObjects
{
    public class WEmailRenameData : IWEmailRenameData
    {
        public WEmailRenameData(string id, string value)
        {
            this.ID = id;
            this.InitialValue = value;
            this.CurrentValue = value;
        }
        public string ID { get; set; }
        public string InitialValue { get; set; }
        public string CurrentValue { get; set; }
    }
}
