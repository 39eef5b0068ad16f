/*
 * Declares a single-method contract whose implementers receive an IWDaldaTiaServer through Load.
 */
namespace daldaTia.IWInterfaces
{
    public interface IWFilePickerPreloader
    {
        void Load(IWDaldaTiaServer server);
    }
}
