namespace ZenteTec
{
	/// <summary>
	/// The screens PIQStartPage can open. SAOZenteTecView takes the value as its tab bar height, and
	/// the standalone picks screen has no tab bar, so Picks is 0.
	/// </summary>
	public enum ViewType
	{
		Picks = 0
	}
}
