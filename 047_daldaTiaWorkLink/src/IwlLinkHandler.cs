using System;
using daldaTia.IWInterfaces;

namespace daldaTia.Work.Link
{
    /// <summary>
    /// Runs an "iwl:" link given as text: parses it (LinkIwl, protected open by default) and runs
    /// the command it names (ManagedCommand) from the built-in commands.
    /// </summary>
    public class IwlLinkHandler : IwlHandler<string>
    {
        public static Func<IwlLinkHandler> CreateInstance { get; set; } = () => new IwlLinkHandler();

        protected override LinkBase ParseLink(string linkInput)
        {
            LinkBase link = LinkIwl.CreateInstance(true);
            if (!link.Parse(linkInput))
            {
                throw new FormatException("invalid iwl link: " + linkInput);
            }
            return link;
        }

        protected override IWCommand CreateICommand(LinkBase link, string linkInput)
        {
            IWCommand cmd = CreateBuiltInICommand(link.ManagedCommand) as IWCommand;
            if (cmd == null)
            {
                throw new InvalidOperationException("failed to create command " + link.ManagedCommand);
            }
            return cmd;
        }
    }
}
