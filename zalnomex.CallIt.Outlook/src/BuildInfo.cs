/*
 * Builds one log line with an assembly's name, version and build time. The build time is worked
 * out from the Build and Revision numbers of the version when they pass plausibility checks.
 * Otherwise it comes from the linker timestamp in the PE header of the assembly file.
 */
namespace zalnomex.CallIt.Outlook {
    using System;
    using System.IO;
    using System.Reflection;

    public static class BuildInfo {

        public static string GetBuildName(Assembly assembly) {
            var assemblyName = assembly.GetName();
            var buildName = assemblyName.Name;
            return buildName;
        }

        public static string GetBuildVersion(Assembly assembly) {
            var assemblyName = assembly.GetName();
            var versionString = assemblyName.Version.ToString();
            return versionString;
        }

        public static DateTime GetBuildDate(Assembly assembly) {
            return GetAssemblyBuildDate(assembly);
        }

        public static string GetBuildFullName(Assembly assembly) {
            return string.Format("Build Name [{0}], Build Version [{1}], Build Date [{2}]", GetBuildName(assembly), GetBuildVersion(assembly), GetBuildDate(assembly));
        }

        private static DateTime GetAssemblyBuildDate(Assembly assembly) {
            var version = assembly.GetName().Version;
            // Build is the number of days since 1st January 2000).
            // Revison is the number of seconds since midnight local time (without taking into account time zone adjustments, daylight savings etc), divided by 2.
            if (version.Build < 730 || version.Revision == 0) {
                return GetAssemblyLinkerTimestamp(assembly);
            }

            var buildDate = new DateTime(2000, 1, 1);
            buildDate = buildDate.AddDays(version.Build);
            // Revision holds half-seconds: a Revision of 21600 adds 43200 seconds, which is 12:00.
            buildDate = buildDate.AddSeconds(version.Revision * 2);

            // Daylight Saving Time (DST)
            if (TimeZone.IsDaylightSavingTime(buildDate, TimeZone.CurrentTimeZone.GetDaylightChanges(buildDate.Year))) {
                // Adds one hour when the computed time falls inside that year's daylight saving
                // period of the current time zone.
                buildDate = buildDate.AddHours(1);
            }

            // A date in the future or before 2000 means the version numbers were not a timestamp.
            if (buildDate > DateTime.Now || buildDate < new DateTime(2000, 1, 1)) {
                return GetAssemblyLinkerTimestamp(assembly);
            }

            return buildDate;
        }

        /// <summary>
        /// Reads the first 2048 bytes of the file. The Int32 at offset 60 is the position of the PE
        /// header, and 8 bytes further, past the 4-byte "PE" signature and the Machine and
        /// NumberOfSections fields, lies TimeDateStamp. TimeDateStamp holds UTC seconds since 1970,
        /// which are converted to local time. If the header does not lie within the buffer,
        /// BitConverter throws.
        /// </summary>
        private static DateTime GetAssemblyLinkerTimestamp(Assembly assembly) {
            string filePath = assembly.Location;

            var buffer = new byte[2048];

            Stream stream = new FileStream(filePath, FileMode.Open, FileAccess.Read);
            stream.Read(buffer, 0, 2048);
            stream.Close();

            var offset = BitConverter.ToInt32(buffer, 60);
            var stampSeconds = BitConverter.ToInt32(buffer, offset + 8);
            var stampDateTime = new DateTime(1970, 1, 1, 0, 0, 0);
            stampDateTime = stampDateTime.AddSeconds(stampSeconds);
            stampDateTime = stampDateTime + TimeZone.CurrentTimeZone.GetUtcOffset(stampDateTime);
            return stampDateTime;
        }
    }
}
