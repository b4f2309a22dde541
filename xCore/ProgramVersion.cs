/*
 * Parses and compares version strings of the form number_os_dotnet, with an optional -release
 * suffix and an optional runtime marker, for example 1.2.3_x64_v48-rc. The constructor strips the
 * runtime marker into the IsLinux, IsOsx or IsWindows flag and splits the rest into the four
 * string fields. The Friendly properties map those fields to display text, and ToString joins them
 * back together. Equality and the > and < operators compare the fields with TextEquals, and the
 * operators compare the dotted number segment by segment. ParseVersion stands apart and reads a
 * date out of a four-part dotted version.
 */
using System;
using System.Globalization;

namespace xCore
{
    public struct ProgramVersion
    {
        private const string Friendly_x86 = "32 Bit [x86]";
        private const string Friendly_x64 = "64 Bit [x64]";
        private const string Friendly_AnyCPU = "Any CPU";
        private const string Friendly_Net40 = ".NET 4.0";
        private const string Friendly_Net45 = ".NET 4.5";
        private const string Friendly_Net48 = ".NET 4.8";
        private const string Friendly_Net60 = ".NET 6.0";
        private const string Friendly_Net70 = ".NET 7.0";
        private const string Friendly_Net80 = ".NET 8.0";
        public const string ReleaseType_RC = "rc";

        public string VersionNumber;
        public string OsVersion;
        public string DotNetVersion;
        public string ReleaseType;
        public bool IsLinux;
        public bool IsOsx;
        public bool IsWindows;

        /// <summary>
        /// Worked trace: "1.2.3_X64_net6.0-windows" is lowercased and loses -windows, with
        /// IsWindows set. No '-' is left, so ReleaseType is "", and the '_' split gives
        /// VersionNumber 1.2.3, OsVersion x64 and DotNetVersion net6.0. Null, empty or whitespace
        /// input throws MissingRequiredValueException.
        /// </summary>
        public ProgramVersion(string version)
        {
            if (solvodexExtensions.IsNullOrWhiteSpace(version))
            {
                throw new MissingRequiredValueException("Missing: Version");
            }

            version = version.ToLower();
            // The runtime marker must be removed before splitting; otherwise -windows would be
            // read as the release type, and _linux or _osx would become extra '_' parts.
            version = SetAndRemoveRuntime(version);

            var splitRelease = version.Split('-');
            if (!(splitRelease.Length >= 1))
            {
                throw new FormatException("Not a valid version format: {" + version + "}");
            }

            // Only the part after the first '-' is kept and anything after a second '-' is
            // dropped, so 1.0_x86_v45-rc-2 gets ReleaseType rc.
            this.ReleaseType = splitRelease.Length > 1 ? splitRelease[1] : "";

            // Fewer than three '_' parts throws FormatException, and parts beyond the third are
            // ignored.
            string[] splitVersionData = splitRelease[0].Split('_');

            if (!(splitVersionData.Length >= 3))
            {
                throw new FormatException("Not a valid version format: {" + version + "}");
            }

            this.VersionNumber = splitVersionData[0];
            this.OsVersion = splitVersionData[1];
            this.DotNetVersion = splitVersionData[2];
        }

        private static bool TextEquals(string left, string right)
        {
            // Null counts as empty, and the culture-aware comparison ignores case, kana type and
            // width, so X64 and x64 match.
            return string.Compare(left ?? "", right ?? "", CultureInfo.CurrentCulture, CompareOptions.IgnoreCase | CompareOptions.IgnoreKanaType | CompareOptions.IgnoreWidth) == 0;
        }

        /// <summary>
        /// Only the first marker found is flagged and removed, checked in the order _linux, _osx,
        /// -windows, and every occurrence of that marker is replaced. The input is already
        /// lowercase when this runs.
        /// </summary>
        private string SetAndRemoveRuntime(string version)
        {
            if (version.Contains("_linux"))
            {
                IsLinux = true;
                version = version.Replace("_linux", "");
            }
            else if (version.Contains("_osx"))
            {
                IsOsx = true;
                version = version.Replace("_osx", "");
            }
            else if (version.Contains("-windows"))
            {
                IsWindows = true;
                version = version.Replace("-windows", "");
            }

            return version;
        }

