/*
 * Sends text to a Slack incoming webhook, either as a plain message or as one colored attachment.
 * Each public Try* method checks the hook, logs and swallows failures, and returns a bool. Each
 * Send* method builds a SlackPayload from the text, which passes through ResolveMarkup and then
 * CombineUsersText, and lets exceptions propagate. Every path ends in SendHookAsync, which masks
 * the text, serializes the payload and posts it; the synchronous SendHook blocks on that same
 * task. The nested classes describe the webhook target, the mention tags and the JSON payload
 * shape.
 */
using System;
using System.Drawing;
using System.Net.Http;
using System.Linq;
using System.Threading.Tasks;

namespace xCore
{
	public static class xSlack
	{
		/// <summary>
		/// Returns false without throwing when the hook is null or any step throws; in the throwing
		/// case it logs the subject and text before the exception. True means the post finished
		/// without an exception.
		/// </summary>
		public static bool TrySendMessage(SlackHook hook, string subjectUsername, string text, Color borderColor, SlackEntity[] alertUsers = null)
		{
			try
			{
				if (hook is null)
				{
					modLogger.Logger.Log("SlackHook not set.", "TrySendMessage");
					return false;
				}

				// Color's default is Color.Empty, so passing an empty color selects a plain text
				// message and any other color selects a bordered attachment.
				if (borderColor == default)
				{
					SendMessage(hook, subjectUsername, text, alertUsers);
				}
				else
				{
					SendAttachment(hook, subjectUsername, text, alertUsers, borderColor);
				}

				return true;
			}
			catch (Exception ex)
			{
				modLogger.Logger.Log($"Slack Subject: {subjectUsername}  Message: {text}", "TrySendMessage");
				modLogger.Logger.LogException_LogOnly(ex, "TrySendMessage");
				return false;
			}
		}

		/// <summary>
		/// Same contract as the colored overload, but it always sends a plain text message.
		/// </summary>
		public static bool TrySendMessage(SlackHook hook, string subjectUsername, string text, SlackEntity[] alertUsers = null)
		{
			try
			{
				if (hook is null)
				{
					modLogger.Logger.Log("SlackHook not set.", "TrySendMessage");
					return false;
				}

				SendMessage(hook, subjectUsername, text, alertUsers);

				return true;
			}
			catch (Exception ex)
			{
				modLogger.Logger.Log($"Slack Subject: {subjectUsername}  Message: {text}", "TrySendMessage");
				modLogger.Logger.LogException_LogOnly(ex, "TrySendMessage");
				return false;
			}
		}

		/// <summary>
		/// Async form of the colored overload. ConfigureAwait(false) lets the continuation run on
		/// any thread instead of the caller's context.
		/// </summary>
		public static async Task<bool> TrySendMessageAsync(SlackHook hook, string subjectUsername, string text, Color borderColor, SlackEntity[] alertUsers = null)
		{
			try
			{
				if (hook is null)
				{
					modLogger.Logger.Log("SlackHook not set.", "TrySendMessageAsync");
					return false;
				}

				if (borderColor == default)
				{
					await SendMessageAsync(hook, subjectUsername, text, alertUsers).ConfigureAwait(false);
				}
				else
				{
					await SendAttachmentAsync(hook, subjectUsername, text, alertUsers, borderColor).ConfigureAwait(false);
				}

				return true;
			}
			catch (Exception ex)
			{
				modLogger.Logger.Log($"Slack Subject: {subjectUsername}  Message: {text}", "TrySendMessageAsync");
				modLogger.Logger.LogException_LogOnly(ex, "TrySendMessageAsync");
				return false;
			}
		}

