using System.IO;
using System.Security.AccessControl;
using System.Security.Principal;

namespace daldaTia.Utilities
{
    public class WorkDirectorySecurity : IfIWorkDirectorySecurity
    {

        public DirectorySecurity DirSecurity { get; set; }

        public WorkDirectorySecurity(string path)
        {
            if (!string.IsNullOrEmpty(path))
            {
                DirSecurity = Directory.GetAccessControl(path);
            }
        }

        public AuthorizationRuleCollection GetAccessRules(bool includeExplicit, bool includeInherited)
        {
            // Each rule names its identity as a SID rather than an account name.
            return DirSecurity.GetAccessRules(includeExplicit, includeInherited, typeof(SecurityIdentifier));
        }
    }
}
