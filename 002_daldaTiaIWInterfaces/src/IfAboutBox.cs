/*
 * About-box form. The caller sets its title, version, connection mode, server, context,
 * application and user text, and it has an Initialize step.
 */
namespace daldaTia.IWInterfaces
{
    public interface IfAboutBox : IfiwForm
    {
        string DialogTitle { get; set; }
        string VersionToDisplay { get; set; }
        string ConnectionModeToDiplay { get; set; }
        IWDaldaTiaServer PreferedServer { get; set; }
        IWContextItems ContextItems { set; }
        string ApplicationName { set; }
        object ApplicationObject { set; }
        string UserInformation { get; set; }
        void Initialize();
    }
}
