/*
 * A COM-visible command that compares two files named in its context items, choosing an Office
 * inspector by the original file's extension. The two-argument Execute first stores the supplied
 * context and then runs the parameterless Execute, which logs any failure and does not let it
 * propagate.
 */
using daldaTia.Utilities;
#region .NetLibrary
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Reflection;
using System.Diagnostics.CodeAnalysis;
#endregion
#region Dependecies
#endregion

namespace SolleNix.Extension.CoAuthor
{
    [ClassInterface(ClassInterfaceType.None), ComVisible(true)]
    [Guid("7EAFD844-0D1C-45A7-BE57-728F79E809DC")]
    [ProgId("CalleRel.CoAuthorCompareCmd")]
    public class CoAuthorCompareCmd: CoAuthorCommandImpl, IfCoAuthorCompareCmd, IfIWorkManagedCommand
    {
        public CoAuthorCompareCmd()
        {
            Name = "CalleRel.CoAuthorCompareCmd";
            ResourceInitializer.InitializeLocale();
        }

        public override void Update()
        {
            // Status is set to 0 unconditionally; no context or file checks are made here.
            Status = 0;
        }

        public override void Execute()
        {
            IWorkLogger.CallEnter(MethodBase.GetCurrentMethod());
            try
            {
                var original = WContext.Item<string>("OriginalFileName");
                var revised = WContext.Item<string>("RevisedFileName");

                // Path.GetExtension keeps the leading dot, so "a.docx" yields ".docx".
                var ext = Path.GetExtension(original);

                var inspector = OfficeInspectorFactory.GetAssociatedInspectorByFileExt(ext);
                if (inspector == null)
                {
                    // Thrown into the catch below, so it is only logged; CallReturn is still
                    // reached.
                    throw new InvalidDataException("could not find supported inspector for comparison");
                }

                inspector.Compare(original, revised);
            }
            catch(Exception e)
            {
                IWorkLogger.Error(e);
            }
            IWorkLogger.CallReturn();
        }
        public void Execute(IfIWorkContextItems ctx, IfWorkOptions options)
        {
            IWorkLogger.CallEnter(MethodBase.GetCurrentMethod());

            IWorkConfigure.TurnOffClassic(options);
            // WContext must be assigned before Execute runs, because Execute reads both file names
            // from it.
            WContext = ctx;
            Execute();

            IWorkLogger.CallReturn();
        }
    }
}
