namespace Assets.Game.Enums
{
	/// <summary>
	/// Byte-backed; discount entries start at 15, after every base item. None is 0, the default
	/// of a deal that sells no in-app product; stored values use the names, so they keep their
	/// meaning.
	/// </summary>
	public enum PurchaseType : byte
	{
		None,
		freebombs,
		disableads,
		bombpack5,
		bombpack10,
		bombpack30,
		bombpack60,
		restorehearts,
		unblocklevels,
		gems100,
		gems300,
		gems500,
		gems900,
		gems2000,
		gems5000,
		gems100discount,
		gems300discount,
		gems500discount,
		gems900discount,
		gems2000discount,
		gems5000discount,
		bombpack10discount,
		bombpack30discount,
		bombpack60discount
	}
}