        /// <summary>
        /// Appends -release only when ReleaseType is non-empty and leaves out the runtime marker,
        /// so a parsed "1.0_x64_net6.0-windows" prints as 1.0_x64_net6.0.
        /// </summary>
        public override string ToString()
        {
            return this.VersionNumber + "_" + this.OsVersion + "_" + this.DotNetVersion + (TextEquals(this.ReleaseType, "") ? "" : "-" + this.ReleaseType);
        }

        /// <summary>
        /// The runtime flags take no part in equality, so versions that differ only in their
        /// runtime marker are equal.
        /// </summary>
        public override bool Equals(object obj)
        {
            // A null argument compares against a default instance; a non-ProgramVersion argument
            // is not equal.
            if (obj != null && !(obj is ProgramVersion)) return false;
            ProgramVersion version = obj == null ? new ProgramVersion() : (ProgramVersion)obj;

            return TextEquals(this.VersionNumber, version.VersionNumber) && TextEquals(this.OsVersion, version.OsVersion) && TextEquals(this.DotNetVersion, version.DotNetVersion) && TextEquals(this.ReleaseType, version.ReleaseType);
        }

        public override int GetHashCode()
        {
            // Combines the four strings with the 17/23 multiply-add in long arithmetic, then keeps
            // the low 31 bits so the result is never negative.
            return (int)((((17L * 23L + this.VersionNumber.GetHashCode()) * 23L + this.OsVersion.GetHashCode()) * 23L + this.DotNetVersion.GetHashCode()) * 23L + this.ReleaseType.GetHashCode() & 2147483647L);
        }

        public string FriendlyOsVersion
        {
            get
            {
                string value;
                var osVersion_lower = this.OsVersion.ToLower();

                // x86 and x32 both map to the 32-bit text, and any unrecognised value is shown as
                // stored.
                if (TextEquals(osVersion_lower, "x86") || TextEquals(osVersion_lower, "x32"))
                {
                    value = Friendly_x86;
                }
                else if (TextEquals(osVersion_lower, "x64"))
                {
                    value = Friendly_x64;
                }
                else if (TextEquals(osVersion_lower, "anycpu"))
                {
                    value = Friendly_AnyCPU;
                }
                else
                {
                    value = this.OsVersion;
                }

                return value;
            }
        }

        public string FriendlyDotNetVersion
        {
            get
            {
                string value;
                var dotNetVersion = this.DotNetVersion;

                // .NET Framework values are accepted in compact or dotted form (v48 or v4.8),
                // while net6.0 to net8.0 match only in that exact form; other values are returned
                // unchanged.
                if (TextEquals(dotNetVersion, "v40") || TextEquals(dotNetVersion, "v4.0"))
                {
                    value = Friendly_Net40;
                }
                else if (TextEquals(dotNetVersion, "v45") || TextEquals(dotNetVersion, "v4.5"))
                {
                    value = Friendly_Net45;
                }
                else if (TextEquals(dotNetVersion, "v48") || TextEquals(dotNetVersion, "v4.8"))
                {
                    value = Friendly_Net48;
                }
                else if (TextEquals(dotNetVersion, "net6.0"))
                {
                    value = Friendly_Net60;
                }
                else if (TextEquals(dotNetVersion, "net7.0"))
                {
                    value = Friendly_Net70;
                }
                else if (TextEquals(dotNetVersion, "net8.0"))
                {
                    value = Friendly_Net80;
                }
                else
                {
                    value = this.DotNetVersion;
                }

                return value;
            }
        }

        /// <summary>
        /// Reattaches the runtime marker the constructor removed, using the separator it had in the
        /// input: net6.0 with IsWindows gives net6.0-windows, and with IsLinux it gives
        /// net6.0_linux.
        /// </summary>
        public string DotNetVersionAndFormattedRuntime
        {
            get
            {
                string value;

                if (this.IsWindows)
                {
                    value = this.DotNetVersion + "-windows";
                }
                else if (this.IsOsx)
                {
                    value = this.DotNetVersion + "_osx";
                }
                else if (this.IsLinux)
                {
                    value = this.DotNetVersion + "_linux";
                }
                else
                {
                    value = this.DotNetVersion;
                }
                return value;
            }
        }

