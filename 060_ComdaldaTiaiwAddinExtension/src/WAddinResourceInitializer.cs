namespace Com.daldaTia.iwAddinExtension
{
   using System;
   using System.Reflection;
   using System.Runtime.InteropServices;
   using global::daldaTia.IWInterfaces;
   using daldaTia.iwAddinObjects;
   using global::daldaTia.Utilities;
   using global::daldaTia.iwObjects;
   using global::daldaTia.iwCommands;
   using Com.daldaTia.WorkOfficeAddIn.Patcher;

   /// <summary>
   ///  daldaTia daldaTia Add-in Command class, one command is implemented as separate class in this component and derived from WAddinBaseCommand
   ///  The base class ancestry is WAddinBaseCommand -> WCommand -> IWCommand
   /// </summary>
   [ComVisible(true)]
   [Guid("79502A98-D92F-4D6D-A40F-D5967D3E4080")]
   [ProgId("Com.daldaTia.iwAddinExtension.WAddinResourceInitializer")]
   [ClassInterface(ClassInterfaceType.None)]
   [DefaultMember("Name")]
   public class WAddinResourceInitializer : WAddinBaseCommand
   {
      public WAddinResourceInitializer()
      {
         Name = "Com.daldaTia.iwAddinExtension.WAddinResourceInitializer";
         CommandType = IWCommandType.ecmdService;
      }

      /// <summary>
      /// A hidden service command that is always enabled, so it can be invoked without appearing in
      /// the interface.
      /// </summary>
      public override bool Visible => false;

      public override bool Enabled => true;

      public override long Execute()
      {
         // Runs the base command's execution first, and its return code is passed back unchanged
         // after the resources are reloaded.
         long rc = base.Execute();

         // Re-initialize resources for new ui culture
         ResourceInitializer.InitializeLocale();
         // This must come after InitializeLocale so the add-in's own resources pick up the culture
         // that call has just set up.
         Properties.Resources.Culture = Locale.CustomUICulture;

         // Asks the host to redraw its messages so labels show in the new language.
         CommandExecuteStatus = IWCommandExecuteStatus.ecmdRedrawMessages;
         return rc;
      }
   }
}
