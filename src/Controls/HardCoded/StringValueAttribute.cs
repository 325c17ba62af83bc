/*
 * Attribute that carries a display string for an enum member. Under the el-GR language code, the
 * English key passed in is swapped for its Greek text; otherwise the key is kept as given.
 */
using OblaVik.Languages;
using System;

namespace OblaVik.Controls.HardCoded
{
	public class StringValueAttribute : Attribute
	{
		#region Properties

		private string _value;

		#endregion Properties

		#region Constractors

		public StringValueAttribute(string value)
		{
			// The language is checked inside the constructor, so the result depends on
			// LanguageCode at the moment each attribute instance is created.
			if(LanguageBase.LanguageCode.Equals("el-GR"))
			{
				// A key not listed below leaves _value unset, so Value returns null for it under
				// el-GR.
				switch (value)
				{
					case "views":
						_value = "επισκεψιμότητα";
						break;

					case "relevance":
						_value = "σχετικότητα";
						break;

					case "published":
						_value = "δημοσιεύεται";
						break;

					case "rating":
						_value = "ψήφους";
						break;

					case "default":
						_value = "προεπιλεγμένο";
						break;

					case "uploader":
						_value = "κάτοχο";
						break;

					case "music":
						_value = "μουσική";
						break;

					case "animals":
						_value = "ζώα";
						break;

					case "how to":
						_value = "οδηγούς";
						break;

					case "news":
						_value = "νέα & ειδήσεις";
						break;

					case "games":
						_value = "παιχνίδια";
						break;

					case "entertainment":
						_value = "ψυχαγωγία";
						break;

					case "most discussed":
						_value = "πιο σχολιασμένα";
						break;

					case "most popular":
						_value = "πιο δημοφιλή";
						break;

					case "most recent":
						_value = "πιο πρόσφατα";
						break;

					case "top rated":
						_value = "κορυφαία";
						break;
				}
			}
			else
			{
				_value = value;
			}

		}

		#endregion Constractors

		#region Methods

		public string Value
		{
			get { return _value; }
		}

		#endregion Methods
	}
}