		public static async Task<bool> TrySendMessageAsync(SlackHook hook, string subjectUsername, string text, SlackEntity[] alertUsers = null)
		{
			try
			{
				if (hook is null)
				{
					modLogger.Logger.Log("SlackHook not set.", "TrySendMessageAsync");
					return false;
				}

				await SendMessageAsync(hook, subjectUsername, text, alertUsers).ConfigureAwait(false);

				return true;
			}
			catch (Exception ex)
			{
				modLogger.Logger.Log($"Slack Subject: {subjectUsername}  Message: {text}", "TrySendMessageAsync");
				modLogger.Logger.LogException_LogOnly(ex, "TrySendMessageAsync");
				return false;
			}
		}

		/// <summary>
		/// Unlike the Try* methods, this throws on failure, including a null hook, which fails when
		/// the hook's Url is read. The thrown object is whatever LogException_LogOnly returns.
		/// </summary>
		public static void SendMessage(SlackHook hook, string subjectUsername, string text, SlackEntity[] alertUsers = null)
		{
			try
			{
				var payload = new SlackPayload()
				{
					username = subjectUsername,
					text = CombineUsersText(alertUsers, ResolveMarkup(text))
				};
				SendHook(hook, payload);
			}
			catch (Exception ex)
			{
				throw modLogger.Logger.LogException_LogOnly(ex, "SendMessage");
			}
		}

		public static async Task SendMessageAsync(SlackHook hook, string subjectUsername, string text, SlackEntity[] alertUsers = null)
		{
			try
			{
				var payload = new SlackPayload()
				{
					username = subjectUsername,
					text = CombineUsersText(alertUsers, ResolveMarkup(text))
				};
				await SendHookAsync(hook, payload).ConfigureAwait(false);
			}
			catch (Exception ex)
			{
				throw modLogger.Logger.LogException_LogOnly(ex, "SendMessageAsync");
			}
		}

		/// <summary>
		/// The finally block logs "Exit" on every path, including the early false return for a null
		/// hook and the logged failure.
		/// </summary>
		public static bool TrySendAttachment(SlackHook hook, string subjectUsername, string text, SlackEntity[] alertUsers, Color borderColor)
		{
			try
			{
				modLogger.Logger.Log("Enter", "TrySendAttachment");

				if (hook is null)
				{
					modLogger.Logger.Log("SlackHook not set.", "TrySendAttachment");
					return false;
				}

				SendAttachment(hook, subjectUsername, text, alertUsers, borderColor);

				return true;
			}
			catch (Exception ex)
			{
				modLogger.Logger.Log($"Slack Subject: {subjectUsername}  Message: {text}", "TrySendAttachment");
				modLogger.Logger.LogException_LogOnly(ex, "TrySendAttachment");
				return false;
			}
			finally
			{
				modLogger.Logger.Log("Exit", "TrySendAttachment");
			}
		}

		public static async Task<bool> TrySendAttachmentAsync(SlackHook hook, string subjectUsername, string text, SlackEntity[] alertUsers, Color borderColor)
		{
			try
			{
				modLogger.Logger.Log("Enter", "TrySendAttachmentAsync");

				if (hook is null)
				{
					modLogger.Logger.Log("SlackHook not set.", "TrySendAttachmentAsync");
					return false;
				}

				await SendAttachmentAsync(hook, subjectUsername, text, alertUsers, borderColor).ConfigureAwait(false);

				return true;
			}
			catch (Exception ex)
			{
				modLogger.Logger.Log($"Slack Subject: {subjectUsername}  Message: {text}", "TrySendAttachmentAsync");
				modLogger.Logger.LogException_LogOnly(ex, "TrySendAttachmentAsync");
				return false;
			}
			finally
			{
				modLogger.Logger.Log("Exit", "TrySendAttachmentAsync");
			}
		}

