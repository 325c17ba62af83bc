using System;
using System.Linq;

namespace OblaVik.Controls.HardCoded
{
	public static class StringValueExtension
	{
		/// <summary>
		/// The value of the member's StringValue attribute, or null when it has none. The attribute
		/// is built anew on each call, so the text follows the language active at that moment.
		/// </summary>
		public static string GetStringValue(this Enum value)
		{
			StringValueAttribute attribute = value.GetType().GetField(value.ToString())
				.GetCustomAttributes(typeof(StringValueAttribute), false).FirstOrDefault() as StringValueAttribute;

			return attribute == null ? null : attribute.Value;
		} //GetStringValue()
	} //class
} //namespace
