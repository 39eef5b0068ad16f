/*
 * Plain settable pair of batch sizes: destination count and emails per request.
 */
namespace dalveMex
{
    public class BatchSizes
    {
        public int DestinationsCount { get; set; }
        public int EmailsToPickPerRequest { get; set; }
    }
}
