using System;

namespace daldaTia.Work.Tools
{
    /// <summary>
    /// IW property names models the contracts or parameters between the host and the browser extensions. All property names are defined as classes
    /// to allow expansion in the future.
    /// </summary>
    public class WPropertyName
    {
        /// <summary>
        /// Default Constructor
        /// </summary>
        public WPropertyName()
        {
        }

        /// <summary>
        /// The base class for all property name definitions.
        /// </summary>
        public abstract class PropertyNameBase
        {
            /// <summary>
            /// Persistence cookie.
            /// </summary>
            private static int _cookie = 1;

            /// <summary>
            /// Use this value to when saving/loading state.
            /// </summary>
            public int InternalValue { get; protected set; }

            /// <summary>
            /// Contains the type expected for values associated with the property name.
            /// </summary>
            public Type ValueType { get; protected set; }

            /// <summary>
            /// Initializes a new instance of the PropertyNameBase class.
            /// </summary>
            protected PropertyNameBase(Type t)
            {
                // Each name gets the next number from a static counter. The counter starts at 1
                // and is pre-incremented, so the first name created gets 2. The numbers depend on
                // the order in which static fields are initialized across the form classes, so
                // adding, removing or reordering fields can shift the values used when saving or
                // loading state. The increment is atomic, so form classes first touched on two
                // threads at once still get distinct numbers.
                InternalValue = System.Threading.Interlocked.Increment(ref _cookie);
                // The value type set here is what ValidateProperty compares against with exact
                // type equality.
                ValueType = t;
            }
        }

        /// <summary>
        /// Defines all the SaveForm specific property name definitions.
        /// </summary>
        public class SaveForm : PropertyNameBase
        {
            /// <summary>
            /// Initializes a new instance of the <see cref="SaveForm"/> class.
            /// </summary>
            protected SaveForm(Type t)
                : base(t)
            {
            }

            /// <summary>
            /// The WSStartingLocation property is used to pass control information for the user interface.
            /// The value represents the initial location the save form displays in the destination panel.
            /// This property is optional and will default to the default location to save which can be
            /// specified by the user in the options of the IW UA (Default Save Location). 
            /// See the page Property Specification: Save Form for more details.
            /// </summary>
            public static readonly SaveForm StartingLocation = new SaveForm(typeof(WStringProperty));

            /// <summary>
            /// The WSStartingProfile is an optional property used to pass control values for the user interface.
            /// The value is a Json string ("WSData prop object format")  that represents the attributes
            /// to be pre-filled in the editable profile fields. The user has ability to change the values.
            /// See the page Property Specification: Save Form for more details.
            /// </summary>
            public static readonly SaveForm StartingProfile = new SaveForm(typeof(WRawJsonProperty));

            /// <summary>
            /// This optional property represents the ID of the document the form was called from.
            /// This property is used when saving from an Outlook attachment as with save from outlook
            /// preview, as in that case you have to create the new document using pretext so that it
            /// has an empty format with the prefilled profile values. See the page Property
            /// Specification: Save Form for more details.
            /// </summary>
            public static readonly SaveForm OriginalDocumentID = new SaveForm(typeof(WStringProperty));

            /// <summary>
            /// This property is the suggested name for the file. Settted as part of init contract.
            /// This proprty is a suggested filename for the file being created. The user will have
            /// an option to modify this filename. See the page Property Specification: Save Form for
            /// more details.
            /// </summary>
            public static readonly SaveForm FileName = new SaveForm(typeof(WStringProperty));

            /// <summary>
            /// This property is the document properties that is passed back to the host application with
            /// the profile values that the user has set in the edit profile fields. The browser extension 
            /// sets this as part of success contract. Note that the valid values could be present even if
            /// the host didn't set them, the browser extensions will add or remove fields before sending
            /// the values back to the host.
            /// </summary>
            public static readonly SaveForm NewDocument = new SaveForm(typeof(WRawJsonProperty));

