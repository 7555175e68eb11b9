using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using zalnomex.CallIt.Frontend.Components.Mvvm;
using zalnomex.CallIt.Shared.Database;

namespace zalnomex.CallIt.Frontend.ViewModels.ImportExport
{
    /// <summary>
    /// Imports contacts and call logs from a CSV or vCard (.vcf) file into the data store and exports them to one.
    /// Records are kept as member path → text; the file's columns are mapped to members by their header.
    /// </summary>
    public class ImportExportViewModel : ViewModelBase
    {
        private static readonly string[][] ContactMembers =
        {
            new[] { "Title", "Title" }, new[] { "First name", "FirstName" }, new[] { "Last name", "LastName" }, new[] { "Company", "CompanyName" },
            new[] { "Street", "Street" }, new[] { "ZIP code", "ZipCode" }, new[] { "City", "City" }, new[] { "E-mail", "Email" },
            new[] { "Phone (business)", "Business" }, new[] { "Phone (home)", "Home" }, new[] { "Phone (mobile)", "Mobile" }, new[] { "Fax", "Fax" }
        };

        private static readonly string[][] CallLogMembers =
        {
            new[] { "Date", "Date" }, new[] { "Direction", "Direction" }, new[] { "From", "FromNumber" }, new[] { "To", "ToNumber" },
            new[] { "Duration", "Duration" }, new[] { "Answered", "IsAnswered" }, new[] { "Device", "DeviceName" }, new[] { "Notes", "Notes" }
        };

        private static Field ignoreField;

        private Mode mode;
        private string fileName;
        private string activeStep;
        private List<string> columns = new List<string>();

        public ImportExportViewModel()
        {
            Records = new List<Dictionary<string, string>>();
        }

        public static Field IgnoreField
        {
            get { return ignoreField ?? (ignoreField = new Field(string.Empty, string.Empty, null, -1)); }
        }

        public Mode Mode
        {
            get { return mode; }
            set { mode = value; OnPropertyChanged("Mode"); }
        }

        public string FileName
        {
            get { return fileName; }
            set { fileName = value; OnPropertyChanged("FileName"); }
        }

        public string ActiveStep
        {
            get { return activeStep; }
            private set { activeStep = value; OnPropertyChanged("ActiveStep"); }
        }

        /// <summary>The records read from the file (import) or the store (export).</summary>
        public List<Dictionary<string, string>> Records { get; private set; }

        /// <summary>Source to target: file column to member when importing, member to file column when exporting.</summary>
        public IEnumerable<FieldMapping> FieldMappings
        {
            get
            {
                bool import = Mode == Mode.ImportContacts || Mode == Mode.ImportCallLogs;
                return columns.Select((column, index) =>
                {
                    string[] member = Members.FirstOrDefault(m => Matches(m, column));
                    Field fileField = new Field(column, column, null, index, import ? FieldUsage.Source : FieldUsage.Target);
                    Field memberField = member == null ? IgnoreField : new Field(member[0], member[1], null, index);
                    return import ? new FieldMapping(fileField, memberField) : new FieldMapping(memberField, fileField);
                }).ToList();
            }
        }

        private string[][] Members
        {
            get { return Mode == Mode.ImportContacts || Mode == Mode.ExportContacts ? ContactMembers : CallLogMembers; }
        }

        private bool IsVCard
        {
            get { return Path.GetExtension(FileName ?? string.Empty).Equals(".vcf", StringComparison.OrdinalIgnoreCase); }
        }

        public override void Initialize()
        {
            ActiveStep = "IdleState";
            base.Initialize();
        }

        /// <summary>Reads the records (from the file or the store) and shows them for review.</summary>
        public void Next()
        {
            ActiveStep = "ParsingState";
            Records.Clear();
            switch (Mode)
            {
                case Mode.ImportContacts:
                case Mode.ImportCallLogs:
                    if (IsVCard)
                    {
                        ReadVCards(File.ReadAllLines(FileName));
                    }
                    else
                    {
                        ReadCsv(File.ReadAllLines(FileName, Encoding.UTF8));
                    }
                    break;
                default:
                    columns = Members.Select(m => m[0]).ToList();
                    using (DataService dataService = DataService.Create())
                    {
                        if (Mode == Mode.ExportContacts)
                        {
                            Records.AddRange(dataService.CreateQuery<Contact>().ToList().Select(ToRecord));
                        }
                        else
                        {
                            Records.AddRange(dataService.CreateQuery<CallLog>().ToList().Select(ToRecord));
                        }
                    }
                    break;
            }
            ActiveStep = "ReviewState";
        }

