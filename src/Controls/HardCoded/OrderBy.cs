namespace OblaVik.Controls.HardCoded
{
	/// <summary>
	/// The orders of search results; the lower-cased name is the feed's orderby value
	/// (ViewCount is sent as "viewCount").
	/// </summary>
	public enum OrderBy
	{
		[StringValue("relevance")]
		Relevance,

		[StringValue("views")]
		ViewCount,

		[StringValue("published")]
		Published,

		[StringValue("rating")]
		Rating
	} //enum
} //namespace
