/*
 * Base for the list comparers. Subclasses set the primary and tie-breaker data types and the sort
 * direction, and DoCompare compares two boxed values by that type, then negates the result for
 * descending order.
 */
using System;

namespace SolleNix.Extension.CoAuthor
{
    public class ListItemComparer
    {
        public enum CompareDataType
        {
            String,
            Integer,
            DateTime
        };

        protected CompareDataType _cType;
        protected CompareDataType _cTypeTieBreaker;
        protected bool _ascend;


        public ListItemComparer()
        {
        }



        protected int DoCompare(object oX, object oY, CompareDataType cType)
        {
            var retVal = 0;

            // A null sorts before any value, and two nulls compare equal.
            if (oX == null) { retVal = (oY == null) ? 0 : -1; }
            else if (oY == null) { retVal = 1; }
            else
            {
                switch (cType)
                {

                    case CompareDataType.Integer:
                        long iAvalue = 0;
                        // A value that fails to parse stays 0, so "abc" and "0" compare equal.
                        long.TryParse(oX.ToString(), out iAvalue);
                        long iBvalue = 0;
                        long.TryParse(oY.ToString(), out iBvalue);

                        if (iAvalue == iBvalue) { retVal = 0; }
                        else if (iAvalue > iBvalue) { retVal = 1; }
                        else { retVal = -1; }

                        break;

                    case CompareDataType.DateTime:
                        // These are direct unboxing casts; a non-DateTime value throws
                        // InvalidCastException.
                        DateTime dAValue = (DateTime)oX;
                        DateTime dBValue = (DateTime)oY;
                        retVal = dAValue.CompareTo(dBValue);
                        break;

                    default:
                        // The comparison is culture-invariant and case-insensitive, so "Smith" and
                        // "SMITH" compare equal.
                        retVal = string.Compare(oX.ToString(), oY.ToString(), StringComparison.InvariantCultureIgnoreCase);
                        break;

                }
            }

            // The negation also covers nulls, so in descending order a null versus a value gives 1
            // instead of -1 and nulls sort last.
            if (!_ascend) retVal = -retVal;

            return retVal;

        }

    }
}