            /// <summary>
            /// This property is the destination that the user has selected to where they want the file
            /// to be saved at. The browser extensions set this field as result of the success contract.
            /// </summary>
            public static readonly SaveForm SaveLocation = new SaveForm(typeof(WRawJsonProperty));

            /// <summary>
            /// This property is specifically used to control a search only document open experience in the
            /// browser, helps to filter the content browser user interface with a appropriate default search 
            /// results view.
            /// </summary>
            public static readonly SaveForm FolderType = new SaveForm(typeof(WStringProperty));
        }

        /// <summary>
        /// Defines all the OpenForm specific property name definitions.
        /// </summary>
        public class OpenForm : PropertyNameBase
        {
            /// <summary>
            /// Initializes a new instance of the <see cref="OpenForm"/> class.
            /// </summary>
            protected OpenForm(Type t)
                : base(t)
            {
            }

            /// <summary>
            /// This optional property value is the "From" location that the open form will start in.
            /// This is a parameter used to set the initial folder content view that the open form
            /// will show when it initially appears to the User. The user will have to the ability
            /// to change once the open form is displayed to them though. See the page Property
            /// Specification: Open Form for more detail.
            /// </summary>
            public static readonly OpenForm StartingLocation = new OpenForm(typeof(WStringProperty));

            /// <summary>
            /// This property is the array of document pointers that were selected in the open form dialog.
            /// The browser extension sets this as part of success contract. The valid values could be present
            /// even if the host didn't set them, the browser extensions will add or remove fields before
            /// sending the values back to the host
            /// </summary>
            public static readonly OpenForm SelectedDocuments = new OpenForm(typeof(WRawJsonProperty));

            /// <summary>
            /// This property is the Folder information where the selected Documents reside; this is optional,
            /// usually passed back when a search related documents is returned from the IW Server. This property
            /// response from the browser extension to the host.
            /// </summary>
            public static readonly OpenForm SelectedDocumentsParentID = new OpenForm(typeof(WStringProperty));

            /// <summary>
            /// This property is used to determine what action was taken by the user: cancel, select or open.
            /// <see cref="WSelectedAction"/>
            /// </summary>
            public static readonly OpenForm SelectedAction = new OpenForm(typeof(WIntegerProperty));
        }

        /// <summary>
        /// Defines all the NewVersionForm specific property name definitions.
        /// </summary>
        public class NewVersionForm : PropertyNameBase
        {
            /// <summary>
            /// Initializes a new instance of the <see cref="NewVersionForm"/> class.
            /// </summary>
            protected NewVersionForm(Type t)
                : base(t)
            {
            }

            /// <summary>
            /// This is a property used in the case of a new version where the host has to provide the document
            /// identifier for the version. See the page Property Specification: New version form for more details.
            /// </summary>
            public static readonly NewVersionForm OriginalDocumentID = new NewVersionForm(typeof(WStringProperty));

            /// <summary>
            /// This is a profile property of some of the fields you want to show in this form's profile
            /// section. This value is of type JSON string with attribute : value pairs. See the page
            /// Property Specification: New version form for more details.
            /// </summary>
            public static readonly NewVersionForm StartingProfile = new NewVersionForm(typeof(WRawJsonProperty));

            /// <summary>
            /// This property controls additional user interface to be displayed when loaded; determines
            /// what PreText and Post Text is to be displayed. See the page Property Specification:
            /// SendAndFileForm for more detail. Will be expanded with key/values to support PreText
            /// Property Name: New version property call back from browser extensions host control,
            /// passes back the largest version of the new version created with the supplied profile
            /// values. The valid values could be present even if the host didn't set them, the browser
            /// extensions will add or remove fields before sending the values back to the host.
            /// </summary>
            public static readonly NewVersionForm NewVersionDocument = new NewVersionForm(typeof(WRawJsonProperty));
        }