        public string FriendlyReleaseType
        {
            get
            {
                string value;
                var releaseType_lower = this.ReleaseType.ToLower();

                // An empty release type reads as Stable and rc reads as Release Candidate;
                // anything else is title-cased with the current culture, so beta becomes Beta.
                if (TextEquals(releaseType_lower, null) || TextEquals(releaseType_lower, ""))
                {
                    value = "Stable";
                }
                else if (TextEquals(releaseType_lower, ProgramVersion.ReleaseType_RC))
                {
                    value = "Release Candidate";
                }
                else
                {
                    value = CultureInfo.CurrentCulture.TextInfo.ToTitleCase(this.ReleaseType);
                }

                return value;
            }
        }

        public static bool operator >(ProgramVersion x, ProgramVersion y)
        {
            // Both operators need equal OS, release type and .NET values and throw
            // InvalidOperationException otherwise, so a stable build and an rc build can't be
            // ordered.
            if (!TextEquals(x.OsVersion, y.OsVersion) || !TextEquals(x.ReleaseType, y.ReleaseType) || !TextEquals(x.DotNetVersion, y.DotNetVersion)) throw new InvalidOperationException("Versions are not compatible");

            string[] xVersionSegment;
            string[] yVersionSegment;

            xVersionSegment = x.VersionNumber.Split('.');
            yVersionSegment = y.VersionNumber.Split('.');

            for (int segmentIndex = 0; segmentIndex <= xVersionSegment.Length - 1; segmentIndex++)
            {
                // If y runs out of segments first, x is counted as greater: "1.2.3" > "1.2" is
                // true.
                if (yVersionSegment.Length <= segmentIndex) return true;
                // Segments are compared as integers, so 1.10 > 1.9 is true because 10 > 9. The
                // first differing segment decides, and a non-numeric segment makes int.Parse throw
                // FormatException.
                if (int.Parse(xVersionSegment[segmentIndex]) != int.Parse(yVersionSegment[segmentIndex])) return checked(int.Parse(xVersionSegment[segmentIndex]) - int.Parse(yVersionSegment[segmentIndex])) > 0;
            }

            // Reached when all of x's segments matched, which covers equal versions and a shorter
            // x such as 1.2 against 1.2.3.
            return false;
        }

        public static bool operator <(ProgramVersion x, ProgramVersion y)
        {
            if (!TextEquals(x.OsVersion, y.OsVersion) || !TextEquals(x.ReleaseType, y.ReleaseType) || !TextEquals(x.DotNetVersion, y.DotNetVersion)) throw new InvalidOperationException("Versions are not compatible");

            string[] xVersionSegment;
            string[] yVersionSegment;

            xVersionSegment = x.VersionNumber.Split('.');
            yVersionSegment = y.VersionNumber.Split('.');

            for (int segmentIndex = 0; segmentIndex <= xVersionSegment.Length - 1; segmentIndex++)
            {
                // Here the shorter y does not make x "less": "1.2.3" < "1.2" is false.
                if (yVersionSegment.Length <= segmentIndex) return false;
                if (int.Parse(xVersionSegment[segmentIndex]) != int.Parse(yVersionSegment[segmentIndex])) return checked(int.Parse(xVersionSegment[segmentIndex]) - int.Parse(yVersionSegment[segmentIndex])) < 0;
            }

            // A shorter x with equal segments is less, mirroring >: "1.2" < "1.2.3" is true.
            return yVersionSegment.Length > xVersionSegment.Length;
        }

        public static DateTime ParseVersion(string applicationVersion)
        {
            try
            {
                modLogger.Logger.Log("Enter", "ParseVersion");

                var appVersionParts = applicationVersion.Split('.');
                // Joins the third dot-separated part with the first two characters of the fourth
                // and reads the result as yyMMdd with the invariant culture. The third part must
                // therefore supply year and month, and the fourth must start with the day. Fewer
                // than four parts, a fourth part under two characters, or an impossible date all
                // throw.
                var parsedVersion = DateTime.ParseExact(appVersionParts[2] + appVersionParts[3].Substring(0, 2), "yyMMdd", DateTimeFormatInfo.InvariantInfo);
                return parsedVersion;
            }
            catch (Exception ex)
            {
                // Any failure is handed to modLogger.Logger.LogException_LogOnly, and whatever
                // that returns is thrown.
                throw modLogger.Logger.LogException_LogOnly(ex, "ParseVersion");
            }
            finally
            {
                // Runs on success and failure alike, so each Enter entry is paired with an Exit.
                modLogger.Logger.Log("Exit", "ParseVersion");
            }
        }
    }
}
