/*
 * Redirects failed assembly loads by hooking the current application domain's AssemblyResolve
 * event. Constructing an instance registers three redirects, each sending a named assembly to a
 * fixed version and public key token. RedirectAssembly and RedirectAssemblyVersion each add one
 * handler. It first reuses an already loaded assembly with the same simple name, and otherwise
 * loads a substitute, either by rewritten identity or from a file beside this module. Errors are
 * logged and the handler returns null.
 */
using daldaTia.Utilities;
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.IO;

namespace SolleNix.Extension.CoAuthor
{
    public class OneDriveAssemblyResolveRedirect
    {
        public OneDriveAssemblyResolveRedirect ()
        {
            RedirectAssembly ("System.Runtime.CompilerServices.Unsafe",
                new Version (6, 0), "b03f5f7f11d50a3a");
            RedirectAssembly ("System.Net.Http.WinHttpHandler",
                new Version (6, 0, 0, 1), "b03f5f7f11d50a3a");
            RedirectAssembly ("System.Text.Json",
                new Version(6, 0, 0, 3), "cc7b13ffcd2ddd51");
        }

        /// <summary>
        /// Matches on simple name alone, so a request for any version, culture or token of
        /// shortName is handled. Example: a failed request for version 4.0 of the first name in the
        /// constructor is retried as 6.0 with the given token and invariant culture.
        /// </summary>
        public static void RedirectAssembly (string shortName, Version targetVersion, string publicKeyToken)
        {
            ResolveEventHandler handler = null;
            handler = delegate (object sender, ResolveEventArgs args)
            {
                Assembly res = null;
                try
                {
                    var requestedAssembly = new AssemblyName(args.Name);
                    if (requestedAssembly.Name == shortName) {
                        IWorkLogger.Debug("Redirecting assembly load of {0}, loaded by {1}", args.Name, args.RequestingAssembly?.FullName);

                        // Find anything already loaded like this ...
                        var assembly = IWorkAppDomain.CurrentDomain.Invoke().GetAssemblies ().FirstOrDefault(a => a.GetName().Name == requestedAssembly.Name);
                        // Any loaded assembly with the same simple name is returned as is,
                        // whatever its version, and the handler then stays subscribed.
                        if (assembly != null) 
                        {
                            res = assembly;
                        }
                        else
                        {
                            requestedAssembly.Version = targetVersion;

                            // Public key tokens can't be set from the string directly
                            var temp = new AssemblyName(string.Concat("x, PublicKeyToken=", publicKeyToken));
                            // AssemblyName parses the hex token out of the placeholder display
                            // name, and those bytes are copied onto the request.
                            requestedAssembly.SetPublicKeyToken(temp.GetPublicKeyToken());

                            requestedAssembly.CultureInfo = CultureInfo.InvariantCulture;
                            // Unsubscribing before Load keeps a failure of that load from
                            // re-entering this handler; it also makes the redirect one-shot, so
                            // later failures for the same name are not redirected.
                            IWorkAppDomain.CurrentDomain.Invoke().AssemblyResolve -= handler;
                            res = IWorkAssembly.Load.Invoke(requestedAssembly).Object;
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Any failure, including a failed load, is logged and yields null, leaving the
                    // request unresolved by this handler.
                    IWorkLogger.Error(ex);
                }

                return res;
            };
            IWorkAppDomain.CurrentDomain.Invoke().AssemblyResolve += handler; 
        }

        public static void RedirectAssemblyVersion(string name, Version version, string targetName)
        {
            ResolveEventHandler handler = null;
            handler = delegate (object sender, ResolveEventArgs args)
            {
                Assembly res = null;
                try
                {
                    var requestedAssembly = new AssemblyName(args.Name);
                    if (requestedAssembly.Name == name && requestedAssembly.Version.Major == version.Major) {
                        IWorkLogger.Debug("Redirecting assembly load of {0}, loaded by {1}", args.Name, args.RequestingAssembly?.FullName);

                        // Find anything already loaded like this ...
                        var assembly = IWorkAppDomain.CurrentDomain.Invoke().GetAssemblies().FirstOrDefault(a => a.GetName().Name == requestedAssembly.Name);
                        if (assembly != null)
                        {
                            res = assembly;
                        }
                        else
                        {
                            // The substitute is the file targetName in the directory of the
                            // assembly that contains this code, loaded by path.
                            var executingFilePath = Assembly.GetExecutingAssembly().Location;
                            var moduleDir = Path.GetDirectoryName(executingFilePath);
                            var filePath = Path.Combine(moduleDir, targetName);

                            // Removed before LoadFrom for the same reason as in RedirectAssembly:
                            // no re-entry, and one redirect per handler.
                            IWorkAppDomain.CurrentDomain.Invoke().AssemblyResolve -= handler;
                            res = IWorkAssembly.LoadFrom.Invoke(filePath).Object;
                        }
                    }
                }
                catch (Exception ex)
                {
                    IWorkLogger.Error(ex);
                }

                return res;
            };
            IWorkAppDomain.CurrentDomain.Invoke().AssemblyResolve += handler;
        }

    }
}
