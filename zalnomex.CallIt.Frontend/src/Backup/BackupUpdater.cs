/*
 * Brings a backup XML document forward from the application version that wrote it to the current
 * format, using a chain of string-to-string migrations. The static constructor fills a table that
 * maps version numbers to migrations. UpdateBackup picks every entry newer than the backup's
 * version and applies them oldest first, feeding each output string into the next migration. Each
 * migration except the first parses the text, adds or reshapes nodes inside one section element,
 * and serializes the tree again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using InstanceHolders;
using NLog;

namespace zalnomex.CallIt.Frontend.Backup
{
    public static class BackupUpdater
    {
        /// <summary>
        /// Maps the version that introduced a format change to the function that rewrites older
        /// backup text into that format. The keys decide both which migrations run and in what
        /// order, since UpdateBackup sorts by them.
        /// </summary>
        private static readonly Dictionary<Version, Func<string, string>> Updates = new Dictionary<Version, Func<string, string>>();
        private static readonly Logger Logger = LogManager.GetLogger(EmbeddedStringReader.ReadString(9559));

        /// <summary>
        /// Runs once, before the class is first used. Dictionary.Add throws on a repeated key, so
        /// each registered version must be distinct or type initialization fails.
        /// </summary>
        static BackupUpdater()
        {
            // The earliest version maps to the identity function, so a backup older than it passes
            // through this step unchanged and is not reparsed.
            Updates.Add(new Version(EmbeddedBinaryReader.ReadInt32(272), EmbeddedBinaryReader.ReadInt32(276), EmbeddedBinaryReader.ReadInt32(280), EmbeddedBinaryReader.ReadInt32(284)), d => d);

            Updates.Add(new Version(EmbeddedBinaryReader.ReadInt32(288), EmbeddedBinaryReader.ReadInt32(292), EmbeddedBinaryReader.ReadInt32(296), EmbeddedBinaryReader.ReadInt32(300)), d =>
            {
                // Appends one new child element to the section and reserializes. The section
                // element must already exist directly under the root, because Add is called on it
                // without a check.
                XElement backup = XElement.Parse(d);

                XElement section = backup.Element(XName.Get(EmbeddedStringReader.ReadString(7882), EmbeddedStringReader.ReadString(7925)));
                XName entryName = XName.Get(EmbeddedStringReader.ReadString(8038), EmbeddedStringReader.ReadString(8069));
                // The namespace-qualified attribute carries the same string that serves as the new
                // element's local name. The later migrations repeat this pattern when they add
                // entries.
                object[] settings =
                {
                    new XAttribute(XName.Get(EmbeddedStringReader.ReadString(8164), EmbeddedStringReader.ReadString(8171)), EmbeddedStringReader.ReadString(8038)),
                    new XAttribute(EmbeddedStringReader.ReadString(8260), EmbeddedStringReader.ReadString(8301))
                };
                XElement entryNode = new XElement(entryName, settings);
                section.Add(entryNode);

                // Serializes with SaveOptions flags read as an integer from the embedded data, so
                // the formatting of the returned text follows that stored value.
                return backup.ToString((SaveOptions)EmbeddedBinaryReader.ReadInt32(136));
            });

            Updates.Add(new Version(EmbeddedBinaryReader.ReadInt32(304), EmbeddedBinaryReader.ReadInt32(308), EmbeddedBinaryReader.ReadInt32(312), EmbeddedBinaryReader.ReadInt32(316)), d =>
            {
                // Adds two entries to the section, then attaches one attribute to the existing
                // account element, which must already be a child of the section.
                XElement backup = XElement.Parse(d);

                XElement section = backup.Element(XName.Get(EmbeddedStringReader.ReadString(7882), EmbeddedStringReader.ReadString(7925)));

                XName firstName = XName.Get(EmbeddedStringReader.ReadString(8320), EmbeddedStringReader.ReadString(8069));
                object[] firstSettings =
                {
                    new XAttribute(XName.Get(EmbeddedStringReader.ReadString(8164), EmbeddedStringReader.ReadString(8171)), EmbeddedStringReader.ReadString(8320)),
                    new XAttribute(EmbeddedStringReader.ReadString(8361), EmbeddedBinaryReader.ReadInt32(152) != 0),
                    new XAttribute(EmbeddedStringReader.ReadString(8400), EmbeddedBinaryReader.ReadInt32(160) != 0),
                    new XAttribute(EmbeddedStringReader.ReadString(8441), EmbeddedBinaryReader.ReadInt32(168) != 0),
                    new XAttribute(EmbeddedStringReader.ReadString(8498), EmbeddedStringReader.ReadString(8543))
                };
                XElement firstNode = new XElement(firstName, firstSettings);
                section.Add(firstNode);

                XName secondName = XName.Get(EmbeddedStringReader.ReadString(8568), EmbeddedStringReader.ReadString(8069));
                object[] secondSettings =
                {
                    new XAttribute(XName.Get(EmbeddedStringReader.ReadString(8164), EmbeddedStringReader.ReadString(8171)), EmbeddedStringReader.ReadString(8568)),
                    new XAttribute(EmbeddedStringReader.ReadString(8597), EmbeddedBinaryReader.ReadInt32(188) != 0),
                    new XAttribute(EmbeddedStringReader.ReadString(8628), "")
                };
                XElement secondNode = new XElement(secondName, secondSettings);
                section.Add(secondNode);

                XElement account = section.Element(XName.Get(EmbeddedStringReader.ReadString(8657), EmbeddedStringReader.ReadString(8069)));
                // XElement.Add throws InvalidOperationException if the account element already has
                // an attribute of this name, so this step expects backups that predate it.
                account.Add(new XAttribute(EmbeddedStringReader.ReadString(8696), StaticHolder061.c4f2ccdf4ef523553e5fcc32b15b81c6c(Marker121.c68d0d59f48521df3cb91d4809b0988cb())));

                return backup.ToString((SaveOptions)EmbeddedBinaryReader.ReadInt32(196));
            });

            Updates.Add(new Version(EmbeddedBinaryReader.ReadInt32(320), EmbeddedBinaryReader.ReadInt32(324), EmbeddedBinaryReader.ReadInt32(328), EmbeddedBinaryReader.ReadInt32(332)), d =>
            {
                // Reshapes the existing account and options elements rather than only appending
                // new entries.
                XElement backup = XElement.Parse(d);

                XElement section = backup.Element(XName.Get(EmbeddedStringReader.ReadString(7882), EmbeddedStringReader.ReadString(7925)));
                XElement account = section.Element(XName.Get(EmbeddedStringReader.ReadString(8657), EmbeddedStringReader.ReadString(8069)));
                XElement entries = new XElement(XName.Get(EmbeddedStringReader.ReadString(8719), EmbeddedStringReader.ReadString(8069)));
                XName entryName = XName.Get(EmbeddedStringReader.ReadString(8772), EmbeddedStringReader.ReadString(8069));

                // The first attribute copies the value currently on the account element. It must
                // be read here, before the Remove call below deletes that attribute from the
                // account.
                object[] entrySettings =
                {
                    new XAttribute(EmbeddedStringReader.ReadString(8696), account.Attribute(EmbeddedStringReader.ReadString(8696)).Value),
                    new XAttribute(EmbeddedStringReader.ReadString(8807), EmbeddedStringReader.ReadString(8826)),
                    new XAttribute(EmbeddedStringReader.ReadString(8845), EmbeddedStringReader.ReadString(8866)),
                    new XAttribute(EmbeddedStringReader.ReadString(8885), EmbeddedStringReader.ReadString(8908)),
                    new XAttribute(EmbeddedStringReader.ReadString(8927), EmbeddedStringReader.ReadString(8950))
                };
                XElement entryNode = new XElement(entryName, entrySettings);
                // After this step the value lives only on the new entry, which sits inside a new
                // container element nested in the account.
                account.Attribute(EmbeddedStringReader.ReadString(8696)).Remove();
                entries.Add(entryNode);
                account.Add(entries);

                XElement options = section.Element(XName.Get(EmbeddedStringReader.ReadString(8969), EmbeddedStringReader.ReadString(8069)));
                options.Add(new XAttribute(EmbeddedStringReader.ReadString(9002), EmbeddedStringReader.ReadString(9027)));
                options.Add(new XAttribute(EmbeddedStringReader.ReadString(9036), EmbeddedBinaryReader.ReadInt32(224)));
                // Renames an options attribute by copying its value under a new name and then
                // removing the old one. The old attribute must exist, or the Value access fails.
                options.Add(new XAttribute(EmbeddedStringReader.ReadString(9053), options.Attribute(EmbeddedStringReader.ReadString(9070)).Value));
                options.Attribute(EmbeddedStringReader.ReadString(9070)).Remove();

                // Captures the old setting as a flag before its attribute is removed below,
                // because two of the attributes added next take their values from it.
                bool isSet = options.Attribute(EmbeddedStringReader.ReadString(9087)).Value == EmbeddedStringReader.ReadString(9130);
                options.Add(new XAttribute(EmbeddedStringReader.ReadString(9139), EmbeddedStringReader.ReadString(9130)));
                options.Add(new XAttribute(EmbeddedStringReader.ReadString(9232), EmbeddedStringReader.ReadString(9130)));
                // When the old setting equalled the compared string, this attribute and the next
                // get the alternative value. Otherwise they get that compared string, like the
                // other new attributes.
                options.Add(new XAttribute(EmbeddedStringReader.ReadString(9271), isSet ? EmbeddedStringReader.ReadString(9310) : EmbeddedStringReader.ReadString(9130)));
                options.Add(new XAttribute(EmbeddedStringReader.ReadString(9321), isSet ? EmbeddedStringReader.ReadString(9310) : EmbeddedStringReader.ReadString(9130)));
                options.Add(new XAttribute(EmbeddedStringReader.ReadString(9360), EmbeddedStringReader.ReadString(9130)));
                options.Attribute(EmbeddedStringReader.ReadString(9087)).Remove();

                return backup.ToString((SaveOptions)EmbeddedBinaryReader.ReadInt32(228));
            });

            // Appends one more entry to the section, carrying the name attribute and a single
            // boolean setting.
            Updates.Add(new Version(EmbeddedBinaryReader.ReadInt32(336), EmbeddedBinaryReader.ReadInt32(340), EmbeddedBinaryReader.ReadInt32(344), EmbeddedBinaryReader.ReadInt32(348)), d =>
            {
                XElement backup = XElement.Parse(d);

                XElement section = backup.Element(XName.Get(EmbeddedStringReader.ReadString(7882), EmbeddedStringReader.ReadString(7925)));
                XName entryName = XName.Get(EmbeddedStringReader.ReadString(9395), EmbeddedStringReader.ReadString(8069));
                object[] settings =
                {
                    new XAttribute(XName.Get(EmbeddedStringReader.ReadString(8164), EmbeddedStringReader.ReadString(8171)), EmbeddedStringReader.ReadString(9395)),
                    new XAttribute(EmbeddedStringReader.ReadString(9426), EmbeddedBinaryReader.ReadInt32(244) != 0)
                };
                XElement entryNode = new XElement(entryName, settings);
                section.Add(entryNode);

                return backup.ToString((SaveOptions)EmbeddedBinaryReader.ReadInt32(248));
            });

            // Same shape as the previous migration, but adds a different entry with its own
            // boolean setting.
            Updates.Add(new Version(EmbeddedBinaryReader.ReadInt32(352), EmbeddedBinaryReader.ReadInt32(356), EmbeddedBinaryReader.ReadInt32(360), EmbeddedBinaryReader.ReadInt32(364)), d =>
            {
                XElement backup = XElement.Parse(d);

                XElement section = backup.Element(XName.Get(EmbeddedStringReader.ReadString(7882), EmbeddedStringReader.ReadString(7925)));
                XName entryName = XName.Get(EmbeddedStringReader.ReadString(9487), EmbeddedStringReader.ReadString(8069));
                object[] settings =
                {
                    new XAttribute(XName.Get(EmbeddedStringReader.ReadString(8164), EmbeddedStringReader.ReadString(8171)), EmbeddedStringReader.ReadString(9487)),
                    new XAttribute(EmbeddedStringReader.ReadString(9512), EmbeddedBinaryReader.ReadInt32(264) != 0)
                };
                XElement entryNode = new XElement(entryName, settings);
                section.Add(entryNode);

                return backup.ToString((SaveOptions)EmbeddedBinaryReader.ReadInt32(268));
            });
        }

        public static string UpdateBackup(string backupXml, Version backupApplicationVersion)
        {
            // Sorting is needed because Dictionary enumeration order is not guaranteed to follow
            // key order, and each migration assumes the format produced by the ones before it.
            foreach (var update in Updates.Where(update => backupApplicationVersion < update.Key).OrderBy(u=>u.Key))
            {
                // The guard skips reading the message template when trace logging is off.
                if (Logger.IsTraceEnabled)
                    Logger.Trace(EmbeddedStringReader.ReadString(7811), update.Key);
                // Each migration receives the previous one's output, so later steps can rely on
                // nodes added earlier. An exception from any step propagates out, and no partial
                // result is returned.
                backupXml = update.Value(backupXml);
            }

            return backupXml;
        }

    }
}
