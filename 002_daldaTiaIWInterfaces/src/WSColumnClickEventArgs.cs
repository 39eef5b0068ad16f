using System.Windows.Forms;

namespace daldaTia.IWInterfaces
{
    /// <summary>
    /// TopLevelComponent column click event args.
    /// </summary>
    public class WSColumnClickEventArgs : ColumnClickEventArgs
    {
        /// <summary>Gets or sets a value indicating whether the column is sortable.</summary>
        /// <value>Value indicating whether the column is sortable.</value>
        public bool Sortable { get; set; } = true;

        /// <summary>
        /// Initializes a new instance of <see cref="WSColumnClickEventArgs"/>
        /// with the column being clicked.
        /// </summary>
        /// <param name="column">The clicked column.</param>
        public WSColumnClickEventArgs(int column) : base(column) { }

        /// <summary>
        /// Gets or sets sort order of the column.
        /// </summary>
        /// <value>Sort order of the column.</value>
        public SortOrder SortOrder { get; set; }
    }
}
