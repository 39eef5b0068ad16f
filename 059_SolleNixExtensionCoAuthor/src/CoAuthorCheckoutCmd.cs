// Checks the selected document out for co-authoring: into the online library's local sync
// folder, with the online address as its checkout path. The share command runs it before the
// first share; it reports success through "IManExt.ICommandHandled".
using System;
using System.Reflection;
using System.Runtime.InteropServices;

namespace SolleNix.Extension.CoAuthor
{
    [ProgId("CalleRel.CoAuthorCheckoutCmd")]
    [ClassInterface(ClassInterfaceType.None)]
    [ComVisible(true)]
    public class CoAuthorCheckoutCmd : CoAuthorCommandImpl, IfIWorkManagedCommand
    {
        public CoAuthorCheckoutCmd()
        {
            ResourceInitializer.InitializeLocale();
            Name = "CalleRel.CoAuthorCheckoutCmd";
            Title = MenuText = LocalizableResources.IDS_COAUTHORCHECKOUT_COMMENT;
        }

        public override void Update()
        {
            Status = IMPORTANCE_LEVEL_OFF;
            IfIWorkDocument doc = GetSelectedDocument(WContext);
            if (doc != null && !WContext.IsOffSiteMode() && doc.CanCheckout && !doc.IsCheckedOut && OfficeInspector.IsCoAuthoringSupported(doc.FileExtension))
                Status = IMPORTANCE_LEVEL_ON;
        }

        /// <summary>A cancel (the online copy exists already) goes to the caller as OperationCanceledException.</summary>
        public override void Execute()
        {
            IWorkLogger.CallEnter(MethodBase.GetCurrentMethod());
            Update();
            if (Status != IMPORTANCE_LEVEL_ON)
                throw new InvalidOperationException("selected document can't be checked out for co-authoring");

            IfOneDriveDocument odDoc = CoauthorDocumentFactory.NewDocument(GetSelectedDocument(WContext)) as IfOneDriveDocument;
            if (odDoc == null)
                throw new InvalidOperationException("no co-authoring document");

            odDoc.Checkout(WContext.Item<string>("IManExt.CheckoutComment", string.Empty));
            WContext.Set("IManExt.ICommandHandled", true);
            IWorkLogger.CallReturn();
        }

        public void Execute(IfIWorkContextItems ctx, IfWorkOptions options)
        {
            IWorkConfigure.TurnOffClassic(options);
            WContext = ctx;
            Execute();
        }
    }
}
