namespace OblaVik.Controls.HardCoded
{
	/// <summary>
	/// Where a search looks: the general videos feed, one uploader's videos, or a standard feed.
	/// </summary>
	public enum SearchTerm
	{
		[StringValue("default")]
		Default,

		[StringValue("uploader")]
		Uploader,

		[StringValue("most discussed")]
		MostDiscussed,

		[StringValue("most popular")]
		MostPopular,

		[StringValue("most recent")]
		MostRecent,

		[StringValue("top rated")]
		TopRated
	} //enum
} //namespace
