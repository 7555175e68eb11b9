/*
 * Upgrades backup XML text, step by step, to the current format. A static constructor fills a
 * dictionary that maps a version to a function from string to string. UpdateBackup runs every
 * function whose version is newer than the backup's, in ascending version order, and feeds each
 * output into the next. Each function parses the whole document, edits children of one element
 * found directly under the root, and serializes it again. Order matters because later steps read
 * attributes that earlier steps add.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using zalnomex.CallIt.Device;
using NLog;
using System.Xml.Linq;
using System.Globalization;
using Holders;



namespace zalnomex.CallIt.Frontend.Backup
{
    /// <summary>
    /// This class is needed to update a call it backup to a newer version
    /// </summary>
    public static class BackupUpdater
    {
        /// <summary>
        /// Collects all updater function
        /// </summary>
        private static readonly Dictionary<Version, Func<string, string>> updaters = new Dictionary<Version, Func<string, string>>();

        /// <summary>
        /// A logger for this class
        /// </summary>
        private static readonly Logger logger = LogManager.GetLogger(typeof(BackupUpdater).FullName);

        /// <summary>
        /// Static constructor for adding all updater functions to the updaters dictionary
        /// </summary>
        static BackupUpdater()
        {
            //Add new updaters here!
            updaters.Add(new Version(2012, 0, 0, 28278), d => d);

            // Keys must be distinct, because Dictionary.Add throws on a duplicate and that would
            // fail the type's static initialization. This step appends one list child whose
            // namespaced attribute carries the same string as the element's local name, a pattern
            // the later steps repeat.
            updaters.Add(new Version(2012, 0, 0, 28983), delegate(string d)
            {
                // Parse expects a single root element; each step reparses the text produced by the
                // step before it.
                var callItElement = XElement.Parse(d);

                // This requires the root to have this child directly, since Element returns null
                // when it is absent.
                var callList = callItElement.Element(XName.Get(ResourceStrings.GetString(7805), ResourceStrings.GetString(7848)));

                var newElement = new XElement(XName.Get(ResourceStrings.GetString(7961), ResourceStrings.GetString(7992)),
                    new XAttribute(XName.Get(ResourceStrings.GetString(8087), ResourceStrings.GetString(8094)), ResourceStrings.GetString(7961)),
                    new XAttribute(ResourceStrings.GetString(8183), ResourceStrings.GetString(8224)));

                callList.Add(newElement);

                // SaveOptions.None writes the tree indented, so whitespace from the original
                // backup may change after any step.
                return callItElement.ToString(SaveOptions.None);
            });

            updaters.Add(new Version(2014, 0, 0, 40793), delegate(string d)
            {
                var callItElement = XElement.Parse(d);

                var callList = callItElement.Element(XName.Get(ResourceStrings.GetString(7805), ResourceStrings.GetString(7848)));

                // Boolean attribute values are written as lowercase text, so true becomes "true".
                var firstElement = new XElement(XName.Get(ResourceStrings.GetString(8243), ResourceStrings.GetString(7992)),
                    new XAttribute(XName.Get(ResourceStrings.GetString(8087), ResourceStrings.GetString(8094)), ResourceStrings.GetString(8243)),
                    new XAttribute(ResourceStrings.GetString(8284), true),
                    new XAttribute(ResourceStrings.GetString(8323), true),
                    new XAttribute(ResourceStrings.GetString(8364), true),
                    new XAttribute(ResourceStrings.GetString(8421), ResourceStrings.GetString(8466)));

                callList.Add(firstElement);

                var secondElement = new XElement(XName.Get(ResourceStrings.GetString(8491), ResourceStrings.GetString(7992)),
                    new XAttribute(XName.Get(ResourceStrings.GetString(8087), ResourceStrings.GetString(8094)), ResourceStrings.GetString(8491)),
                    new XAttribute(ResourceStrings.GetString(8520), true),
                    new XAttribute(ResourceStrings.GetString(8551), ""));

                callList.Add(secondElement);

                var defaultSetting = callList.Element(XName.Get(ResourceStrings.GetString(8580), ResourceStrings.GetString(7992)));
                // This stores the current culture name, such as "en-US", on an existing child. The
                // step at 41123 later moves this value, so it must exist before that step runs.
                // Add throws if the attribute is already present.
                defaultSetting.Add(new XAttribute(ResourceStrings.GetString(8619), CultureInfo.CurrentCulture.Name));

                return callItElement.ToString(SaveOptions.None);
            });

            updaters.Add(new Version(2014, 0, 0, 41123), delegate(string d)
            {
                var callItElement = XElement.Parse(d);

                var callList = callItElement.Element(XName.Get(ResourceStrings.GetString(7805), ResourceStrings.GetString(7848)));
                
                // The culture attribute added at version 40793 is moved off this element into a
                // new entry, which is wrapped in a new group element.
                var defaultSetting = callList.Element(XName.Get(ResourceStrings.GetString(8580), ResourceStrings.GetString(7992)));
                var group = new XElement(XName.Get(ResourceStrings.GetString(8642), ResourceStrings.GetString(7992)));
                // The culture value is read here, before the Remove below, because after removal
                // the attribute lookup yields null.
                var entry = new XElement(XName.Get(ResourceStrings.GetString(8695), ResourceStrings.GetString(7992)),
                    new XAttribute(ResourceStrings.GetString(8619), defaultSetting.Attribute(ResourceStrings.GetString(8619)).Value),
                    new XAttribute(ResourceStrings.GetString(8730), ResourceStrings.GetString(8749)),
                    new XAttribute(ResourceStrings.GetString(8768), ResourceStrings.GetString(8789)),
                    new XAttribute(ResourceStrings.GetString(8808), ResourceStrings.GetString(8831)),
                    new XAttribute(ResourceStrings.GetString(8850), ResourceStrings.GetString(8873)));

                defaultSetting.Attribute(ResourceStrings.GetString(8619)).Remove();
                group.Add(entry);
                defaultSetting.Add(group);

                var settings = callList.Element(XName.Get(ResourceStrings.GetString(8892), ResourceStrings.GetString(7992)));
                settings.Add(new XAttribute(ResourceStrings.GetString(8925), ResourceStrings.GetString(8950)));
                // The integer 25 is stored as the text "25".
                settings.Add(new XAttribute(ResourceStrings.GetString(8959), 25));
                // This renames an attribute by copying its value under a new name and then
                // removing the old one. Swapping the two lines would lose the value.
                settings.Add(new XAttribute(ResourceStrings.GetString(8976), settings.Attribute(ResourceStrings.GetString(8993)).Value));
                settings.Attribute(ResourceStrings.GetString(8993)).Remove();

                // The flag comes from an attribute that is removed at the end of this block.
                // Comparing its text with one fixed string decides the values of two of the
                // attributes below.
                bool isSet = settings.Attribute(ResourceStrings.GetString(9010)).Value == ResourceStrings.GetString(9053);
                settings.Add(new XAttribute(ResourceStrings.GetString(9062), ResourceStrings.GetString(9053)));
                settings.Add(new XAttribute(ResourceStrings.GetString(9155), ResourceStrings.GetString(9053)));
                // When isSet is true, these two attributes get a different string. Otherwise all
                // five new attributes share the same value.
                settings.Add(new XAttribute(ResourceStrings.GetString(9194), isSet ? ResourceStrings.GetString(9233) : ResourceStrings.GetString(9053)));
                settings.Add(new XAttribute(ResourceStrings.GetString(9244), isSet ? ResourceStrings.GetString(9233) : ResourceStrings.GetString(9053)));
                settings.Add(new XAttribute(ResourceStrings.GetString(9283), ResourceStrings.GetString(9053)));
                settings.Attribute(ResourceStrings.GetString(9010)).Remove();
                
                return callItElement.ToString(SaveOptions.None);
            });

            updaters.Add(new Version(2014, 0, 0, 42322), delegate(string d)
            {
                var callItElement = XElement.Parse(d);

                var callList = callItElement.Element(XName.Get(ResourceStrings.GetString(7805), ResourceStrings.GetString(7848)));

                // This adds one more list child with a single boolean attribute set to false; the
                // next step does the same with true.
                var newElement = new XElement(XName.Get(ResourceStrings.GetString(9318), ResourceStrings.GetString(7992)),
                    new XAttribute(XName.Get(ResourceStrings.GetString(8087), ResourceStrings.GetString(8094)), ResourceStrings.GetString(9318)),
                    new XAttribute(ResourceStrings.GetString(9349), false));

                callList.Add(newElement);
                
                return callItElement.ToString(SaveOptions.None);
            });

            updaters.Add(new Version(2014, 0, 0, 42663), delegate(string d)
            {
                var callItElement = XElement.Parse(d);

                var callList = callItElement.Element(XName.Get(ResourceStrings.GetString(7805), ResourceStrings.GetString(7848)));

                var newElement = new XElement(XName.Get(ResourceStrings.GetString(9410), ResourceStrings.GetString(7992)),
                    new XAttribute(XName.Get(ResourceStrings.GetString(8087), ResourceStrings.GetString(8094)), ResourceStrings.GetString(9410)),
                    new XAttribute(ResourceStrings.GetString(9435), true));

                callList.Add(newElement);

                return callItElement.ToString(SaveOptions.None);
            });

        }

        /// <summary>
        /// Update the backup data from the (potential older) backup version to the current callit version
        /// </summary>
        /// <param name="backupXml">Backup data to update</param>
        /// <param name="backupApplicationVersion">Version number of the call it backup data</param>
        /// <returns>Updated backup data</returns>
        public static string UpdateBackup(string backupXml, Version backupApplicationVersion)
        {
            // The strict greater-than means the step whose version equals the backup's is not
            // rerun. OrderBy is needed because the dictionary promises no enumeration order.
            // Example: a backup at 2014.0.0.41123 runs 42322 and then 42663, while one older than
            // 2012.0.0.28278 runs all six steps, starting with the no-op.
            foreach (var updater in updaters.Where(d => d.Key > backupApplicationVersion).OrderBy(d=>d.Key))
            {
                // The guard skips the log call when trace output is off. The message template
                // comes from the resource table, with the step's version as its argument.
                if (logger.IsTraceEnabled)
                    logger.Log(LogLevel.Trace, ResourceStrings.GetString(7734), updater.Key);
                // Each step's output replaces the string, so the next step sees the upgraded XML.
                backupXml = updater.Value(backupXml);
            }

            // A backup whose version is at or above every key is returned unchanged.
            return backupXml;
        }

    }
}