        public void Back()
        {
            ActiveStep = "IdleState";
        }

        /// <summary>Saves the reviewed records into the store (import) or writes them to the file (export).</summary>
        public void Start()
        {
            switch (Mode)
            {
                case Mode.ImportContacts:
                case Mode.ImportCallLogs:
                    using (DataService dataService = DataService.Create())
                    {
                        Records.ForEach(record => dataService.AddEntity(Mode == Mode.ImportContacts ? (object)ToContact(record) : ToCallLog(record)));
                        dataService.SaveChanges();
                    }
                    break;
                default:
                    File.WriteAllText(FileName, IsVCard ? WriteVCards() : WriteCsv(), Encoding.UTF8);
                    break;
            }
            ActiveStep = "CompletedState";
        }

        private static bool Matches(string[] member, string column)
        {
            return string.Equals(member[0], column.Trim(), StringComparison.OrdinalIgnoreCase) || string.Equals(member[1], column.Trim(), StringComparison.OrdinalIgnoreCase);
        }

        private void ReadCsv(string[] lines)
        {
            char separator = lines.Length > 0 && lines[0].Count(c => c == ';') >= lines[0].Count(c => c == ',') ? ';' : ',';
            columns = lines.Length > 0 ? SplitCsv(lines[0], separator) : new List<string>();
            List<string> members = columns.Select(column => Members.Where(m => Matches(m, column)).Select(m => m[1]).FirstOrDefault()).ToList();
            foreach (string line in lines.Skip(1).Where(l => l.Trim().Length > 0))
            {
                List<string> values = SplitCsv(line, separator);
                Dictionary<string, string> record = new Dictionary<string, string>();
                for (int i = 0; i < members.Count && i < values.Count; i++)
                {
                    if (members[i] != null)
                    {
                        record[members[i]] = values[i];
                    }
                }
                Records.Add(record);
            }
        }

        private static List<string> SplitCsv(string line, char separator)
        {
            List<string> values = new List<string>();
            StringBuilder value = new StringBuilder();
            bool quoted = false;
            for (int i = 0; i < line.Length; i++)
            {
                char c = line[i];
                if (c == '"' && quoted && i + 1 < line.Length && line[i + 1] == '"')
                {
                    value.Append('"');
                    i++;
                }
                else if (c == '"')
                {
                    quoted = !quoted;
                }
                else if (c == separator && !quoted)
                {
                    values.Add(value.ToString());
                    value.Clear();
                }
                else
                {
                    value.Append(c);
                }
            }
            values.Add(value.ToString());
            return values;
        }

        private string WriteCsv()
        {
            StringBuilder text = new StringBuilder();
            text.AppendLine(string.Join(";", Members.Select(m => m[0])));
            foreach (Dictionary<string, string> record in Records)
            {
                text.AppendLine(string.Join(";", Members.Select(m => record.ContainsKey(m[1]) ? "\"" + (record[m[1]] ?? string.Empty).Replace("\"", "\"\"") + "\"" : string.Empty)));
            }
            return text.ToString();
        }

