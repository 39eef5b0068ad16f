/*
 * Contract for listing language keys with captions, reading the default or last-selected key, and
 * storing the user's selection.
 */
namespace daldaTia.IWInterfaces
{
    public interface IWDOLLanguageKeys
    {
        void GetAllValues(out object idolTypes, out object idolCaptions, out string defaultType);
        string GetDefaultKey();
        string GetLastSelectedKey(out string caption);
        void SetSelectedKey(string langKey);
    }
}
