/*
 * Feature checkpoint result that exposes a search form view and a field chooser.
 */
namespace daldaTia.IWInterfaces
{
    public interface IWWorkspaceSearchViewCheckpointResult : IWFeatureCheckpointResult
    {
        IfiwWorkspaceSearchForm View { get; }
        IWPropertiesChooser FieldChooser { get; }
    }
}
