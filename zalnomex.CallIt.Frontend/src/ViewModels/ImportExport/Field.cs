using System.Windows.Data;

namespace zalnomex.CallIt.Frontend.ViewModels.ImportExport
{
    /// <summary>
    /// Represents a field in import/export.
    /// </summary>
    public class Field
    {
        /// <summary>
        /// Creates a new field.
        /// </summary>
        /// <param name="displayName">Display name, may not be NULL.</param>
        /// <param name="memberPath">Member path, may not be NULL.</param>
        /// <param name="converter">
        ///     Converters the field's value, may not be NULL but use Identity to pass through.
        /// </param>
        /// <param name="columnIndex">Column or row (for XML) index.</param>
        public Field(string displayName, string memberPath, IValueConverter converter, int columnIndex)
            : this(displayName, memberPath, converter, columnIndex, FieldUsage.SourceAndTarget)
        {
        }

        /// <summary>
        /// Creates a new field.
        /// </summary>
        /// <param name="displayName">Display name, may not be NULL.</param>
        /// <param name="memberPath">Member path, may not be NULL.</param>
        /// <param name="converter">
        ///     Converters the field's value, may not be NULL but use Identity to pass through.
        /// </param>
        /// <param name="columnIndex">Column or row (for XML) index.</param>
        /// <param name="usage">The fields usage.</param>
        public Field(string displayName, string memberPath, IValueConverter converter, int columnIndex, FieldUsage usage)
        {
            // Values are stored as given; nothing here enforces the NULL rules above, so they rest
            // on the caller.
            this.DisplayName = displayName;
            this.MemberPath = memberPath;
            this.Converter = converter;
            // Any int is kept, negative or duplicate alike, and the setter stays open, so the
            // index can change after construction.
            this.ColumnIndex = columnIndex;
            // The shorter constructor lands here with SourceAndTarget, so a field built without a
            // usage counts as both source and target.
            this.Usage = usage;
        }

        /// <summary>
        /// Display name of the field.
        /// </summary>
        public string DisplayName { get; set; }
        
        /// <summary>
        /// MemberPath of the field. Can be used to sort the fields.
        /// </summary>
        public string MemberPath { get; set; }
        
        /// <summary>
        /// Converter for the field (e.g. data type conversion).
        /// </summary>
        public IValueConverter Converter { get; set; }

        /// <summary>
        /// The fields column or row (in XML case) index. Can be used to
        /// re-order the fields in import and export.
        /// </summary>
        public int ColumnIndex { get; set; }

        /// <summary>
        /// Usage of the field.
        /// </summary>
        public FieldUsage Usage { get; set; }
    }
}
