// Statistics' names for the power-ups; each value is PowerUpManager.ePowerUpType's index of the same power-up.
public enum PowerUpNames
{
	/// <summary>
	/// Values are cast from ePowerUpType, so reordering that enum renumbers these too.
	/// </summary>
	eRewind		= (int)PowerUpManager.ePowerUpType.REWIND,
	ePowerUp	= (int)PowerUpManager.ePowerUpType.FREEZING,
	ePoison		= (int)PowerUpManager.ePowerUpType.FIRERAIN,
	eGoodNight	= (int)PowerUpManager.ePowerUpType.GOODNIGHT,
	eEarthquake	= (int)PowerUpManager.ePowerUpType.CENTRIFUGE,
	eLevelUp	= (int)PowerUpManager.ePowerUpType.LEVELUP
}
