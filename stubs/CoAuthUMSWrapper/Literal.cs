// Stand-in for the people-picker UI library's texts (CoAuthUMSWrapper.Literal): the cue banner
// of its name/e-mail box.
namespace CoAuthUMSWrapper
{
    public static class Literal
    {
        public const string ResolveEmailAddressHelpText = "Type a name or an e-mail address";
    }
}
