namespace daldaTia.IWInterfaces
{
    /// <summary>
    /// Visio document, told apart from the other office documents by this type.
    /// </summary>
    public interface IWVisioDocument
    {
    }
}
