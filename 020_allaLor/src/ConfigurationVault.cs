using System;
using System.IO;
using System.Xml;
using daldaTiaStayExecCommon;

namespace allaLor
{
  /// <summary>
  /// The service's settings at one moment.
  /// </summary>
  class Configuration
  {
    public bool AutoUpdateEnabled { get; set; }
    public int CheckForUpdateIntervalSeconds { get; set; }
    public string DaldaTiaUpdaterFullPath { get; set; }
  }

  /// <summary>
  /// Reads the service's settings from UpdateManager.xml in the machine-wide data folder
  /// (root element with autoUpdateEnabled, checkForUpdateIntervalSeconds, updaterLocation), each
  /// time a snapshot is taken, so that a changed file takes effect at once; missing settings take
  /// their defaults.
  /// </summary>
  class ConfigurationVault
  {
    public const string CONFIGURATION_FILE_NAME = "UpdateManager.xml";
    const int DEFAULT_INTERVAL_SECONDS = 4 * 60 * 60;
    const string DEFAULT_UPDATER_FILE_NAME = "daldaTiaUpdater.exe";

    public static string ConfigurationFileFullPath
    {
      get { return Path.Combine(MarkAccess.DataFolder, CONFIGURATION_FILE_NAME); }
    }

    public Configuration TakeConfigurationSnapshot()
    {
      var configuration = new Configuration
      {
        AutoUpdateEnabled = true,
        CheckForUpdateIntervalSeconds = DEFAULT_INTERVAL_SECONDS,
        DaldaTiaUpdaterFullPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, DEFAULT_UPDATER_FILE_NAME),
      };

      XmlDocument document = Load(ConfigurationFileFullPath);
      if (document == null)
      {
        Log.Debug(LogMessages.NO_CONFIGURATION_GIVEN);
        return configuration;
      }

      string autoUpdateEnabled = Read(document, "autoUpdateEnabled");
      if (autoUpdateEnabled != null)
      {
        bool value;
        if (bool.TryParse(autoUpdateEnabled, out value))
          configuration.AutoUpdateEnabled = value;
        else
          Log.Warn(string.Format(LogMessages.BOOLEAN_VALUE_CANT_BE_TRANSLATED, "autoUpdateEnabled", ConfigurationFileFullPath, autoUpdateEnabled));
      }

      string interval = Read(document, "checkForUpdateIntervalSeconds");
      int seconds;
      if (interval != null && int.TryParse(interval, out seconds))
        configuration.CheckForUpdateIntervalSeconds = seconds;
      else if (interval != null)
        Log.Warn(string.Format(LogMessages.COULD_NOT_PARSE_INTEGER_SETTING, "checkForUpdateIntervalSeconds", ConfigurationFileFullPath, interval));
      else
        Log.Debug(string.Format(LogMessages.DEFAULT_INTERVAL, configuration.CheckForUpdateIntervalSeconds));

      string updater = Read(document, "updaterLocation");
      if (updater != null)
        configuration.DaldaTiaUpdaterFullPath = updater;
      else
        Log.Debug(string.Format(LogMessages.DEFAULT_UPDATER_LOCATION, configuration.DaldaTiaUpdaterFullPath));

      Log.Debug(string.Format(LogMessages.DISPLAY_AUTOUPDATEENABLED_SETTING, configuration.AutoUpdateEnabled));
      Log.Debug(string.Format(LogMessages.DISPLAY_CHECKFORUPDATEINTERVALSECONDS, configuration.CheckForUpdateIntervalSeconds));
      return configuration;
    }

    private static XmlDocument Load(string path)
    {
      if (!File.Exists(path))
      {
        Log.Debug(string.Format(LogMessages.NO_PRIMARY_CONFIGURATION_FILE, path));
        return null;
      }
      try
      {
        string text = File.ReadAllText(path);
        if (string.IsNullOrWhiteSpace(text))
        {
          Log.Warn(string.Format(LogMessages.CONFIGURATION_FILE_BLANK_OR_EMPTY, path));
          return null;
        }
        var document = new XmlDocument();
        document.LoadXml(text);
        return document;
      }
      catch (Exception e)
      {
        Log.Error(string.Format(LogMessages.CANT_READ_CONFIGURATION_FILE, path, e.GetType().Name, e.Message));
        Log.Warn(LogMessages.CONFIGURATION_NOT_LOADED_DEFAULTS);
        return null;
      }
    }

    private static string Read(XmlDocument document, string setting)
    {
      XmlNode node = document.DocumentElement.SelectSingleNode(setting);
      if (node == null)
      {
        Log.Debug(string.Format(LogMessages.SETTING_NOT_FOUND, setting));
        return null;
      }
      if (string.IsNullOrWhiteSpace(node.InnerText))
      {
        Log.Debug(string.Format(LogMessages.SETTING_EMPTY, setting));
        return null;
      }
      return node.InnerText.Trim();
    }
  }
}
