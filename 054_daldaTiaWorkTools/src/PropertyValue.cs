using System;

namespace daldaTia.Work.Tools
{
    /// <summary>
    /// Base class for all value object types. Defined as a base class to allow for expansion
    /// in the future.
    /// </summary>
    public abstract class WPropertyValue
    {
    }

    /// <summary>
    /// Defines the native value type for Strings for the browser extensions. This type is used
    /// to allow the right value type with the propname.
    /// </summary>
    public class WStringProperty : WPropertyValue
    {
        /// <summary>
        /// Gets the property's value.
        /// </summary>
        public String Value { get; set; }

        /// <summary>
        /// Initializes a new instance of the WStringProperty class.
        /// </summary>
        public WStringProperty(String value)
        {
            // The value is stored as given, and null is allowed; nothing here validates it.
            Value = value;
        }
    }

    /// <summary>
    /// Defines the native value type for Floats (32-bit floating point) for the browser extensions.
    /// This type is used to allow the right value type with the propname.
    /// </summary>
    public class WFloatProperty : WPropertyValue
    {
        /// <summary>
        /// Gets or sets the value.
        /// </summary>
        public float Value { get; set; }

        /// <summary>
        /// Initializes a new instance of the WFloatProperty class.
        /// </summary>
        public WFloatProperty(float value)
        {
            // The value is a single precision float, so digits beyond about 7 significant figures
            // are lost on assignment.
            Value = value;
        }
    }

    /// <summary>
    /// Defines the native value type for Integers (32-bit signed integers 'int') for the browser extensions.
    /// This type is used to allow the right value type with the propname.
    /// </summary>
    public class WIntegerProperty : WPropertyValue
    {
        /// <summary>
        /// Gets or sets the value.
        /// </summary>
        public int Value { get; set; }

        /// <summary>
        /// Initializes a new instance of the WIntegerProperty class.
        /// </summary>
        public WIntegerProperty(int value)
        {
            // The value is a 32 bit int. SelectedAction names carry this type.
            Value = value;
        }
    }

    /// <summary>
    /// Defines the native value type for DateTime for the browser extensions.
    /// This type is used to allow the right value type with the propname.
    /// </summary>
    public class WDateTimeProperty : WPropertyValue
    {
        /// <summary>
        /// Gets or sets the value
        /// </summary>
        public DateTime Value { get; set; }

        /// <summary>
        /// Initializes a new instance of the WDateTimeProperty class.
        /// </summary>
        public WDateTimeProperty(DateTime value)
        {
            // DateTime.Kind is stored unchanged, so local and UTC values are kept apart only by
            // their Kind.
            Value = value;
        }
    }

    /// <summary>
    /// Defines the native value type for Booleans for the browser extensions.
    /// This type is used to allow the right value type with the propname.
    /// </summary>
    public class WBooleanProperty : WPropertyValue
    {
        /// <summary>
        /// Gets or sets the value.
        /// </summary>
        public bool Value { get; set; }

        /// <summary>
        /// Initializes a new instance of the WBooleanProperty class.
        /// </summary>
        public WBooleanProperty(bool value)
        {
            // Send and file option names expect this type.
            Value = value;
        }
    }

    /// <summary>
    /// Defines the native value type for Binary for the browser extensions.
    /// This type is used to allow the right value type with the propname.
    /// </summary>
    public class WArrayProperty : WPropertyValue
    {
        /// <summary>
        /// Gets or sets the value.
        /// </summary>
        public object[] Value { get; set; }

        /// <summary>
        /// Initializes a new instance of the WArrayProperty class.
        /// </summary>
        public WArrayProperty(object[] value)
        {
            // The array reference is stored as given, not copied, so later changes made through
            // the caller's array are visible here.
            Value = value;
        }
    }

    /// <summary>
    /// Defines the native value type for TimeSpans for the browser extensions.
    /// This type is used to allow the right value type with the propname.
    /// </summary>
    public class WTimeSpanProperty : WPropertyValue
    {
        /// <summary>
        /// Gets or sets the value.
        /// </summary>
        public TimeSpan Value { get; set; }

        /// <summary>
        /// Initializes a new instance of the WTimeSpanProperty class.
        /// </summary>
        public WTimeSpanProperty(TimeSpan value)
        {
            // TimeSpan can be negative and is stored unchanged.
            Value = value;
        }
    }

    /// <summary>
    /// Defines the native value type for Json strings for the browser extensions.
    /// These types have special significance in the communication with the browser extensions as they are marshalled differently
    /// (the json objects are NOT escaped)
    /// This type is used to allow the right value type with the propname.
    /// </summary>
    public class WRawJsonProperty : WPropertyValue
    {
        /// <summary>
        /// Gets or sets the value.
        /// </summary>
        public String Value { get; set; }

        /// <summary>
        /// Initializes a new instance of the WRawJsonProperty class.
        /// </summary>
        public WRawJsonProperty(string value)
        {
            // This holds the same string data as WStringProperty, but it is a separate type so
            // that ValidateProperty can tell JSON payloads from plain strings. Names typed for one
            // reject the other.
            Value = value;
        }
    }

    /// <summary>
    /// Defines the native value type for Guid for the browser extensions.
    /// This type is used to allow the right value type with the propname.
    /// </summary>
    public class WGuidProperty : WPropertyValue
    {
        /// <summary>
        /// Gets or sets the value.
        /// </summary>
        public Guid Value { get; set; }

        /// <summary>
        /// Initializes a new instance of the WGuidProperty class.
        /// </summary>
        public WGuidProperty(Guid value)
        {
            // Guid.Empty is accepted like any other value.
            Value = value;
        }
    }

    /// <summary>
    /// Defines the native value type for System.Uri for the browser extensions.
    /// This type is used to allow the right value type with the propname.
    /// </summary>
    public class WUriProperty : WPropertyValue
    {
        /// <summary>
        /// Gets or sets the value.
        /// </summary>
        public Uri Value { get; set; }

        /// <summary>
        /// Initializes a new instance of the WUriProperty class.
        /// </summary>
        public WUriProperty(Uri value)
        {
            // The Uri is stored as given; a null or relative Uri is not rejected.
            Value = value;
        }
    }
}
