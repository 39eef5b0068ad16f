// Stand-in for the document client's COM command interfaces (Com.Jaldenex.Worksite.iManExt),
// which the client hosting a command hands in; only the members the co-authoring commands use.
// The client isn't here: commands are started through their managed entry point
// (IfIWorkManagedCommand.Execute) with the context of
// Com.daldaTia.iwCommandUtilities' IWorkContextItems.
namespace Com.Jaldenex.Worksite.iManExt
{
    public enum CommandType { nrStandardCommand = 0, nrMenuCommand = 1, nrSeparatorCommand = 2 }

    /// <summary>The host's context items of a running command.</summary>
    public interface ContextItems { }

    /// <summary>The host's sub command list.</summary>
    public interface Commands { }

    public interface ICommand
    {
        int Accelerator { get; set; }
        object Bitmap { get; set; }
        ContextItems Context { get; }
        string HelpFile { get; set; }
        int HelpID { get; set; }
        string HelpText { get; set; }
        string MenuText { get; set; }
        string Name { get; set; }
        int Options { get; set; }
        int Status { get; set; }
        Commands SubCommands { get; set; }
        string Title { get; set; }
        CommandType Type { get; set; }
        void Initialize(ContextItems ctx);
        void Update();
        void Execute();
    }

    public interface ICommand3 : ICommand
    {
        bool SmallRibbonButton { get; set; }
        object SmallIcon { get; set; }
        object LargeIcon { get; set; }
    }
}
