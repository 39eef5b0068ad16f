/*
 * Wraps a ProcessModule behind IfIWorkProcessModule and exposes its file name and version data.
 * FileVersionInfo builds a new IWorkFileVersionInfo on every read through that class's
 * CreateInstance, and IWorkProcess.MainModule builds these wrappers through the readonly
 * CreateInstance here.
 */
using System;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;

namespace daldaTia.Utilities
{
    [ExcludeFromCodeCoverage]
    // https://docs.microsoft.com/en-us/dotnet/api/system.diagnostics.processmodule?view=netframework-4.7.2#methods
    public class IWorkProcessModule : IfIWorkProcessModule
    {
        private ProcessModule ProcessModule { get; set; }

        public IWorkProcessModule(ProcessModule module)
        {
            ProcessModule = module;
        }
        public static readonly Func<ProcessModule, IfIWorkProcessModule> CreateInstance = (module) =>
        {
            return new IWorkProcessModule(module);
        };

        /// <summary>
        /// The full path of the module's file.
        /// </summary>
        public string FileName { get { return ProcessModule.FileName; } }

        public IfIWorkFileVersionInfo FileVersionInfo { get { return IWorkFileVersionInfo.CreateInstance(ProcessModule.FileVersionInfo); } }
    }
}
