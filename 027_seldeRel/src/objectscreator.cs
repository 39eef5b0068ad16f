/*
 * Replaceable static factories for MAPI objects and document-server commands. Each field is a Func
 * that callers invoke instead of constructing the type directly, so assigning a different Func
 * changes what every later call produces. The two MAPI factories create objects through
 * dalveMex.MAPIObjects.New with a name and a loader delegate. The command factories return a new
 * instance on each call.
 */
using System;
using Interop.MIVONOR;
using daldaTia.IWInterfaces;
using daldaTia.iwObjects;
using daldaTia.iwCommands;
using daldaTia.Utilities;

namespace seldeRel
{
  /// <summary>
  /// This Class was introduced to cater unit test cases
  /// </summary>
  public class ObjectsCreator
  {

    public static Func<MAPIExMessage> CreateMAPIExMessage = () => (MAPIExMessage)dalveMex.MAPIObjects.New("Message", MAPILoader.New_MAPIExMessage);

    public static Func<MAPIExSession> CreateMAPISession = () => (MAPIExSession)dalveMex.MAPIObjects.New("Session", MAPILoader.New_MAPIExSession);

    public static Func<IWContextItems> CreateWContextItems = () => new WContextItems();

    public static Func<IWCommand> CreateImportCmd = () => new WEmailImportCmd();

    public static Func<IWCommand> CreateDocImportCmd = () => new WDocImportCmd();

    public static Func<IWCommand> CreateNewVersionCmd = () => new WNewVersionCmd();

    public static Func<IWCommand> CreateFileOpenCmd = () => new WFileOpenCmd();

    public static Func<IWCommand> CreateFileSaveCmd = () => new WFileSaveCmd();

    public static Func<IWCommand> CreateRemoveSmartDocumentTagCmd = () => new WRemoveSmartDocumentTagCmd();

    public static Func<IWCommand> CreateUpdateFooterCmd = () => new WUpdateFooterCmd();

    public static MAPIExMessage SafeCreateMAPIExMessage()
    {
      MAPIExMessage oMessage = null;

      //try to retrieve MAPIExMessage object
      try
      {
        // Goes through the replaceable CreateMAPIExMessage field, so a substituted factory is
        // honoured. A failure is logged and null is returned.
        oMessage = CreateMAPIExMessage();
      }
      catch (Exception e)
      {
        Log.PublishException(ExceptionType.ERR_CATCH, e, e.Message);
      }

      return oMessage;
    }
  }
}