        private void ReadVCards(string[] lines)
        {
            columns = ContactMembers.Select(m => m[0]).ToList();
            Dictionary<string, string> record = null;
            foreach (string line in lines)
            {
                int colon = line.IndexOf(':');
                if (colon < 0)
                {
                    continue;
                }
                string[] name = line.Substring(0, colon).ToUpperInvariant().Split(';');
                string[] value = line.Substring(colon + 1).Split(';');
                switch (name[0])
                {
                    case "BEGIN":
                        record = new Dictionary<string, string>();
                        break;
                    case "END":
                        Records.Add(record);
                        break;
                    case "N":
                        record["LastName"] = value[0];
                        record["FirstName"] = value.Length > 1 ? value[1] : null;
                        record["Title"] = value.Length > 3 ? value[3] : null;
                        break;
                    case "ORG":
                        record["CompanyName"] = value[0];
                        break;
                    case "EMAIL":
                        record["Email"] = value[0];
                        break;
                    case "ADR":
                        record["Street"] = value.Length > 2 ? value[2] : null;
                        record["City"] = value.Length > 3 ? value[3] : null;
                        record["ZipCode"] = value.Length > 5 ? value[5] : null;
                        break;
                    case "TEL":
                        string types = string.Join(",", name.Skip(1)).ToUpperInvariant();
                        record[types.Contains("FAX") ? "Fax" : types.Contains("CELL") ? "Mobile" : types.Contains("HOME") ? "Home" : "Business"] = value[0];
                        break;
                }
            }
        }

        private string WriteVCards()
        {
            StringBuilder text = new StringBuilder();
            foreach (Dictionary<string, string> record in Records)
            {
                Func<string, string> get = member => record.ContainsKey(member) ? record[member] : null;
                text.AppendLine("BEGIN:VCARD").AppendLine("VERSION:3.0");
                text.AppendLine("N:" + get("LastName") + ";" + get("FirstName") + ";;" + get("Title") + ";");
                text.AppendLine("FN:" + (get("FirstName") + " " + get("LastName")).Trim());
                text.AppendLine("ORG:" + get("CompanyName"));
                text.AppendLine("ADR;TYPE=WORK:;;" + get("Street") + ";" + get("City") + ";;" + get("ZipCode") + ";");
                text.AppendLine("EMAIL:" + get("Email"));
                new[] { "Business:WORK", "Home:HOME", "Mobile:CELL", "Fax:FAX" }.Select(t => t.Split(':')).Where(t => !string.IsNullOrEmpty(get(t[0]))).ToList()
                    .ForEach(t => text.AppendLine("TEL;TYPE=" + t[1] + ":" + get(t[0])));
                text.AppendLine("END:VCARD");
            }
            return text.ToString();
        }

        private static Dictionary<string, string> ToRecord(Contact contact)
        {
            Dictionary<string, string> record = ContactMembers.Where(m => typeof(Contact).GetProperty(m[1]) != null)
                .ToDictionary(m => m[1], m => (string)typeof(Contact).GetProperty(m[1]).GetValue(contact, null));
            foreach (string type in new[] { "Business", "Home", "Mobile", "Fax" })
            {
                PhoneNumber number = contact.PhoneNumbers.FirstOrDefault(n => n.NumberType.ToString() == type);
                record[type] = number == null ? null : number.Number;
            }
            return record;
        }

        private static Dictionary<string, string> ToRecord(CallLog callLog)
        {
            return CallLogMembers.ToDictionary(m => m[1], m => Convert.ToString(typeof(CallLog).GetProperty(m[1]).GetValue(callLog, null), CultureInfo.InvariantCulture));
        }

        private static Contact ToContact(Dictionary<string, string> record)
        {
            Contact contact = Contact.CreateContact();
            contact.Source = ContactSource.Import;
            foreach (KeyValuePair<string, string> value in record.Where(v => !string.IsNullOrEmpty(v.Value)))
            {
                PhoneNumberType numberType;
                if (Enum.TryParse(value.Key, out numberType))
                {
                    contact.PhoneNumbers.Add(PhoneNumber.CreatePhoneNumber(value.Value, numberType));
                }
                else
                {
                    typeof(Contact).GetProperty(value.Key).SetValue(contact, value.Value, null);
                }
            }
            return contact;
        }

        private static CallLog ToCallLog(Dictionary<string, string> record)
        {
            CallLog callLog = new CallLog { Id = Guid.NewGuid() };
            foreach (KeyValuePair<string, string> value in record.Where(v => !string.IsNullOrEmpty(v.Value)))
            {
                var property = typeof(CallLog).GetProperty(value.Key);
                property.SetValue(callLog, property.PropertyType.IsEnum ? Enum.Parse(property.PropertyType, value.Value, true) : Convert.ChangeType(value.Value, property.PropertyType, CultureInfo.InvariantCulture), null);
            }
            return callLog;
        }
    }
}
