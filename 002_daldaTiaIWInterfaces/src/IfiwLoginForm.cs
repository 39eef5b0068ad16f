/*
 * Declares the login form contract: the server address and whether it is shown, the login type and
 * a server list. It also has setters for error text, button text and hint text. Several members
 * can only be set.
 */
using System.Collections.Generic;

namespace daldaTia.IWInterfaces
{
    public interface IfiwLoginForm : IfiwForm
    {
        string BaseWebAddress { get; set; }
        bool BaseWebAddressVisible { set; }
        string SetLoginErrorInfo { set; }
        IWEnumLoginType LoginType { get; set; }
        List<string> Serverlist { get; set; }

        void HideWarningImage();
        void SetLoginButtonText(string text);
        void SetWebAddressHintText(string text);
    }
}
