// Statistics' index of each "power-up used many times" counter (the order of its limits and of its achievements).
public enum enm_ManyPowerUp
{
	/// <summary>
	/// These values are used as indices, so add new ones only at the end.
	/// </summary>
	eRewind,
	eFreezing,
	eGoodNight,
	eLevelUp,
	eCentrifuge
}