		/// <summary>
		/// The text, with markup resolved and mentions added, goes in the attachment rather than
		/// the payload's top-level text. The color is sent as an HTML hex string.
		/// </summary>
		public static void SendAttachment(SlackHook hook, string subjectUsername, string text, SlackEntity[] alertUsers, Color borderColor)
		{
			try
			{
				var payload = new SlackPayload()
				{
					username = subjectUsername,
					attachments = new[] {
						new SlackAttachment()
						{
							text = CombineUsersText(alertUsers, ResolveMarkup(text)),
							color = borderColor.ToHexHTML()
						}
					}
				};
				SendHook(hook, payload);
			}
			catch (Exception ex)
			{
				throw modLogger.Logger.LogException_LogOnly(ex, "SendAttachment");
			}
		}

		public static async Task SendAttachmentAsync(SlackHook hook, string subjectUsername, string text, SlackEntity[] alertUsers, Color borderColor)
		{
			try
			{
				var payload = new SlackPayload()
				{
					username = subjectUsername,
					attachments = new[] {
						new SlackAttachment()
						{
							text = CombineUsersText(alertUsers, ResolveMarkup(text)),
							color = borderColor.ToHexHTML()
						}
					}
				};
				await SendHookAsync(hook, payload).ConfigureAwait(false);
			}
			catch (Exception ex)
			{
				throw modLogger.Logger.LogException_LogOnly(ex, "SendAttachmentAsync");
			}
		}

		/// <summary>
		/// Blocks the calling thread until the async upload finishes. Task.Wait delivers any
		/// failure wrapped in an AggregateException, which is then logged and rethrown.
		/// </summary>
		private static void SendHook(SlackHook hook, SlackPayload payload)
		{
			try
			{
				modLogger.Logger.Log("Enter", "SendHook");

				SendHookAsync(hook, payload).Wait();
			}
			catch (Exception ex)
			{
				throw modLogger.Logger.LogException_LogOnly(ex, "SendHook");
			}
			finally
			{
				modLogger.Logger.Log("Exit", "SendHook");
			}
		}

		private static async Task SendHookAsync(SlackHook hook, SlackPayload payload)
		{
			try
			{
				modLogger.Logger.Log("Enter", "SendHookAsync");

				// Mask sensitive data
				payload.text = solvodexCore.MaskSensitiveData(payload.text, false);
				// Masking changes the payload object in place, so the caller's payload and its
				// attachments hold masked text after this call. A null attachments array is
				// treated as empty.
				var attachments = payload.attachments ?? Array.Empty<SlackAttachment>();
				for (int i = 0, loopTo = attachments.Length - 1; i <= loopTo; i++)
				{
					SlackAttachment item = attachments[i];
					item.text = solvodexCore.MaskSensitiveData(item.text, false);
				}

				// Null properties are left out of the JSON, while false and 0 values are written.
				// The serializer escapes a literal backslash-n from the text as
				// backslash-backslash-n; the Replace turns it back into a JSON newline escape, so
				// Slack shows a line break instead of the two characters.
				await xWeb.UploadStringAsync(hook.Url, payload.ToJSON(Newtonsoft.Json.NullValueHandling.Ignore, Newtonsoft.Json.DefaultValueHandling.Include, false).Replace(@"\\n", @"\n"), "application/json", 60000, false).ConfigureAwait(false);
			}
			catch (Exception ex)
			{
				throw modLogger.Logger.LogException_LogOnly(ex, "SendHookAsync");
			}
			finally
			{
				modLogger.Logger.Log("Exit", "SendHookAsync");
			}
		}

		private static string CombineUsersText(SlackEntity[] alertUsers, string text)
		{
			// With alertUsers null this is null; null entries in the array give null tags.
			// Otherwise the tags are joined with spaces, e.g. a SlackUser "U1" and a SlackGroup
			// "here" give "<@U1> <!here>".
			string alertUsersText = alertUsers?.ToList().ConvertAll(x => x?.Tag).ToJoin(" ");
			// The literal backslash-n here becomes a real line break after the Replace in
			// SendHookAsync, and the underscores show the computer line in italics.
			string computerName = $@"\n_Computer: {solvodexCore.ComputerName()}_";
			// Order is mentions, then the message, then the computer line, e.g. "<@U1> Hi
			// \n_Computer: PC1_".
			return new[] { alertUsersText, text, computerName }.ToJoin(" ");
		}