        /// <summary>
        /// Defines all the SendAndFileForm specific property name definitions.
        /// </summary>
        public class SendAndFileForm : PropertyNameBase
        {
            /// <summary>
            /// Initializes a new instance of the <see cref="SendAndFileForm"/> class.
            /// </summary>
            protected SendAndFileForm(Type t)
                : base(t)
            {
            }

            /// <summary>
            /// The option flags are booleans and the location lists are plain strings. OptionRename
            /// is defined here but appears in neither send and file contract shown, so it fails
            /// Contains for both.
            /// </summary>
            public static readonly SendAndFileForm OptionDelete = new SendAndFileForm(typeof(WBooleanProperty));
            public static readonly SendAndFileForm OptionPrint = new SendAndFileForm(typeof(WBooleanProperty));
            public static readonly SendAndFileForm OptionFileAsPrivate = new SendAndFileForm(typeof(WBooleanProperty));
            public static readonly SendAndFileForm OptionCustomOption = new SendAndFileForm(typeof(WBooleanProperty));
            public static readonly SendAndFileForm OptionDocket = new SendAndFileForm(typeof(WBooleanProperty));
            public static readonly SendAndFileForm OptionRename = new SendAndFileForm(typeof(WBooleanProperty));
            public static readonly SendAndFileForm OptionSendFile = new SendAndFileForm(typeof(WBooleanProperty));
            public static readonly SendAndFileForm RecentLocations = new SendAndFileForm(typeof(WStringProperty));
            public static readonly SendAndFileForm SuggestedLocations = new SendAndFileForm(typeof(WStringProperty));
            /// <summary>
            /// used as a Read/Write PROJECT
            /// </summary>
            public static readonly SendAndFileForm FilingDestination = new SendAndFileForm(typeof(WStringProperty));

            /// <summary>
            /// New destination chosen in the dialog box.
            /// </summary>
            public static readonly SendAndFileForm NewFilingDestination = new SendAndFileForm(typeof(WStringProperty));
        }

        /// <summary>
        /// Defines all the InsertAttachmentForm specific property name definitions.
        /// </summary>
        public class InsertAttachmentForm : PropertyNameBase
        {
            /// <summary>
            /// Initializes a new instance of the <see cref="InsertAttachmentForm"/> class.
            /// </summary>
            protected InsertAttachmentForm(Type t)
                : base(t)
            {
            }

            /// <summary>
            /// This optional property value is the "From" location that the open form will start in.
            /// This is a parameter used to set the initial folder content view that the open form
            /// will show when it initially appears to the User. The user will have to the ability
            /// to change once the open form is displayed to them though. See the page Property
            /// Specification: Open Form for more detail.
            /// </summary>
            public static readonly InsertAttachmentForm StartingLocation = new InsertAttachmentForm(typeof(WStringProperty));

            /// <summary>
            /// This property is the array of document pointers that were selected in the open form dialog.
            /// The browser extension sets this as part of success contract. The valid values could be present
            /// even if the host didn't set them, the browser extensions will add or remove fields before
            /// sending the values back to the host
            /// </summary>
            public static readonly InsertAttachmentForm SelectedDocuments = new InsertAttachmentForm(typeof(WRawJsonProperty));

            /// <summary>
            /// This property is the Folder information where the selected Documents reside; this is optional,
            /// usually passed back when a search related documents is returned from the IW Server. This property
            /// response from the browser extension to the host.
            /// </summary>
            public static readonly InsertAttachmentForm SelectedDocumentsParentID = new InsertAttachmentForm(typeof(WStringProperty));


            /// <summary>
            /// This property is used to determine what action was taken by the user: cancel, select or open.
            /// <see cref="WSelectedAction"/>
            /// </summary>
            public static readonly InsertAttachmentForm SelectedAction = new InsertAttachmentForm(typeof(WIntegerProperty));
        }
    }
}
