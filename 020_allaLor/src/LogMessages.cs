/*
 * Message texts for the update manager's log, most of them format templates whose numbered
 * placeholders are filled with string.Format by the callers. The service, the updater launcher and
 * the registry writer pick from these by name. Entries without placeholders are logged as they
 * stand. Entries with placeholders must get at least as many arguments as the highest index plus
 * one, or string.Format throws a FormatException at the logging call instead of producing a line.
 */
namespace allaLor
{
  static class LogMessages
  {
    public const string CHECK_FOR_UPDATE_DUE = "A check for an update is due.";
    /// <summary>
    /// The embedded carriage return and line feed make the exception text and its stack trace land
    /// on separate lines of one log entry.
    /// </summary>
    public const string FATAL_EXCEPTION = "Fatal exception: {0}\r\nstack trace:\r\n{1}";
    public const string MANUAL_UPDATE_SELECTED = "A manual update has been selected.";
    public const string MARK_FILE_NOT_ERASED = "The update could not proceed because the mark file could not be erased.";
    public const string CHECK_FOR_UPDATE_CHANNELS = "A check for an updated list of channels is being performed.";
    public const string UPDATE_SHOULD_BE_INSTALLED = "An install_update.xml file is indicating that an update should be installed.";
    /// <summary>
    /// Takes three arguments in order: the file path, the exception type and the exception message.
    /// </summary>
    public const string CANT_READ_CONFIGURATION_FILE = "The configuration file at '{0}' could not be read due to the exception '{1}' with the message '{2}'.";
    public const string NO_CONFIGURATION_GIVEN = "No configuration was given, so Update Manager is proceeding with a default configuration";
    public const string CONFIGURATION_NOT_LOADED = "The configuration could not be loaded into an XML document; the exception '{0}' was raised with a message of '{1}'.";
    public const string CONFIGURATION_NOT_LOADED_DEFAULTS = "Because the configuration could not be loaded, a default configuration is being used.";
    public const string SETTING_NOT_FOUND = "The setting {0} was not found.";
    public const string SETTING_EMPTY = "The setting {0} was empty";
    public const string UNEXPECTED_CONFIGURATION_ERROR = "An unexpected error occurred when trying to retrieve the setting '{0}'.  An exception of type '{1}' was raised, containing the message '{2}'.";
    /// <summary>
    /// Takes the setting path, the file name and the raw text that failed to parse, in that order.
    /// </summary>
    public const string COULD_NOT_PARSE_INTEGER_SETTING = "The setting at '{0}' in the file '{1}' containing '{2}' could not be parsed as an integer.";
    /// <summary>
    /// Filled with the updater path and the space-joined argument list, for example
    /// "check_for_update 2 /NOFOCUS".
    /// </summary>
    public const string UPDATER_INSTATED = "The updater at '{0}' with arguments '{1}' has been instated.";
    public const string UPDATER_NOT_INSTATED = "The updater at '{0}' with arguments '{1}' has not been instated.";
    /// <summary>
    /// Same first two arguments as the entry above, followed by the exception's short type name and
    /// its message.
    /// </summary>
    public const string UPDATER_NOT_INSTATED_EXCEPTION = "The updater at '{0}' with arguments '{1}' has not been instated because an exception of type '{2}' was thrown, reporting the message '{3}'.";
    /// <summary>
    /// The first argument is the auto-download flag as a Boolean and the second is the channel id,
    /// both taken from the settings-changed message.
    /// </summary>
    public const string UPDATE_MANAGER_SETTINGS_CHANGED = "The settings for the update manager have changed.  The auto-update setting is now '{0}' and the update channel is '{1}'.";
    /// <summary>
    /// The argument order is exception type, message, registry value name, key path and the value
    /// being written; the registry writer passes them in exactly this order.
    /// </summary>
    public const string ERROR_WRITING_REGISTRY_SETTING = "An exception of type '{0}' with the message '{1}' was thrown while attempting to write the '{2}' registry setting at the key '{3}' to the value '{4}'.";
    /// <summary>
    /// Uses the same three arguments as the integer-parse entry: setting path, file name and raw
    /// text.
    /// </summary>
    public const string BOOLEAN_VALUE_CANT_BE_TRANSLATED = "The setting at '{0}' in the file '{1}' containing '{2}' could not be parsed as an Boolean value.";
    public const string SECONDARY_CONFIGURATION_FILE_FOUND = "A secondary configuration file was found at '{0}'.";
    public const string CONFIGURATION_FILE_COULD_NOT_BE_READ_NULL = "A configuration file could not be read.";
    public const string CONFIGURATION_FILE_COULD_NOT_BE_READ_PATH = "The configuration file at '{0}' could not be read.";
    public const string CONFIGURATION_FILE_BLANK_OR_EMPTY = "The primary configuration file at '{0}' was blank or empty.";
    public const string DEFAULT_INTERVAL = "No update interval was specified in the primary and secondary configuration files; the default interval of '{0}' will be used.";
    public const string DEFAULT_UPDATER_LOCATION = "No updater location was specified in the primary and secondary configuration files; the default location of '{0}' will be used.";
    public const string NO_PRIMARY_CONFIGURATION_FILE = "No primary configuration file was found at '{0}'.";
    public const string CONFIGURATION_DIRECTORY_CANNOT_BE_WATCHED_EXCEPTION = "The configuration directory '{0}' cannot be watched because an exception of type {1} with the message '{2}' was thrown.";
    public const string CONFIGURATION_LOADED = "The configuration has been loaded.";
    /// <summary>
    /// Renders as "name = value" so a setting's current value can be shown in one short line.
    /// </summary>
    public const string DISPLAY_AUTOUPDATEENABLED_SETTING = "autoUpdateEnabled = {0}";
    public const string DISPLAY_CHECKFORUPDATEINTERVALSECONDS = "checkForUpdateIntervalSeconds = {0}";
    public const string WATCHING_FILE_SYSTEM = "The directory '{0}' is being monitored for configuration file changes.";
    public const string LOAD_CONFIGURATION_ERROR = "An exception of type {0} with the message '{1}' was thrown while trying to load the configuration; a default configuration is being used.";
    public const string CONFIGURATION_DIRECTORY_CANNOT_BE_WATCHED_DOES_NOT_EXIST = "The configuration directory at '{0}' cannot be monitored because it does not exist.";
    public const string WAITING_FOR_PROCESS = "Update Manager Service is waiting for a process to exit.";
    /// <summary>
    /// The placeholder receives the wait result index.
    /// </summary>
    public const string FINISHED_WAITING_FOR_PROCESS = "Update Manager Service has finished waiting for a process to exit; the event index is {0}.";
    public const string ABORT_FORCED_CHECK_FOR_UPDATE_AUTOUPDATE_DISABLED = "ignore forced check for update, reason: auto-update is disabled";
    public const string ABORT_FORCED_CHECK_FOR_UPDATE_MUTLI_SESSIONS = "ignore forced check for update, reason: more than one user logged on to the system";
    public const string ABORT_FORCED_CHECK_FOR_UPDATE_WORK_AGENT_RUNNING = "ignore forced check for update, reason: work agent is running";
    public const string CHECK_FOR_UPDATE_REQUESTED = "A check for an update is requested.";
    /// <summary>
    /// Filled with the updater's process name without extension and the number of instances killed
    /// in one pass.
    /// </summary>
    public const string KILL_HANGING_PROCESS = "killed hanging process '{0}', count: {1}";
  }
}
