/*
 * Shared static helpers for a Windows Forms client. They cover month-first date strings, image and
 * base64 conversion, and drawing signature point strings onto a bitmap. They also check for,
 * download and launch program updates, show modal drop-down and input prompts, and keep an
 * encrypted local credential. SettingsBase stores device, receipt and menu options that round-trip
 * through a two-column Key,Value CSV file. UpdateAvailable and GetVersions share the lazily filled
 * MyLatestDotNetVersion cache. Most methods log Enter and Exit through modLogger.Logger, then
 * either rethrow the exception it returns or log the error and return a fallback value.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using xCore.xGateway;

namespace xCore.Forms
{
    /// <summary>
    /// As a VB standard module, the class holds only static members apart from the nested
    /// SettingsBase type, so callers use it without creating an instance.
    /// </summary>
    [StandardModule]
    public sealed class solvodexCoreF
    {
        /// <summary>
        /// Evaluated once from the current culture. "11/24/81" parses only when the first field is
        /// read as the month, because 24 is not a valid month. A month-first culture sets true; a
        /// day-first culture makes TryParse fail and sets false.
        /// </summary>
        public static bool IsAmericanDateSystem = DateTime.TryParse("11/24/81", out DateTime _);

        /// <summary>
        /// Host passed to modGateway.Url when GetVersions builds the version-list address.
        /// </summary>
        private static eHost MyHost = eHost.xAdminHost;

        /// <summary>
        /// Returned as is by GetApplicationLatestStableVersion whenever it is non-empty; otherwise
        /// that method asks the server.
        /// </summary>
        private static string MyLatestStableVersion = "";
        /// <summary>
        /// Cache shared by UpdateAvailable and GetVersions. It is fetched from
        /// xIO_F.GetLatestDotNetVersion the first time either method finds it null or whitespace,
        /// and reused after that.
        /// </summary>
        private static string MyLatestDotNetVersion = "";

        /// <summary>
        /// Returns a date string in month/day/year order. On month-first systems the trimmed text
        /// passes through unchanged. On other systems the first two fields are swapped. An empty
        /// value gives "", and text without exactly two '/' or two '-' separators throws.
        /// </summary>
        public static string NzAmericanDate(object Value)
        {
            string str = solvodexCore.Nz(RuntimeHelpers.GetObjectValue(Value), "").Trim();
            string result;
            if (str.CompareTo("") == 0)
            {
                result = "";
            }
            else if (IsAmericanDateSystem)
            {
                result = str;
            }
            else
            {
                string delimiter;
                // '/' is tested before '-', and exactly two occurrences are required. "24/11/1981"
                // uses '/', "24-11-1981" uses '-', and "24.11.1981" falls through to the throw.
                if (solvodexCore.InStrCount(str, "/") == 2)
                {
                    delimiter = "/";
                }
                else if (solvodexCore.InStrCount(str, "-") == 2)
                {
                    delimiter = "-";
                }
                else
                {
                    throw new Exception("Unsupported Value: " + str);
                }

                // Only the first three parts are used; exactly two delimiters guarantee there are
                // exactly three.
                string[] dateParts = Strings.Split(str, delimiter, -1, CompareMethod.Text);
                // Swaps day and month and always joins with '/', so "24-11-1981" becomes
                // "11/24/1981".
                result = dateParts[1] + "/" + dateParts[0] + "/" + dateParts[2];
            }
            return result;
        }

        /// <summary>
        /// Checks that the file exists, loads the image, and hands it to the Image overload. A
        /// missing file throws with the "File not found" message, which is logged and rethrown.
        /// </summary>
        public static string ImageToBase64(string FileName, System.Drawing.Imaging.ImageFormat ImageFormat)
        {
            string result;
            try
            {
                modLogger.Logger.Log("Enter", "ImageToBase64");
                xIO.FileExists_ThrowException(FileName, "File not found: {0}");
                // The second argument asks GDI+ to apply the file's embedded colour management
                // while loading.
                using (Image image = Image.FromFile(FileName, true))
                {
                    result = ImageToBase64(image, ImageFormat);
                }
            }
            catch (Exception ex)
            {
                ProjectData.SetProjectError(ex);
                Exception ex2 = ex;
                throw modLogger.Logger.LogException_LogOnly(ex2, "ImageToBase64");
            }
            finally
            {
                modLogger.Logger.Log("Exit", "ImageToBase64");
            }
            return result;
        }

        /// <summary>
        /// Encodes an image as base64 in the requested format. The passed image is disposed inside
        /// this method, so callers must not use it afterward; the other overloads depend on this to
        /// release the images they create.
        /// </summary>
        public static string ImageToBase64(Image Image, System.Drawing.Imaging.ImageFormat ImageFormat)
        {
            string result;
            try
            {
                modLogger.Logger.Log("Enter", "ImageToBase64");
                using (MemoryStream memoryStream = new MemoryStream())
                {
                    // Disposing here releases the image before the buffer is read. The
                    // MemoryStream stays open until its own using ends, so ToArray still sees
                    // every saved byte.
                    using (Image image = Image)
                    {
                        image.Save(memoryStream, ImageFormat);
                    }
                    // ToArray copies the stream's full contents regardless of its position after
                    // Save.
                    result = Convert.ToBase64String(memoryStream.ToArray());
                }
            }
            catch (Exception ex)
            {
                ProjectData.SetProjectError(ex);
                Exception ex2 = ex;
                throw modLogger.Logger.LogException_LogOnly(ex2, "ImageToBase64");
            }
            finally
            {
                modLogger.Logger.Log("Exit", "ImageToBase64");
            }
            return result;
        }

        /// <summary>
        /// Decodes raw image bytes, of any format GDI+ reads, and re-encodes them in ImageFormat.
        /// An empty or unreadable array makes FromStream throw, which is logged and rethrown.
        /// </summary>
        public static string ImageToBase64(byte[] Image, System.Drawing.Imaging.ImageFormat ImageFormat)
        {
            string result;
            try
            {
                modLogger.Logger.Log("Enter", "ImageToBase64");
                // The stream must outlive the image built from it. That holds because the Image
                // overload saves and disposes the image before this using closes the stream.
                using (MemoryStream memoryStream = new MemoryStream(Image))
                {
                    // The image created here is disposed by the Image overload, not by this
                    // method.
                    result = ImageToBase64(System.Drawing.Image.FromStream(memoryStream), ImageFormat);
                }
            }
            catch (Exception ex)
            {
                ProjectData.SetProjectError(ex);
                Exception ex2 = ex;
                throw modLogger.Logger.LogException_LogOnly(ex2, "ImageToBase64");
            }
            finally
            {
                modLogger.Logger.Log("Exit", "ImageToBase64");
            }
            return result;
        }

        /// <summary>
        /// Reads an image from the caller's stream, which must be positioned at the image data. The
        /// stream itself is left open for the caller to dispose.
        /// </summary>
        public static string ImageToBase64(Stream Image, System.Drawing.Imaging.ImageFormat ImageFormat)
        {
            string result;
            try
            {
                modLogger.Logger.Log("Enter", "ImageToBase64");
                // The temporary Image built from the stream is disposed by the Image overload
                // after encoding.
                result = ImageToBase64(System.Drawing.Image.FromStream(Image), ImageFormat);
            }
            catch (Exception ex)
            {
                ProjectData.SetProjectError(ex);
                Exception ex2 = ex;
                throw modLogger.Logger.LogException_LogOnly(ex2, "ImageToBase64");
            }
            finally
            {
                modLogger.Logger.Log("Exit", "ImageToBase64");
            }
            return result;
        }

        /// <summary>
        /// Decodes base64 text into an Image. The backing MemoryStream is deliberately not
        /// disposed, because GDI+ needs it for as long as the returned image is alive. The caller
        /// owns the image and should dispose it.
        /// </summary>
        public static Image Base64ToImage(string Base64)
        {
            Image result;
            try
            {
                modLogger.Logger.Log("Enter", "Base64ToImage");
                // Base64 text never contains spaces, but URL or form decoding turns '+' into a
                // space, so spaces are mapped back to '+' before decoding. Invalid text throws
                // FormatException, which is logged and rethrown.
                result = Image.FromStream(new MemoryStream(Convert.FromBase64String(Base64.Replace(" ", "+"))));
            }
            catch (Exception ex)
            {
                ProjectData.SetProjectError(ex);
                Exception ex2 = ex;
                throw modLogger.Logger.LogException_LogOnly(ex2, "Base64ToImage");
            }
            finally
            {
                modLogger.Logger.Log("Exit", "Base64ToImage");
            }
            return result;
        }

        public static Rectangle ScreenWorkingArea()
        {
            return Screen.PrimaryScreen.WorkingArea;
        }

        /// <summary>
        /// Draws a point string onto a white bitmap with a 2-pixel black pen. Tokens are separated
        /// by '^', each point is "x,y", and a "~" or "0,65535" token ends the current stroke. For
        /// example, "10,10^20,20^~^5,5^~" gives a 101x101 bitmap with a line from (10,10) to
        /// (20,20) and a short mark at (5,5). The caller owns and should dispose the returned
        /// Bitmap.
        /// </summary>
        public static Bitmap PointsToBitmap(string Points)
        {
            Bitmap result;
            try
            {
                Pen pen = new Pen(Color.Black, 2f);
                // The canvas is never smaller than 100x100. The first pass only grows these
                // bounds.
                int maxX = 100;
                int maxY = 100;
                // The first pass measures the canvas before anything is drawn. Every token other
                // than "~" must contain a comma; otherwise coordinates[1] is out of range and the
                // exception is logged and rethrown.
                string[] measuredPoints = Points.Split(new char[]
                {
                    '^'
                });
                for (int i = 0; i < measuredPoints.Length; i++)
                {
                    string point = measuredPoints[i];
                    if (point.CompareTo("~") != 0)
                    {
                        string[] coordinates = point.Split(new char[]
                        {
                            ','
                        });
                        if (solvodexCore.NzInt(coordinates[0], 0) > maxX)
                        {
                            maxX = solvodexCore.NzInt(coordinates[0], 0);
                        }
                        // The Y bound ignores values of 65535 or more, so the "0,65535" stroke
                        // marker does not stretch the height. Its X of 0 never raises maxX.
                        if (solvodexCore.NzInt(coordinates[1], 0) > maxY && solvodexCore.NzInt(coordinates[1], 0) < 65535)
                        {
                            maxY = solvodexCore.NzInt(coordinates[1], 0);
                        }
                    }
                }
                // Adding one makes the largest coordinate a valid pixel index; for example, maxX
                // 250 gives a width of 251. The checked arithmetic throws OverflowException
                // instead of wrapping.
                Bitmap bitmap = new Bitmap(checked(maxX + 1), checked(maxY + 1));
                Graphics graphics = Graphics.FromImage(bitmap);
                graphics.Clear(Color.White);
                List<Point> list = new List<Point>();
                // The second pass collects points into the current stroke and draws it when a
                // break marker arrives. Points after the last marker are only collected and never
                // reach DrawLines.
                string[] drawnPoints = Points.Split(new char[]
                {
                    '^'
                });
                for (int j = 0; j < drawnPoints.Length; j++)
                {
                    string point = drawnPoints[j];
                    string[] coordinates = point.Split(new char[]
                    {
                        ','
                    });
                    // Compared as whole tokens, so "0,65535" with extra spaces or a leading zero
                    // counts as an ordinary point.
                    if (point.CompareTo("0,65535") == 0 || point.CompareTo("~") == 0)
                    {
                        if (list.Count != 0)
                        {
                            // DrawLines needs at least two points, so a single-point stroke, such
                            // as a tap, is padded to a one-pixel diagonal, e.g. (5,5) becomes
                            // (5,5)-(6,6).
                            if (list.Count == 1)
                            {
                                // Adding one at the far edge can place this point outside the
                                // bitmap; GDI+ clips it.
                                list.Add(new Point(checked(list[0].X + 1), checked(list[0].Y + 1)));
                            }
                            graphics.DrawLines(pen, list.ToArray());
                            list.Clear();
                        }
                    }
                    else
                    {
                        list.Add(new Point(solvodexCore.NzInt(coordinates[0], 0), solvodexCore.NzInt(coordinates[1], 0)));
                    }
                }
                // Only the Graphics and Pen are released here; the bitmap is returned still alive.
                graphics.Dispose();
                pen.Dispose();
                result = bitmap;
            }
            catch (Exception ex)
            {
                ProjectData.SetProjectError(ex);
                Exception ex2 = ex;
                throw modLogger.Logger.LogException_LogOnly(ex2, "PointsToBitmap");
            }
            return result;
        }

        /// <summary>
        /// Downloads updater.exe from the patch host's "dl/" path into an Updater folder under the
        /// application directory. It starts the updater with the product name as its argument and
        /// then ends this process. Any failure is shown in a message box and the application keeps
        /// running.
        /// </summary>
        public static void ProgramUpdate()
        {
            try
            {
                modLogger.Logger.Log("Enter", "ProgramUpdate");
                string url = xCore.xGateway.modGateway.Url(eHost.xPatchHost, "dl/");
                string updaterFileName = "updater.exe";
                // Builds the updater's argument from the product name: spaces removed,
                // lower-cased, and "_test" removed. For example, "My App_Test" becomes
                // "myapp_test" and then "myapp".
                string productName = solvodexCore.ApplicationProductName().Replace(" ", "").ToLower().Replace("_test", "");
                string updaterFolder = Path.Combine(solvodexCore.ApplicationDirectoryPath(), "Updater");
                if (!Directory.Exists(updaterFolder))
                {
                    Directory.CreateDirectory(updaterFolder);
                }
                // The download overwrites the same path on each update, so the folder only ever
                // holds the latest updater.
                xWeb.DownloadFile(url + updaterFileName, Path.Combine(updaterFolder, updaterFileName), 120000, "", false);
                // The product name is passed as the updater's command-line argument.
                System.Diagnostics.Process.Start(Path.Combine(updaterFolder, updaterFileName), productName);
                // Exit code 0 ends the whole process right after launch, so nothing after this
                // call in any caller runs on the success path.
                Environment.Exit(0);
            }
            catch (Exception ex)
            {
                ProjectData.SetProjectError(ex);
                Exception ex2 = ex;
                // Errors are shown to the user and then cleared, so ProgramUpdate never throws to
                // its caller.
                modLogger.Logger.LogException_MsgBox(ex2, "ProgramUpdate");
                ProjectData.ClearProjectError();
            }
            finally
            {
                modLogger.Logger.Log("Exit", "ProgramUpdate");
            }
        }

        /// <summary>
        /// True when the server's latest stable version is greater than the running application's
        /// version. Both sides get the same "_x86_" and .NET suffix, so the ProgramVersion
        /// comparison is decided by the version numbers. Any exception, network failures included,
        /// yields false.
        /// </summary>
        public static bool UpdateAvailable(string ProgramName)
        {
            bool result;
            try
            {
                // Filling the shared cache here means GetVersions, called below, reuses the value
                // instead of fetching it again.
                if (string.IsNullOrWhiteSpace(MyLatestDotNetVersion))
                {
                    MyLatestDotNetVersion = xIO_F.GetLatestDotNetVersion();
                }
                // GetApplicationLatestStableVersion returns "" on failure. How ProgramVersion
                // handles the resulting "_x86_..." string decides whether this throws and ends up
                // as false.
                ProgramVersion programVersion = new ProgramVersion(string.Concat(new string[]
                {
                    GetApplicationLatestStableVersion(ProgramName),
                    "_x86_",
                    MyLatestDotNetVersion
                }));
                ProgramVersion programVersion2 = new ProgramVersion(solvodexCore.ApplicationVersion() + "_x86_" + MyLatestDotNetVersion);
                result = (programVersion > programVersion2);
            }
            catch (Exception ex)
            {
                ProjectData.SetProjectError(ex);
                Exception ex2 = ex;
                // Failures are swallowed: a failed check reports "no update" instead of
                // interrupting the caller.
                result = false;
                ProjectData.ClearProjectError();
            }
            return result;
        }

        /// <summary>
        /// Returns the highest version string among the server's stable, x86 entries that match the
        /// cached .NET version. The program name is lower-cased before the request. Any exception
        /// returns "".
        /// </summary>
        public static string GetApplicationLatestStableVersion(string ProgramName)
        {
            string result;
            try
            {
                // A non-empty MyLatestStableVersion short-circuits the server call entirely.
                if (MyLatestStableVersion.CompareTo("") != 0)
                {
                    result = MyLatestStableVersion;
                }
                else
                {
                    // Sorting descending with VersionComparer puts the highest version first.
                    // FirstOrDefault on an empty set yields the type's default, and an exception
                    // from reading VersionNumber on it is caught below and becomes "".
                    result = GetVersions(ProgramName.ToLower())
                        .OrderByDescending(V => V.VersionNumber, VersionComparer.Comparer)
                        .FirstOrDefault().VersionNumber;
                }
            }
            catch (Exception ex)
            {
                ProjectData.SetProjectError(ex);
                Exception ex2 = ex;
                result = "";
                ProjectData.ClearProjectError();
            }
            return result;
        }

        /// <summary>
        /// Fetches the comma-separated version list for one program from MyHost. Each entry is
        /// parsed into a ProgramVersion, and only stable x86 builds for the cached .NET version are
        /// kept. Failures are logged and an empty list is returned, so callers see no versions
        /// rather than an exception.
        /// </summary>
        private static IEnumerable<ProgramVersion> GetVersions(string ProgramName)
        {
            IEnumerable<ProgramVersion> result;
            HashSet<ProgramVersion> hashSet = new HashSet<ProgramVersion>();
            try
            {
                modLogger.Logger.Log("Enter", "GetVersions");
                modLogger.Logger.Log("Software name: " + ProgramName, "GetVersions");
                if (string.IsNullOrWhiteSpace(MyLatestDotNetVersion))
                {
                    MyLatestDotNetVersion = xIO_F.GetLatestDotNetVersion();
                }
                xWeb.xWebClient webClient = new xWeb.xWebClient(12000, null);
                // The request is a POST with an empty body to "versions/{ProgramName}" on MyHost.
                // The response body is the raw version list.
                string version = webClient.UploadString(new Uri(xCore.xGateway.modGateway.Url(MyHost, string.Format("versions/{0}", ProgramName))), "POST", "");
                // Entries are split on ',' only; surrounding spaces are not trimmed before
                // parsing.
                string[] versionTexts = version.Split(new char[]
                {
                    ','
                });
                for (int i = 0; i < versionTexts.Length; i++)
                {
                    string versionText = versionTexts[i];
                    ProgramVersion programVersion = new ProgramVersion(versionText);
                    // All three filters ignore case: "stable", "X86" and a differently cased .NET
                    // version still match.
                    if (string.Compare(programVersion.FriendlyReleaseType, "Stable", true) == 0 && string.Compare(programVersion.OsVersion, "x86", true) == 0 && string.Compare(programVersion.DotNetVersion, MyLatestDotNetVersion, true) == 0)
                    {
                        hashSet.Add(programVersion);
                    }
                }
                // The HashSet drops entries that ProgramVersion's equality treats as equal, so a
                // version listed twice is kept once.
                result = hashSet;
            }
            catch (Exception ex)
            {
                ProjectData.SetProjectError(ex);
                Exception ex2 = ex;
                modLogger.Logger.LogException_LogOnly(ex2, "GetVersions");
                // An empty list, not null, so the OrderByDescending call in
                // GetApplicationLatestStableVersion can still run.
                result = new List<ProgramVersion>();
                ProjectData.ClearProjectError();
            }
            finally
            {
                modLogger.Logger.Log("Exit", "GetVersions");
            }
            return result;
        }

        /// <summary>
        /// Writes a transaction's signature to "&lt;xRefNum&gt;.jpg" in DestinationFolder, creating
        /// the folder when needed. Nothing is written when either the signature or the folder is
        /// empty. Errors, including a null Response, are logged and swallowed.
        /// </summary>
        public static void SaveSignature(xCore.xGateway.Transaction.Response Response, string DestinationFolder)
        {
            try
            {
                modLogger.Logger.Log("Enter", "SaveSignature");
                // Both strings must be non-null for CompareTo to run; a null throws and is handled
                // by the catch below.
                if (Response.xSignature.CompareTo("") != 0 && DestinationFolder.CompareTo("") != 0)
                {
                    if (!Directory.Exists(DestinationFolder))
                    {
                        Directory.CreateDirectory(DestinationFolder);
                    }
                    // A later transaction with the same reference number overwrites the earlier
                    // file.
                    Response.xSignature_Save(Path.Combine(DestinationFolder, Response.xRefNum + ".jpg"));
                }
            }
            catch (Exception ex)
            {
                ProjectData.SetProjectError(ex);
                Exception ex2 = ex;
                // A failed save is only logged, so the caller cannot tell from this method whether
                // the file was written.
                modLogger.Logger.LogException_LogOnly(ex2, "SaveSignature");
                ProjectData.ClearProjectError();
            }
            finally
            {
                modLogger.Logger.Log("Exit", "SaveSignature");
            }
        }

        /// <summary>
        /// Shows the drop-down dialog modally and returns its ReturnValue, whose content is decided
        /// by frmDropDownBox.
        /// </summary>
        public static string solvodexDropDownBoxEx(string Prompt, string[] ComboBoxValues, bool ShowCheckBox, string SelectText = "Select", string CheckBoxText = "", string Title = "", string DefaultSelectedValue = "", int FormHeight = 150, int LabelHeight = 15, bool TopMost = false, bool ShowMaximizeBox = true, bool ShowInTaskbar = false, int FormWidth = 310)
        {
            // When solvodexCore.IsWebsite is true, no dialog is created; the prompt text is put
            // into the exception so the missing input is visible to the caller.
            if (solvodexCore.IsWebsite)
            {
                throw new Exception("Drop Down Box Prompt: " + Prompt);
            }
            frmDropDownBox frmDropDownBox = new frmDropDownBox(TopMost, ShowMaximizeBox, ShowInTaskbar);
            frmDropDownBox.ShowDialog(Prompt, ComboBoxValues, ShowCheckBox, SelectText, CheckBoxText, Title, DefaultSelectedValue, FormHeight, LabelHeight, FormWidth);
            return frmDropDownBox.ReturnValue;
        }

        /// <summary>
        /// Shows the dictionary's keys in the dialog and returns the value stored under the chosen
        /// key. This overload always passes ShowMaximizeBox true and ShowInTaskbar false.
        /// </summary>
        public static string solvodexDropDownBoxEx(string Prompt, solvodexDictionary ComboBoxKeyValuePairs, bool ShowCheckBox, string SelectText = "Select", string CheckBoxText = "", string Title = "", string DefaultSelectedValue = "", int FormHeight = 150, int LabelHeight = 15, bool TopMost = false, int FormWidth = 310)
        {
            string result = "";
            // TryGetValue leaves result null when the returned text is not one of the keys, for
            // example after a cancel. Nz then supplies "".
            ComboBoxKeyValuePairs.TryGetValue(solvodexDropDownBoxEx(Prompt, ComboBoxKeyValuePairs.Keys.ToArray(), ShowCheckBox, SelectText, CheckBoxText, Title, DefaultSelectedValue, FormHeight, LabelHeight, TopMost, true, false, FormWidth), out result);
            return solvodexCore.Nz(result, "");
        }

        /// <summary>
        /// Picks a value from URL-encoded key/value data. A single entry is returned without
        /// showing anything; two or more entries open the dictionary drop-down, whose width is
        /// fixed at 310.
        /// </summary>
        public static string solvodexDropDownBoxEx_DefaultValue(string Prompt, string URLEncodedData, bool ShowCheckBox, string SelectText = "Select", string CheckBoxText = "", string Title = "", string DefaultSelectedValue = "", int FormHeight = 150, int LabelHeight = 15, bool TopMost = false, bool ShowInactive_Test = false, string ErrorMessage_NoData = "Missing Data: {0}")
        {
            // Missing data throws with the prompt's colons removed, so a prompt of "Terminal:"
            // gives "Missing Data: Terminal" with the default message.
            if (URLEncodedData.IsNullOrEmpty())
            {
                throw new MissingRequiredValueException(solvodexCore.F(ErrorMessage_NoData, new object[]
                {
                    Prompt.Replace(":", "").Trim()
                }));
            }
            // Text without any '=' is treated as one bare value and wrapped as "Primary=<value>",
            // so the dictionary parses it as a single entry and the dialog is skipped.
            if (!URLEncodedData.Contains('='))
            {
                URLEncodedData = "Primary=" + URLEncodedData;
            }
            solvodexDictionary solvodexDictionary = new solvodexDictionary(URLEncodedData);
            int count = solvodexDictionary.Count;
            string result;
            // With exactly one entry its value is returned directly. With zero entries the dialog
            // still opens, with an empty list.
            if (count == 1)
            {
                result = solvodexDictionary.FirstOrDefault<KeyValuePair<string, string>>().Value;
            }
            else
            {
                result = solvodexDropDownBoxEx(Prompt, solvodexDictionary, ShowCheckBox, SelectText, CheckBoxText, Title, DefaultSelectedValue, FormHeight, LabelHeight, TopMost, 310);
            }
            return result;
        }

        /// <summary>
        /// Prompts for a whole number. Empty input, text that solvodexCore.IsNumeric_0to9 rejects,
        /// or text that fails conversion all return 0, so callers cannot tell a typed 0 from a
        /// cancel.
        /// </summary>
        public static int solvodexInputBoxNumeric(string Prompt, string Title = "", string DefaultResponse = "", bool ShowInvalidNumberMsgBox = true)
        {
            int result;
            string text = solvodexInputBox(Prompt, Title, DefaultResponse, false);
            // Empty input returns 0 with no message.
            if (text.CompareTo("") == 0)
            {
                result = 0;
            }
            else if (!solvodexCore.IsNumeric_0to9(text))
            {
                // Rejected text shows "Invalid Number." only when ShowInvalidNumberMsgBox is set,
                // and returns 0.
                if (ShowInvalidNumberMsgBox)
                {
                    modLogger.Logger.MsgBox("Invalid Number.");
                }
                result = 0;
            }
            else
            {
                try
                {
                    // Text that passes the digit check can still fail here, e.g. "99999999999" is
                    // too large for an int. That failure is caught and treated the same as invalid
                    // text.
                    result = Conversions.ToInteger(text);
                }
                catch (Exception ex)
                {
                    ProjectData.SetProjectError(ex);
                    Exception ex2 = ex;
                    if (ShowInvalidNumberMsgBox)
                    {
                        modLogger.Logger.MsgBox("Invalid Number.");
                    }
                    result = 0;
                    ProjectData.ClearProjectError();
                }
            }
            return result;
        }

        /// <summary>
        /// Prompts until a valid decimal is entered or the input is left empty, which returns 0.
        /// Range checks apply only when MinAmount or MaxAmount is non-zero. A zero MaxAmount means
        /// no upper bound.
        /// </summary>
        public static decimal solvodexInputBoxDecimal(string Prompt, string Title = "", string DefaultResponse = "", decimal MinAmount = default, decimal MaxAmount = default)
        {
            decimal result;
            try
            {
                modLogger.Logger.Log("Enter", "solvodexInputBoxDecimal");
                string errorMessage = "";
                // Each failed attempt re-prompts with the previous error message shown on the line
                // above the prompt.
                while (true)
                {
                    try
                    {
                        // The first prompt is joined with an empty error message. Later prompts
                        // carry the text of the last exception.
                        string input = modInputBox.solvodexFormInputBox(new string[]
                        {
                            errorMessage,
                            Prompt
                        }.ToJoin("\r\n"), Title, DefaultResponse, 360, true, false);
                        // Empty input returns 0 immediately, before any parsing or range check.
                        if (input.CompareTo("") == 0)
                        {
                            result = default;
                            break;
                        }
                        if (!decimal.TryParse(input, out decimal amount))
                        {
                            throw new Exception("Invalid Decimal");
                        }
                        // With both limits at zero, any parsed value is accepted, negatives
                        // included.
                        if (MinAmount == default && MaxAmount == default)
                        {
                            result = amount;
                            break;
                        }
                        // Once either limit is non-zero, MinAmount is enforced even if it is zero.
                        // For example, Min 0 and Max 50 reject "-5" with "Invalid Amount (Minimum:
                        // 0)".
                        if (amount < MinAmount)
                        {
                            throw new Exception(solvodexCore.F("Invalid Amount (Minimum: {0})", new object[]
                            {
                                MinAmount
                            }));
                        }
                        // With Min 0 and Max 50, "60" fails here with "Invalid Amount (Maximum:
                        // 50)" and the user is asked again.
                        if (MaxAmount != default && amount > MaxAmount)
                        {
                            throw new Exception(solvodexCore.F("Invalid Amount (Maximum: {0})", new object[]
                            {
                                MaxAmount
                            }));
                        }
                        result = amount;
                        break;
                    }
                    catch (Exception ex)
                    {
                        ProjectData.SetProjectError(ex);
                        Exception ex2 = ex;
                        modLogger.Logger.LogException_LogOnly(ex2, "solvodexInputBoxDecimal");
                        // Only the message is kept. The loop does not end on errors, so an
                        // exception raised by the dialog itself also leads to another prompt.
                        errorMessage = ex2.Message;
                        ProjectData.ClearProjectError();
                    }
                }
            }
            catch (Exception ex)
            {
                ProjectData.SetProjectError(ex);
                Exception ex2 = ex;
                throw modLogger.Logger.LogException_LogOnly(ex2, "solvodexInputBoxDecimal");
            }
            finally
            {
                modLogger.Logger.Log("Exit", "solvodexInputBoxDecimal");
            }
            return result;
        }

        /// <summary>
        /// Shows the shared input box and returns what the user typed. An empty title falls back to
        /// the application title via Nz. Every exception is logged and rethrown.
        /// </summary>
        public static string solvodexInputBox(string Prompt, string Title = "", string DefaultResponse = "", bool InputRequired_ThrowException = false)
        {
            string result;
            try
            {
                modLogger.Logger.Log("Enter", "solvodexInputBox");
                // When solvodexCore.IsWebsite is true, no UI is shown; the exception carries the
                // prompt text instead.
                if (solvodexCore.IsWebsite)
                {
                    throw new Exception("Input Box Prompt: " + Prompt);
                }
                string text = modInputBox.solvodexFormInputBox(Prompt, solvodexCore.Nz(Title, solvodexCore.ApplicationTitle), DefaultResponse, 360, false, false);
                // When InputRequired_ThrowException is set, an empty answer becomes an
                // Exception_Info("Input Required").
                if (InputRequired_ThrowException && text.CompareTo("") == 0)
                {
                    throw new Exception_Info("Input Required");
                }
                result = text;
            }
            catch (Exception ex)
            {
                ProjectData.SetProjectError(ex);
                Exception ex2 = ex;
                throw modLogger.Logger.LogException_LogOnly(ex2, "solvodexInputBox");
            }
            finally
            {
                modLogger.Logger.Log("Exit", "solvodexInputBox");
            }
            return result;
        }

        /// <summary>
        /// Returns a value kept encrypted in Root/DataFile. The key is built from Phrase, a
        /// per-folder random salt, the computer name and the user name. The first call imports the
        /// value from a temp file and encrypts it. Later calls only decrypt, so the data file is
        /// readable only with the same salt file, machine and user.
        /// </summary>
        public static string GetLocalCredential(string Prompt, string Root, string DataFile, string SaltFile, string Phrase)
        {
            string result;
            try
            {
                modLogger.Logger.Log("Enter", "GetLocalCredential");
                if (!Directory.Exists(Root))
                {
                    Directory.CreateDirectory(Root);
                }
                string text = Path.Combine(Root, DataFile);
                string path = Path.Combine(Root, SaltFile);
                // The salt is generated once and reused. Deleting the salt file makes the next
                // call create a new salt, after which the existing data file decrypts with a
                // different key.
                if (!xIO.FileExists(path))
                {
                    File.WriteAllText(path, solvodexCore.RandomString(20, true));
                }
                string salt = File.ReadAllText(path);
                // Missing placeholders are appended so the key always contains the salt, computer
                // name and user name. For example, a Phrase of "abc" becomes "abc{0}{1}{2}".
                if (!Phrase.Contains("{0}"))
                {
                    Phrase += "{0}";
                }
                if (!Phrase.Contains("{1}"))
                {
                    Phrase += "{1}";
                }
                if (!Phrase.Contains("{2}"))
                {
                    Phrase += "{2}";
                }
                // Placeholder {0} takes the salt, {1} the computer name and {2} the user name.
                string key = solvodexCore.F(Phrase, new object[]
                {
                    salt,
                    solvodexCore.ComputerName(),
                    solvodexCore.Username()
                });
                // The import path runs only when the encrypted data file does not exist yet.
                if (!xIO.FileExists(text))
                {
                    // The plain value is expected in "temp.log" under the user's temp folder.
                    // After being read, it is overwritten with random text three times and then
                    // deleted.
                    string text2 = Path.Combine(Path.GetTempPath(), "temp.log");
                    string text3 = "";
                    if (xIO.FileExists(text2))
                    {
                        text3 = File.ReadAllText(text2);
                        // The file is read before these writes, so text3 keeps the original
                        // contents.
                        File.WriteAllText(text2, solvodexCore.RandomString(500, true));
                        File.WriteAllText(text2, solvodexCore.RandomString(500, true));
                        File.WriteAllText(text2, solvodexCore.RandomString(500, true));
                        xIO.DeleteFile(text2);
                    }
                    else
                    {
                        // Without both the data file and the temp file, nothing can be returned,
                        // and the caller gets "Local Credential Required".
                        throw new Exception("Local Credential Required");
                    }
                    // An empty temp file is rejected after it has already been overwritten and
                    // deleted.
                    if (text3.CompareTo("") == 0)
                    {
                        throw new Exception("Invalid Input");
                    }
                    // Writing the encrypted file before the decrypt below means the first call
                    // returns the value by reading back what it just stored.
                    File.WriteAllText(text, modEncryption.Encrypt_AES256(text3, key));
                }
                // Every successful call ends by decrypting the stored file with the key built
                // above.
                result = modEncryption.Decrypt_AES256(File.ReadAllText(text), key);
            }
            catch (Exception ex)
            {
                ProjectData.SetProjectError(ex);
                Exception ex2 = ex;
                // Prompt is used only here, logging which credential failed before the exception
                // is logged and rethrown.
                modLogger.Logger.Log(Prompt, "GetLocalCredential");
                throw modLogger.Logger.LogException_LogOnly(ex2, "GetLocalCredential");
            }
            finally
            {
                modLogger.Logger.Log("Exit", "GetLocalCredential");
            }
            return result;
        }

        /// <summary>
        /// Holds settings as public fields so they can be loaded from, and saved to, a Key,Value
        /// CSV. Keys without a matching field are kept in AdditionalParameters. Load fills the
        /// fields, then Save or Update writes them back, optionally dropping values equal to a
        /// fresh instance's defaults.
        /// </summary>
        public class SettingsBase : IymwDictionary
        {
            /// <summary>
            /// Extra key/value pairs, written by ToList after the field-based pairs and applied by
            /// ToClass after the fields.
            /// </summary>
            solvodexDictionary _AdditionalParameters = new solvodexDictionary();
            solvodexDictionary.EnumListTypes _ListType = default;
            /// <summary>
            /// Names listed here are always written by FilterDefaultValues, even when they hold
            /// default values. Update fills the set from the keys already present in the file.
            /// </summary>
            HashSet<string> _AvailableSettings = new HashSet<string>();

            /// <summary>
            /// A public field, so reflection treats it as a setting like those below. Load
            /// overwrites it from SourceKey when that is set.
            /// </summary>
            public string xKey = "";

            public solvodexDictionary AdditionalParameters
            {
                get
                {
                    return _AdditionalParameters;
                }
                set
                {
                    _AdditionalParameters = value;
                }
            }
            public solvodexDictionary.EnumListTypes ListType
            {
                get
                {
                    return _ListType;
                }
                set
                {
                    _ListType = value;
                }
            }
            public HashSet<string> AvailableSettings
            {
                get
                {
                    return _AvailableSettings;
                }
                set
                {
                    _AvailableSettings = value;
                }
            }

            /// <summary>
            /// Every public field from here on is a setting found by name through reflection, so
            /// renaming a field changes its CSV key. A field's initializer is its default, because
            /// FilterDefaultValues compares against a new instance.
            /// </summary>
            public string PrinterName = "";
            public string PrinterName2 = "";
            public string PrinterName_Reporting = "";

            public string DeviceName = "";
            public string DeviceComPort = "";
            public string DeviceBaud = "";
            public string DeviceParity = "";
            public string DeviceDataBits = "";
            public string DeviceIP = "";
            public string DevicePort = "";
            public string DevicePassword = "";

            public string Signature_Message2 = "";
            public string Signature_Message3 = "";
            public string Signature_Message4 = "";
            public string Signature_Message5 = "";

            public bool EnableDeviceSwipe = false;

            public string Custom01Alias = "";
            public string Custom02Alias = "";

            public string ReceiptFormat = "";

            public bool ShowMenuOther = false;
            public bool ShowMenuOther_EWic = false;
            public bool ShowMenuOther_Save = false;
            public bool ShowMenuOther_AuthOnly = false;
            public bool ShowMenuOther_PostAuth = false;
            public bool ShowMenuOther_BatchUpload = false;
            public bool ShowMenuOther_BatchUpload_Check = false;
            public bool ShowMenuOther_BatchUpload_CC = false;
            public bool ShowMenuOther_BatchUpload_SFTP = false;
            public bool ShowMenuOther_PC_BatchUpload = false;

            public bool ShowMenuSettings = true;
            public bool ShowMenuSettings_CustomerReceipt = true;
            public bool ShowMenuSettings_MerchantReceipt = true;
            public bool ShowMenuSettings_CustomerReceipt_ChangePrinter = true;
            public bool ShowMenuSettings_MerchantReceipt_ChangePrinter = true;
            public bool ShowMenuSettings_CustomerReceipt_TurnOnOff = true;
            public bool ShowMenuSettings_MerchantReceipt_TurnOnOff = true;

            public bool BatchUpload_CC_Internal = false;

            public bool ShowMenuSupport = true;
            public bool ShowMenuSupport_Void = false;

            public bool ShowMenuGift = false;
            public bool ShowMenuSearch = true;

            public bool PromptForDebit = false;
            public bool GiftRewardExp = false;

            public bool RequireSignature = false;
            public decimal EnableDeviceSignature_MinAmount = 0;
            public bool RequireSignatureKeyed = true;

            public bool RequireAVS = true;
            public bool RequireCVV = true;
            public bool RequireAVS_Zip = false;

            public bool Debug = false;
            public string MID = "";

            public bool FSA = false;
            public string SslLibrary = "";

            public string Merchant_DBA = "";
            public string Merchant_Phone = "";

            public bool AllowDuplicate = false;
            public bool ExitFormIfApproved = false;
            public bool ExitFormIfNotApproved = false;
            public bool ExitFormOnDeviceError = false;

            public bool EnableKeyedEntry = true;
            public bool EnableStoredAccount = false;
            public bool EnableSilentMode = false;
            public bool EnableMultipleKeys = false;
            public bool EnableWelcomeScreen = true;
            public bool EnableServiceFee = false;

            public string StoredAccount_Message = "Use {0} (ALT + &S)";

            public bool RequireLastFourVerification = false;

            public bool Receipt_Merchant_Disabled = false;
            public bool Receipt_Customer_Disabled = false;
            public bool Receipt_AuthOnly_Disabled = false;

            public string Logger_Path = "";
            public string PC_BatchUpload = "";

            public int FormHeight = 0;
            public int FormWidth = 0;
            public int FormTimeout = 0;

            public bool HideAdditionalInfo = false;
            public bool ShowMenu = true;
            public bool ShowMenuDebit = false;
            public bool ShowMenuAllowDuplicate = true;
            public bool ShowMenuInstallments = false;
            public bool ShowKeyPad = false;
            public bool ShowCenterScreen = false;
            public bool RecognizeEBT = false;
            public bool RequireSignatureDebit = false;
            public bool RequireSignatureGift = true;
            public bool RequireReportingPIN = false;

            public string CorpName = "";
            public string CorpNumber = "";

            public bool ShowGiftMenu = false;
            public string SourceKey = "";

            /// <summary>
            /// Reads the CSV into a table and copies its Key and Value columns onto this instance's
            /// members. It then applies the fallbacks below. An empty file throws "Settings: No
            /// data found".
            /// </summary>
            public void Load(string FileName)
            {
                try
                {
                    modLogger.Logger.Log("Enter", "Load");
                    // The two flags are passed to solvodexCore.CSVToDataTable as given; that
                    // method decides how they shape the resulting table.
                    DataTable dataTable = solvodexCore.CSVToDataTable(FileName, false, true);
                    DataView dataView = new DataView(dataTable);
                    if (dataView.Count == 0)
                    {
                        throw new Exception("Settings: No data found");
                    }
                    // Field names must match the "Key" column. Where unmatched keys go depends on
                    // solvodexDictionary.ToClass.
                    new solvodexDictionary(dataView, "Key", "Value").ToClass(this);
                    if (Logger_Path.CompareTo("") != 0)
                    {
                        // A configured Logger_Path replaces the shared logger with one writing to
                        // a "${shortdate}.log" file in that folder. The Exit entry below already
                        // goes to the new logger.
                        modLogger.Logger = new solvodexLogger(Path.Combine(Logger_Path, "${shortdate}.log"), null, null, null);
                    }
                    // The fallbacks run after the fields are filled. A set SourceKey overrides
                    // xKey, and Merchant_DBA and Merchant_Phone take CorpName and CorpNumber when
                    // left empty, as decided by solvodexCore.Nz.
                    xKey = solvodexCore.Nz(SourceKey, xKey);
                    Merchant_DBA = solvodexCore.Nz(Merchant_DBA, CorpName);
                    Merchant_Phone = solvodexCore.Nz(Merchant_Phone, CorpNumber);
                    // Either of the two gift-menu fields being true turns ShowMenuGift on; neither
                    // can turn it off.
                    ShowMenuGift |= ShowGiftMenu;
                }
                catch (Exception ex)
                {
                    ProjectData.SetProjectError(ex);
                    Exception ex2 = ex;
                    throw modLogger.Logger.LogException_LogOnly(ex2, "Load");
                }
                finally
                {
                    modLogger.Logger.Log("Exit", "Load");
                }
            }

            /// <summary>
            /// Rewrites the file from scratch: the "Key,Value" header first, then one line per
            /// setting. With RemoveDefaultValues, only changed fields, fields named in
            /// AvailableSettings, and AdditionalParameters are written.
            /// </summary>
            public void Save(string FilePath, bool RemoveDefaultValues = true)
            {
                try
                {
                    modLogger.Logger.Log("Enter", "Save");
                    // WriteAllLines truncates any existing file, so settings missing from ToList
                    // disappear from the file.
                    File.WriteAllLines(FilePath, new string[]
                    {
                        "Key,Value"
                    });
                    // Values are joined with a bare comma and not quoted.
                    File.AppendAllLines(FilePath, ToList(RemoveDefaultValues, ","));
                }
                catch (Exception ex)
                {
                    ProjectData.SetProjectError(ex);
                    Exception ex2 = ex;
                    throw modLogger.Logger.LogException_LogOnly(ex2, "Save");
                }
                finally
                {
                    modLogger.Logger.Log("Exit", "Save");
                }
            }

            /// <summary>
            /// Re-saves a settings file while keeping every key it already contained. Those keys
            /// are still written even when their values are defaults, so existing entries do not
            /// vanish on save.
            /// </summary>
            public void Update(string Filepath, bool RemoveDefaultValues = true)
            {
                try
                {
                    modLogger.Logger.Log("Enter", "Update");
                    string[] lines = File.ReadAllLines(Filepath);
                    int lastIndex = lines.Length - 1;
                    // Starting at index 1 skips the header row. An empty file has lastIndex -1, so
                    // the loop does not run.
                    for (int i = 1; i <= lastIndex; i++)
                    {
                        // The key is the text before the first comma; a line without a comma adds
                        // the whole line.
                        AvailableSettings.Add(lines[i].Split(new char[]
                        {
                            ','
                        })[0]);
                    }
                    // The file is read fully into memory before Save truncates it.
                    Save(Filepath, RemoveDefaultValues);
                }
                catch (Exception ex)
                {
                    ProjectData.SetProjectError(ex);
                    Exception ex2 = ex;
                    throw modLogger.Logger.LogException_LogOnly(ex2, "Update");
                }
                finally
                {
                    modLogger.Logger.Log("Exit", "Update");
                }
            }

            /// <summary>
            /// Produces "Key&lt;Delimiter&gt;Value" lines: field-based settings first, then every
            /// AdditionalParameters entry. With RemoveDefaultValues, only fields kept by
            /// FilterDefaultValues appear in the first part.
            /// </summary>
            public List<string> ToList(bool RemoveDefaultValues = false, string Delimiter = ",")
            {
                List<string> result;
                try
                {
                    modLogger.Logger.Log("Enter", "ToList");
                    List<string> list = new List<string>();
                    // When RemoveDefaultValues is false, every field goes through the ToDictionary
                    // extension, defaults included.
                    solvodexDictionary solvodexDictionary = RemoveDefaultValues ? FilterDefaultValues() : this.ToDictionary();
                    list.AddRange(from x in solvodexDictionary
                                  select x.Key + Delimiter + x.Value);
                    // Additional parameters are appended unfiltered, even when RemoveDefaultValues
                    // is set.
                    list.AddRange(from x in AdditionalParameters
                                  select x.Key + Delimiter + x.Value);
                    result = list;
                }
                catch (Exception ex)
                {
                    ProjectData.SetProjectError(ex);
                    Exception ex2 = ex;
                    throw modLogger.Logger.LogException_LogOnly(ex2, "ToList");
                }
                finally
                {
                    modLogger.Logger.Log("Exit", "ToList");
                }
                return result;
            }

            /// <summary>
            /// Returns name/value pairs for public fields whose value differs from a fresh
            /// instance's, plus any field named in AvailableSettings. For example, Debug set to
            /// true is kept as "True", while RequireAVS left at true is dropped.
            /// </summary>
            public solvodexDictionary FilterDefaultValues()
            {
                solvodexDictionary result;
                try
                {
                    modLogger.Logger.Log("Enter", "FilterDefaultValues");
                    solvodexDictionary solvodexDictionary = new solvodexDictionary();
                    // A new instance of the runtime type supplies the defaults, so a derived
                    // class's own initializers count. That type needs a public parameterless
                    // constructor, or Activator throws.
                    object defaults = RuntimeHelpers.GetObjectValue(Activator.CreateInstance(GetType()));
                    // GetFields() with no flags returns public fields only, so the private backing
                    // fields and the properties never appear in the output.
                    FieldInfo[] fields = GetType().GetFields();
                    for (int i = 0; i < fields.Length; i++)
                    {
                        FieldInfo fieldInfo = fields[i];
                        // Values are compared after Nz as text, ignoring case. A value changed
                        // only in case, such as "abc" to "ABC", counts as a default and is dropped
                        // unless its name is in AvailableSettings.
                        if (AvailableSettings.Contains(fieldInfo.Name) || string.Compare(solvodexCore.Nz(RuntimeHelpers.GetObjectValue(fieldInfo.GetValue(this)), ""), solvodexCore.Nz(RuntimeHelpers.GetObjectValue(fieldInfo.GetValue(RuntimeHelpers.GetObjectValue(defaults))), ""), true) != 0)
                        {
                            // Add on a duplicate name would depend on solvodexDictionary, but
                            // field names within one type are unique.
                            solvodexDictionary.Add(fieldInfo.Name, solvodexCore.Nz(RuntimeHelpers.GetObjectValue(fieldInfo.GetValue(this)), ""));
                        }
                    }
                    result = solvodexDictionary;
                }
                catch (Exception ex)
                {
                    ProjectData.SetProjectError(ex);
                    Exception ex2 = ex;
                    throw modLogger.Logger.LogException_LogOnly(ex2, "FilterDefaultValues");
                }
                finally
                {
                    modLogger.Logger.Log("Exit", "FilterDefaultValues");
                }
                return result;
            }

            /// <summary>
            /// Copies this instance's members onto Destination, then applies AdditionalParameters
            /// on top. Additional pairs therefore win where they name the same member. Destination
            /// is returned so the call can be chained.
            /// </summary>
            public SettingsBase ToClass(SettingsBase Destination)
            {
                // The false argument is passed to the extension method ToClass, which decides what
                // it controls.
                this.ToClass(Destination, false);
                // Applied second, so an additional pair overwrites the same-named member just
                // copied from this instance.
                AdditionalParameters.ToClass(Destination);
                return Destination;
            }

            public void GetGatewayURL()
            {
            }
        }
    }
}
