/*
 * Two serializable exception types that turn a small error enum into a fixed English message and
 * an HResult. The HResult is a base value plus the enum's integer value. Enum members are numbered
 * from 0 in declaration order, so reordering them changes the HResult codes.
 */
using System;


namespace daldaTia.iwObjects
{
    [Serializable()]
    public class CollectionException : Exception
    {
        public const uint c_Base_Exception = 2147746560u;

        public CollectionException(CollectionErrors err)
            : base(CollectionErrorToString(err))
        {
            // Example: CollectionReadOnly is 2, giving an HResult of 0x80040202; unchecked lets
            // the cast keep the high bit as a negative int.
            this.HResult = unchecked((int)0x80040200) + (int)err;
        }

        private static string CollectionErrorToString(CollectionException.CollectionErrors err)
        {
            string msg = "Collection exception: ";
            switch (err)
            {
                case CollectionErrors.ObjectAlreadyExists:
                    return msg + "Object already exists in collection";
                case CollectionErrors.ObjectDoesNotExist:
                    return msg + "Object does not exist in collection";
                case CollectionErrors.CollectionReadOnly:
                    return msg + "Collection is read-only";
                case CollectionErrors.CollectionHasTooMany:
                    return msg + "Collection has too many elements";
                case CollectionErrors.CollectionHasTooFew:
                    return msg + "Collection has too few elements";
                // Reached only by integers cast to the enum that match no member.
                default:
                    return msg + "Unknown exception value";
            }
        }

        public enum CollectionErrors : int
        {
            ObjectAlreadyExists,
            ObjectDoesNotExist,
            CollectionReadOnly,
            CollectionHasTooMany,
            CollectionHasTooFew
        }


    }

    [Serializable()]
    public class RangeException : Exception
    {
        public const long c_Base_Exception = 2147746048L;

        public RangeException(RangeErrors err)
            : base(RangeErrorToString(err))
        {
            // The sum is computed as a long and then truncated to an int without an overflow
            // check; NotFound adds 2 to the base.
            this.HResult = unchecked((int)(c_Base_Exception + (int)err));
        }

        private static string RangeErrorToString(RangeException.RangeErrors err)
        {
            string msg = "Range exception: ";
            switch (err)
            {
                case RangeErrors.IndexOutOfRange:
                    return msg + "Index out of range";
                case RangeErrors.IndexTypeUnknown:
                    return msg + "Index of unknown type";
                case RangeErrors.NotFound:
                    return msg + "Item not found";
                default:
                    return msg + "Unknown exception value";
            }
        }

        /// <summary>
        /// Values are 0, 1 and 2 in this declaration order, which differs from the switch order
        /// above; only these values affect the HResult.
        /// </summary>
        public enum RangeErrors : int
        {
            IndexTypeUnknown,
            IndexOutOfRange,
            NotFound
        }


    }
}
