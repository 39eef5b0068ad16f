// Stand-in for the rest of the document client's COM object model (Com.Jaldenex.WorkSite.daldaTia)
// that the declarations beside this file name: the types only, as the client that implements
// them isn't here. The co-authoring commands reach documents through
// Com.daldaTia.iwCommandUtilities' IWorkDocument instead.
namespace Com.Jaldenex.WorkSite.daldaTia
{
    public enum imObjectType { imTypeDocument = 0, imTypeFolder = 1, imTypeWorkspace = 2, imTypeContentShortcut = 3 }

    public enum imDatabaseOperation { imDatabaseOperationNone = 0 }

    public enum imNOSType { imNOSTypeNone = 0 }

    public enum imSearchAttributeType { imSearchAttributeTypeNone = 0 }

    public interface IManContent : IManObject { }

    public interface IManDocument : IManContent { }

    public interface IManFolder : IManObject { }

    public interface IManUsers : IManObject { }

    public interface IManSessions : IManObject { }

    public interface IManProfileSearchParameters : IManObject { }
}
