namespace OblaVik.Controls.HardCoded
{
	/// <summary>
	/// The video categories a search can be narrowed to. The names are the feed's category terms.
	/// </summary>
	public enum SearchCategories
	{
		[StringValue("music")]
		Music,

		[StringValue("animals")]
		Animals,

		[StringValue("how to")]
		Howto,

		[StringValue("news")]
		News,

		[StringValue("games")]
		Games,

		[StringValue("entertainment")]
		Entertainment
	} //enum
} //namespace
