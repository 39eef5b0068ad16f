namespace daldaTia.iwObjects
{
    /// <summary>
    /// The forms' tab-reachable label: the add-in extension's CustomLabel under this namespace.
    /// </summary>
    public class CustomLabel : Com.daldaTia.iwAddinExtension.CustomLabel
    {
    }
}
