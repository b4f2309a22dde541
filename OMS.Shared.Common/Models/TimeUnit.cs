/*
 * A named amount of time rendered as relative past-time text.
 */
using OMS.Shared.Common.Interfaces;

namespace OMS.Shared.Common.Models
{
	public class TimeUnit : ITimeUnit
	{
		public string Name { get; }

		public int Value { get; }

		public TimeUnit(string name, int value)
		{
			this.Name = name;
			this.Value = value;
		}

		/// <summary>
		/// With name "hour", 3 gives "3 hours ago", 1 gives "1 hour ago" and 0 or less "less than a
		/// hour ago"; a non-empty prefix is put in front with a space.
		/// </summary>
		public string ToString(string prefix)
		{
			var prefixString = string.IsNullOrEmpty(prefix) ? "" : prefix + " ";

			var postfix = this.Value > 1 ? "s" : "";

			if (this.Value <= 0)
			{
				return $"{prefixString}less than a {this.Name} ago";
			}
			else
			{
				return $"{prefixString}{Value} {this.Name}{postfix} ago";

			}
		}
	}
}
