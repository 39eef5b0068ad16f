/*
 * Sorts documents by profile attribute and OneDrive file versions by editor or edit date. Each
 * constructor picks a primary key and a tie-breaker key and maps each to a compare data type.
 * Compare uses the tie-breaker only when the primary key gives equality. The type-specific
 * comparison and the descending flip happen in the base DoCompare, so both keys follow the same
 * direction.
 */
using daldaTia.Utilities;
using imProfileAttributeID = daldaTia.IWInterfaces.WSProfileAttributeID;
using Com.Jaldenex.WorkSite.daldaTia;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace SolleNix.Extension.CoAuthor
{
    public class DocumentListItemComparer : ListItemComparer, IComparer<IfIWorkDocument>
    {

        private readonly imProfileAttributeID _sortID;
        private readonly imProfileAttributeID _sortIDTieBreaker;

        /// <summary>
        /// The direction goes into the base field that DoCompare reads.
        /// </summary>
        public DocumentListItemComparer(imProfileAttributeID sortAttrID, bool ascend) : base()
        {
            _ascend = ascend;
            _sortID = sortAttrID;
            _sortIDTieBreaker = GetTiebreaker(sortAttrID);

            _cType = GetCompareDataType(_sortID);
            _cTypeTieBreaker = GetCompareDataType(_sortIDTieBreaker);
        }


        /// <summary>
        /// Edit and checkout dates compare as DateTime, size as a parsed integer, and every other
        /// attribute as a case-insensitive string.
        /// </summary>
        private CompareDataType GetCompareDataType(imProfileAttributeID sortID)
        {
            switch (sortID)
            {
                case imProfileAttributeID.imProfileEditDate:
                case imProfileAttributeID.imProfileCheckoutWhen:
                    return CompareDataType.DateTime;

                case imProfileAttributeID.imProfileSize:
                    return CompareDataType.Integer;

                default:
                    return CompareDataType.String;
            }
        }





        /// <summary>
        /// This is an explicit interface implementation, so it is reachable only through an
        /// IComparer&lt;IfIWorkDocument&gt; reference, for example when passed to a List sort.
        /// </summary>
        int IComparer<IfIWorkDocument>.Compare(IfIWorkDocument x, IfIWorkDocument y)
        {

            int iRetVal = CompareBy(x, y, _sortID, _cType);

            if (iRetVal == 0)
            {
                iRetVal = CompareBy(x, y, _sortIDTieBreaker, _cTypeTieBreaker);
            }

            return iRetVal;
        }
        

        /// <summary>
        /// Sorting by description breaks ties on checkout time; any other key breaks ties on
        /// description.
        /// </summary>
        private imProfileAttributeID GetTiebreaker(imProfileAttributeID sortID)
        {
            if (sortID == imProfileAttributeID.imProfileDescription)
                return imProfileAttributeID.imProfileCheckoutWhen;

            return imProfileAttributeID.imProfileDescription;
        }



        /// <summary>
        /// The attribute id is passed as an int. Under the DateTime data type, DoCompare casts
        /// these boxed values directly, so date attributes must yield DateTime values or the cast
        /// throws.
        /// </summary>
        private int CompareBy(IfIWorkDocument x, IfIWorkDocument y, imProfileAttributeID sortID, CompareDataType cType)
        {
            object oX = x.GetProfileValueByID((int)sortID);
            object oY = y.GetProfileValueByID((int)sortID);

            return base.DoCompare(oX, oY, cType);
        }


    }



    public class RevisionListItemComparer : ListItemComparer, IComparer<OneDriveFileVersion>
    {

        private readonly CoAuthorWorklistUxForm.SortBy _sortID;
        private readonly CoAuthorWorklistUxForm.SortBy _sortIDTieBreaker;
        public RevisionListItemComparer(CoAuthorWorklistUxForm.SortBy sortBy, bool ascend) : base()
        {
            _ascend = ascend;
            _sortID = sortBy;
            _sortIDTieBreaker = GetTieBreaker(sortBy);
            _cType = GetCompareDataType(_sortID);
            _cTypeTieBreaker = GetCompareDataType(_sortIDTieBreaker);
        }
        /// <summary>
        /// Only the edit-date key compares as DateTime; every other key compares as a string.
        /// </summary>
        private CompareDataType GetCompareDataType(CoAuthorWorklistUxForm.SortBy sortID)
        {
            if (sortID == CoAuthorWorklistUxForm.SortBy.RevisionEditDate) 
                return CompareDataType.DateTime;

            return CompareDataType.String;
        }

        int IComparer<OneDriveFileVersion>.Compare(OneDriveFileVersion x, OneDriveFileVersion y)
        {
            var iRetVal = CompareBy(x, y, _sortID, _cType);

            if (iRetVal == 0)
            {
                iRetVal = CompareBy(x, y, _sortIDTieBreaker, _cTypeTieBreaker);
            }

            return iRetVal;
        }
        /// <summary>
        /// Sorting by editor breaks ties on edit date; any other key breaks ties on editor.
        /// </summary>
        private CoAuthorWorklistUxForm.SortBy GetTieBreaker(CoAuthorWorklistUxForm.SortBy sortID)
        {
            if (sortID == CoAuthorWorklistUxForm.SortBy.RevisionEditor)
                return CoAuthorWorklistUxForm.SortBy.RevisionEditDate;

            return CoAuthorWorklistUxForm.SortBy.RevisionEditor;
        }

        private int CompareBy(OneDriveFileVersion x, OneDriveFileVersion y, CoAuthorWorklistUxForm.SortBy sortID, CompareDataType cType)
        {
            object oX = null;
            object oY = null;

            // Any key other than RevisionEditor reads the Created time, so only these two keys
            // behave differently.
            if (sortID == CoAuthorWorklistUxForm.SortBy.RevisionEditor)
            {
                oX = x.Creator.DisplayName;
                oY = y.Creator.DisplayName;
            }
            else
            {
                oX = x.Created;
                oY = y.Created;
            }

            return base.DoCompare(oX, oY, cType);
        }
        


    }

}
