using Com.daldaTia.IWAddinInterfaces;
using daldaTia.IWInterfaces;
using daldaTia.iwCommands;

namespace Com.daldaTia.iwAddinExtension
{
  /// <summary>This sample C# class illustrates an implementation of the IWAddinView interface of the
  /// WorkSite Viewer Add-in for WorkSite clients.</summary>
  class WAddinView: IWAddinView
  {
    /// <summary>Invoke default WorkSite Viewer for WorkSite viewing.</summary>
    /// <param name="clientObject"> Client object.</param>
    /// <param name="document">     Document.</param>
    /// <param name="options">      Options.</param>
    public void View( object clientObject, IWDocument document, IWOptions options )
    {
      // A new command object is created for each call, so no viewer state is kept between views.
      new WViewCmd().View( clientObject, document, options );
    } // View()

    /// <summary>
    /// This overload takes the document profile as a JSON string instead of an IWDocument and hands
    /// it to the same command.
    /// </summary>
    public void View(object clientObject, string documentProfileJSON, IWOptions options)
    {
      new WViewCmd().View(clientObject, documentProfileJSON, options);
    }
  } // WAddinView
} // Com.daldaTia.iwAddinExtension
