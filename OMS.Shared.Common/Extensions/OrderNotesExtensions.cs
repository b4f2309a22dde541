/*
 * Turns order notes into numbered text for reports. GetOrderNoteForReport builds a single
 * plain-text block, while FormatOrderNotes and FormatSmOrderNotes rewrite each note's fields in
 * place as styled HTML.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using OMS.Shared.Common.Models;

namespace OMS.Shared.Common.Extensions
{
	public static class OrderNotesExtensions
	{
		private const string OrderNote = "Order Note";

		private const string OrderNoteHeaderStyle =
			@"style=""font-family:Segoe UI; font-size:9pt; font-weight:bold; color:rgb(59, 59, 59)""";

		private const string OrderNoteHeaderSmStyle =
			@"style=""font-family:Segoe UI; font-size:7.5pt; font-weight:bold; color:rgb(59, 59, 59)""";

		private const string OrderNoteStyle =
			@"style=""font-family:Segoe UI; font-size:9pt; font-weight:normal; color:rgb(59, 59, 59)""";

		private const string OrderNoteSmStyle =
			@"style=""font-family:Segoe UI; font-size:7.5pt; font-weight:normal; color:rgb(59, 59, 59)""";


		/// <summary>
		/// Applies the caller's filter, drops notes whose Text is null or whitespace, then numbers
		/// the rest from 1. For example, [A, blank, B] gives "Order Note 1: A" and "Order Note 2:
		/// B", each ending in CRLF. Text is not HTML-encoded here, and if no notes match the result
		/// is an empty string.
		/// </summary>
		public static string GetOrderNoteForReport(this IList<IOrderNoteModel> notes,
			Func<IOrderNoteModel, bool> filter)
		{
			var sb = new System.Text.StringBuilder();

			var filteredNotes = notes.Where(filter).Where(c => !string.IsNullOrWhiteSpace(c.Text))
				.Select(c => c.Text).ToArray();

			var norderNote = 1;
			foreach (var note in filteredNotes)
			{
				sb.Append($"{OrderNote} {norderNote}: {note}\r\n");
				norderNote++;
			}

			return sb.ToString();
		}

		/// <summary>
		/// Overwrites Text on the caller's objects and returns the same list. Calling it twice
		/// would encode and wrap the already formatted HTML a second time.
		/// </summary>
		public static IList<IReportOrderNoteModel> FormatOrderNotes(this IList<IReportOrderNoteModel> notes)
		{
			var norderNote = 1;
			foreach (var note in notes)
			{
				note.Text = $"<b {OrderNoteHeaderStyle}>{OrderNote} {norderNote}: </b><b {OrderNoteStyle}>{WebUtility.HtmlEncode(note.Text)}</b><br><br>";
				norderNote++;
			}

			return notes;
		}

		public static IList<IReportOrderNoteModel> FormatSmOrderNotes(this IList<IReportOrderNoteModel> notes)
		{
			var norderNote = 1;
			foreach (var note in notes)
			{
				// Unlike FormatOrderNotes, this puts the numbered header into Name and leaves only
				// the encoded body in Text.
				note.Name = $"<b {OrderNoteHeaderSmStyle}>{OrderNote} {norderNote}:</b><br>";
				note.Text = $"<b {OrderNoteSmStyle}>{WebUtility.HtmlEncode(note.Text)}</b><br><br>";
				norderNote++;
			}

			return notes;
		}
	}
}
