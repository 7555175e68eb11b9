/*
 * Pairs a source Field with a target Field, with no validation or null checks.
 */
namespace zalnomex.CallIt.Frontend.ViewModels.ImportExport
{
    public class FieldMapping
    {
        public FieldMapping(Field sourceField, Field targetField)
        {
            SourceField = sourceField;
            TargetField = targetField;
        }

        public Field SourceField { get; set; }

        public Field TargetField { get; set; }
    }
}
