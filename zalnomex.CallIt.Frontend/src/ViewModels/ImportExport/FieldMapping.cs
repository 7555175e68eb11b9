namespace zalnomex.CallIt.Frontend.ViewModels.ImportExport
{
    /// <summary>
    /// Represents a source to target mapping.
    /// </summary>
    public class FieldMapping
    {
        /// <summary>
        /// Creats a new field mapping
        /// </summary>
        /// <param name="sourceField">Source field, can be NULL.</param>
        /// <param name="targetField">Target field, can be NULL.</param>
        public FieldMapping(Field sourceField, Field targetField)
        {
            // A NULL side means that end has no field, so code reading SourceField or TargetField
            // has to check for null first.
            this.SourceField = sourceField;
            this.TargetField = targetField;
        }

        /// <summary>
        /// Source field.
        /// </summary>
        public Field SourceField { get; set; }
        
        /// <summary>
        /// Target field.
        /// </summary>
        public Field TargetField { get; set; }
    }
}
