/*
 * Describes one import/export column: its display name, member path, value converter, column index
 * and usage. It is a plain settable holder with no validation or null checks.
 */
using System.Windows.Data;

namespace zalnomex.CallIt.Frontend.ViewModels.ImportExport
{
    public class Field
    {
        /// <summary>
        /// Defaults Usage to FieldUsage.All, so the field counts for every usage.
        /// </summary>
        public Field(string displayName, string memberPath, IValueConverter converter, int columnIndex)
            : this(displayName, memberPath, converter, columnIndex, FieldUsage.All)
        { }

        public Field(string displayName, string memberPath, IValueConverter converter, int columnIndex, FieldUsage usage)
        {
            DisplayName = displayName;
            MemberPath = memberPath;
            Converter = converter;
            ColumnIndex = columnIndex;
            Usage = usage;
        }

        public int ColumnIndex { get; set; }

        public IValueConverter Converter { get; set; }

        public string DisplayName { get; set; }

        public string MemberPath { get; set; }

        public FieldUsage Usage { get; set; }
    }
}