		/// <summary>
		/// Wrap the refnum for later replacement with a link to the report
		/// </summary>
		public static string SlackRefnum(long refnum) => $"<refnum>{refnum}</refnum>";

		/// <summary>
		/// Replace the markup with the final format
		/// </summary>
		private static string ResolveMarkup(string text) => ResolveMarkup(text, "refnum", "<https://reports.example/report/rptpwd/{0}|{0}>");

		/// <summary>
		/// Replace the markup with the final format
		/// </summary>
		private static string ResolveMarkup(string text, string tag, string format)
		{
			try
			{
				string tagOpen = $"<{tag}>";
				string tagClose = $"</{tag}>";

				// Each pass takes the content between an opening and a closing tag and replaces
				// every copy of that exact tagged span with the formatted result. The loop stops
				// once BetweenString returns null or empty. An empty pair such as
				// "<refnum></refnum>" also ends the loop, leaving any later tags as they are.
				while (true)
				{
					string rep = text.BetweenString(tagOpen, tagClose);
					if (rep.IsNullOrEmpty())
						break;
					// For "see <refnum>42</refnum>", rep is "42" and the whole tagged span is
					// replaced by the format applied to "42". The tags are gone afterward, which
					// moves the loop on to the next one.
					text = text.Replace($"{tagOpen}{rep}{tagClose}", solvodexCore.F(format, rep));
				}

				return text;
			}
			catch (Exception ex)
			{
				throw modLogger.Logger.LogException_LogOnly(ex, "ResolveMarkup");
			}
		}

		public static string ConformMessageForSlack(string message)
		{
			if (message.IsNullOrEmpty())
				return message;

			// "\r\n" must be replaced before the lone "\r" and "\n", or one Windows line break
			// would become two. Line breaks become the two characters backslash-n, which
			// SendHookAsync later turns into real newlines. Null or empty input is returned
			// unchanged.
			return message
			   .Replace("<b>", "*")
			   .Replace("</b>", "*")
			   .Replace("<strong>", "*")
			   .Replace("</strong>", "*")
			   .Replace("\r\n", @"\n")
			   .Replace("\r", @"\n")
			   .Replace("\n", @"\n")
			   .Replace("<br />", @"\n");
		}

		public class Slack 
		{
			/// <summary>
			/// Mention tokens meant to be placed into message text. They are settable statics, so a
			/// change applies to every later message.
			/// </summary>
			public static string Here { get; set; } = "<!here|here>";
			public static string Channel { get; set; } = "<!channel|channel>";
		}

		public class SlackHook
		{
			public readonly string ChannelName;
			public readonly string Url;

			[Obsolete("Use a constructor that does not require a Url")]
			public SlackHook(string url)
			{
				this.Url = url;
			}

			public SlackHook(string accountID, string channelName, string urlSuffix)
			{
				this.ChannelName = channelName;
				// The Url is built before the suffix is checked. A suffix must contain exactly one
				// '/', such as "AAA/BBB"; any other count throws InvalidValueException, and no
				// instance is created.
				this.Url = String.Format("https://hooks.slack.com/services/{0}/{1}", accountID, urlSuffix);

				if (solvodexCore.CountCharacter(urlSuffix, '/') != 1)
					throw new InvalidValueException("Invalid Slack Url Suffix");
			}
		}

		public abstract class SlackEntity
		{
			public readonly string EntityID;
			public abstract string Tag { get; }

			public SlackEntity(string entityID)
			{
				this.EntityID = entityID;
			}
		}

		public class SlackUser : SlackEntity
		{
			public SlackUser(string id) : base(id) { }

			public override string Tag => $"<@{this.EntityID}>";
		}

		public class SlackGroup : SlackEntity
		{
			public SlackGroup(string name) : base(name) { }

