/*
 * Installs assembly version redirects at run time. Binding entries are read from an embedded
 * resource ending in custombinding.config and then from a .config file beside this assembly, and
 * they are merged into one map keyed by simple assembly name. Each entry becomes its own
 * AssemblyResolve handler, so redirects start only after Execute runs and apply only to loads the
 * runtime cannot resolve by itself. Failures at every step are traced and skipped, so a missing or
 * broken source just adds no entries.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Resources;
using System.Reflection;
using System.Xml;

namespace daldaTia.Utilities
{
	internal static class WCustomBinding
	{
		internal static void Execute()
		{
            // Redirect to the specific versions we require
            var redirectList = new Dictionary<string, Tuple<Version, string, System.Globalization.CultureInfo>>();
            ParseConfig(ReadResource("custombinding.config"), redirectList);
            ParseConfig(ReadConfigFile(), redirectList);
            if (redirectList.Any())
            {
                foreach (var assembly in redirectList)
                {
                    RedirectAssembly(assembly.Key, assembly.Value.Item1, assembly.Value.Item2, assembly.Value.Item3);
                }
            }
        }

        /// <summary>
        /// Adds an entry for each dependentAssembly that has a name, a publicKeyToken and a
        /// parsable newVersion, and skips any that lacks one. An exception stops parsing but keeps
        /// the entries already added.
        /// </summary>
        private static void ParseConfig(
            string xml,
            Dictionary<string, Tuple<Version, string, System.Globalization.CultureInfo>> redirectList
        )
        {
            try
            {
                if (String.IsNullOrEmpty(xml))
                    return;
                var xmldoc = new XmlDocument();
                // A null resolver keeps LoadXml from fetching DTDs or external entities.
                xmldoc.XmlResolver = null;
                xmldoc.LoadXml(xml);
                var depAssemblies = xmldoc.GetElementsByTagName("dependentAssembly");
                if (depAssemblies == null)
                    return;
                foreach (XmlNode node in depAssemblies)
                {
                    var name = String.Empty;
                    var pkt = String.Empty;
                    var newVer = String.Empty;
                    var culture = String.Empty;
                    // When a dependentAssembly has several assemblyIdentity or bindingRedirect
                    // children, the last one of each kind wins.
                    foreach (XmlNode childNode in node)
                    {
                        switch (childNode.Name)
                        {
                            case "assemblyIdentity":
                                name = childNode.Attributes.GetNamedItem("name")?.Value.Trim();
                                pkt = childNode.Attributes.GetNamedItem("publicKeyToken")?.Value.Trim();
                                culture = childNode.Attributes.GetNamedItem("culture")?.Value.Trim();
                                break;

                            case "bindingRedirect":
                                newVer = childNode.Attributes.GetNamedItem("newVersion")?.Value.Trim();
                                break;
                        }
                    }
                    if (!String.IsNullOrEmpty(name) && !String.IsNullOrEmpty(pkt) && !String.IsNullOrEmpty(newVer))
                    {
                        Version ver;
                        if (Version.TryParse(newVer, out ver))
                        {
                            // An empty, "neutral" or unrecognised culture name all end up as
                            // InvariantCulture, because a failing CultureInfo constructor is
                            // swallowed and the default is kept.
                            System.Globalization.CultureInfo cultureInfo = System.Globalization.CultureInfo.InvariantCulture;
                            try
                            {
                                if (!String.IsNullOrEmpty(culture) && !culture.Equals("neutral", StringComparison.InvariantCultureIgnoreCase))
                                    cultureInfo = new System.Globalization.CultureInfo(culture);
                            }
                            catch {}
                            
                            // The default string comparer is ordinal, so names that differ only in
                            // case become separate entries.
                            if (redirectList.ContainsKey(name))
                                redirectList[name] = new Tuple<Version, string, System.Globalization.CultureInfo>(ver, pkt, cultureInfo);
                            else
                                redirectList.Add(name, new Tuple<Version, string, System.Globalization.CultureInfo>(ver, pkt, cultureInfo));
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Trace.WriteLine(ex.ToString());
            }
        }

        private static string ReadResource(string name)
        {
            var text = String.Empty;
            try
            {
                var assembly = System.Reflection.Assembly.GetExecutingAssembly();
                // Single throws unless exactly one resource name ends with name. The catch turns
                // that into an empty string, which ParseConfig ignores.
                var resourceName = assembly.GetManifestResourceNames().Single(str => str.EndsWith(name));

                using (var stream = assembly.GetManifestResourceStream(resourceName))
                using (var reader = new StreamReader(stream))
                {
                    text = reader.ReadToEnd();
                }
            }
            catch (Exception ex)
            {
                Trace.WriteLine(ex.ToString());
            }
            return text;
        }

        private static string ReadConfigFile()
        {
            var text = String.Empty;
            try
            { 
                var path = System.Reflection.Assembly.GetExecutingAssembly().GetFullPath() + ".config";
                if (File.Exists(path))
                    text = File.ReadAllText(path);
            }
            catch (Exception ex)
            {
                Trace.WriteLine(ex.ToString());
            }
            return text;
        }

		private static void RedirectAssembly(string qualifiedName, Version targetVersion, string publicKeyToken, System.Globalization.CultureInfo culture)
		{
            // Declared before it is assigned so that the lambda can refer to itself when
            // unsubscribing.
            ResolveEventHandler handler = null;

            handler = (sender, args) =>
            {
                Assembly assembly = null;
                try
                {
                    var requestedAssembly = new System.Reflection.AssemblyName(args.Name);
                    // Only the simple name is compared, so a request for any version, token or
                    // culture of that assembly is redirected.
                    if (requestedAssembly.Name == qualifiedName)
                    {
                        Trace.WriteLine("Redirecting assembly load of " + args.Name + ", loaded by " + args.RequestingAssembly?.FullName);

                        // An assembly already loaded under that simple name is returned as it is,
                        // whatever its version, and the handler stays subscribed.
                        var loadedAssembly = System.AppDomain.CurrentDomain.GetAssemblies().FirstOrDefault(a => a.GetName().Name == requestedAssembly.Name);
                        if (loadedAssembly != null)
                        {
                            assembly = loadedAssembly;
                        }
                        else
                        {
                            requestedAssembly.Version = targetVersion;
                            // Parsing a throwaway display name turns the hex token string into the
                            // byte array that SetPublicKeyToken needs.
                            requestedAssembly.SetPublicKeyToken(new System.Reflection.AssemblyName("x, PublicKeyToken=" + publicKeyToken).GetPublicKeyToken());
                            requestedAssembly.CultureInfo = culture;
                            // Unsubscribing before Load keeps this handler from running again if
                            // Load raises AssemblyResolve for the same name. After this, the name
                            // is no longer redirected.
                            AppDomain.CurrentDomain.AssemblyResolve -= handler;
                            assembly = Assembly.Load(requestedAssembly);
                        }
                    }
                }
                catch (Exception ex)
                {
                    Trace.WriteLine(ex.ToString());
                }
                // Returning null lets the runtime report the load failure or let another handler
                // answer.
                return assembly;
            };

            AppDomain.CurrentDomain.AssemblyResolve += handler;
        }
	}
}
