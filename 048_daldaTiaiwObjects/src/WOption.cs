using System;
using System.Runtime.InteropServices;
using daldaTia.IWInterfaces;



namespace daldaTia.iwObjects
{
	/// <summary>
	/// A WOptions object contains a collection of WOption objects.
	/// </summary>
	[
	Guid("B4D35ED6-849C-41AA-B1BC-14099A503F51"),
	ComVisible(true),
	ClassInterface(ClassInterfaceType.None),
	ProgId("daldaTia.iwObjects.WOption")
	]
	[Serializable()]
	public sealed class WOption : IWOption
	{
		private IWOptionKeys _wSOptionKeys;

		// Constructors

		/// <summary>
		/// Initializes a new instance of the WOption class.
		/// </summary>
		public WOption()
		{
			// Starts with an empty collection so OptionNameValueCollection is non-null by default.
			// The setter accepts any value, including null, and stores the reference itself.
			this._wSOptionKeys = new WOptionKeys();
		}

		// ::::::::::::: IWOption properties :::::::::::::

		/// <summary>
		/// Gets or sets the name of this WOption object.
		/// </summary>
		public string Name { get; set; }
		/// <summary>
		/// Gets or sets a value indicating whether this WOption object should be applied to all objects.
		/// </summary>
		public bool ApplyToAll { get; set; }
		/// <summary>
		/// Gets or sets the WOptionKeys object contained in this WOption object.
		/// </summary>
		public IWOptionKeys OptionNameValueCollection
		{
			set
			{
				this._wSOptionKeys = value;
			}
			get
			{
				return this._wSOptionKeys;
			}
		}
	}
}