			/// <summary>
			/// A group tag uses the "&lt;!name&gt;" form, so the entity is a name such as "here" or
			/// "channel".
			/// </summary>
			public override string Tag => $"<!{this.EntityID}>";
		}

		/// <summary>
		/// Lowercase property names are the JSON keys the webhook receives. Only username, text and
		/// attachments are set in this class; the unset channel is left out as null, while the two
		/// unfurl flags are always sent as false.
		/// </summary>
		public class SlackPayload
		{
			private string _channel;

			public string channel
			{
				get
				{
					return _channel;
				}

				set
				{
					_channel = value;
				}
			}

			private string _username;

			public string username
			{
				get
				{
					return _username;
				}

				set
				{
					_username = value;
				}
			}

			private string _text;

			public string text
			{
				get
				{
					return _text;
				}

				set
				{
					_text = value;
				}
			}

			private bool _unfurl_links;

			public bool unfurl_links
			{
				get
				{
					return _unfurl_links;
				}

				set
				{
					_unfurl_links = value;
				}
			}

			private bool _unfurl_media;

			public bool unfurl_media
			{
				get
				{
					return _unfurl_media;
				}

				set
				{
					_unfurl_media = value;
				}
			}

			private SlackAttachment[] _attachments;

			public SlackAttachment[] attachments
			{
				get
				{
					return _attachments;
				}

				set
				{
					_attachments = value;
				}
			}
		}

		/// <summary>
		/// Only text and color are set in this class. Every other string left null is left out of
		/// the JSON.
		/// </summary>
		public class SlackAttachment
		{
			private string _fallback;

			public string fallback
			{
				get
				{
					return _fallback;
				}

				set
				{
					_fallback = value;
				}
			}

			private string _color;

			public string color
			{
				get
				{
					return _color;
				}

				set
				{
					_color = value;
				}
			}

			private string _pretext;

			public string pretext
			{
				get
				{
					return _pretext;
				}

				set
				{
					_pretext = value;
				}
			}

			private string _author_name;

			public string author_name
			{
				get
				{
					return _author_name;
				}

				set
				{
					_author_name = value;
				}
			}

			private string _author_link;

			public string author_link
			{
				get
				{
					return _author_link;
				}

				set
				{
					_author_link = value;
				}
			}

			private string _author_icon;

			public string author_icon
			{
				get
				{
					return _author_icon;
				}

				set
				{
					_author_icon = value;
				}
			}

			private string _title;

			public string title
			{
				get
				{
					return _title;
				}

				set
				{
					_title = value;
				}
			}

			private string _title_link;

			public string title_link
			{
				get
				{
					return _title_link;
				}

				set
				{
					_title_link = value;
				}
			}

			private string _text;

			public string text
			{
				get
				{
					return _text;
				}

				set
				{
					_text = value;
				}
			}

			private string _mrkdwn_in;

			public string mrkdwn_in
			{
				get
				{
					return _mrkdwn_in;
				}

				set
				{
					_mrkdwn_in = value;
				}
			}

			private string _image_url;

			public string image_url
			{
				get
				{
					return _image_url;
				}

				set
				{
					_image_url = value;
				}
			}

			private string _thumb_url;

			public string thumb_url
			{
				get
				{
					return _thumb_url;
				}

				set
				{
					_thumb_url = value;
				}
			}

			private string _footer;

			public string footer
			{
				get
				{
					return _footer;
				}

				set
				{
					_footer = value;
				}
			}

			private string _footer_icon;

			public string footer_icon
			{
				get
				{
					return _footer_icon;
				}

				set
				{
					_footer_icon = value;
				}
			}

			/// <summary>
			/// As an int it is never null, so it is always serialized, as 0 unless set.
			/// </summary>
			private int _ts;

			public int ts
			{
				get
				{
					return _ts;
				}

				set
				{
					_ts = value;
				}
			}
		}
	}
}
