// Enemies that come from outside this game's enemy data. ShellGenerator keeps them off circle 1; no enemy ID of this game (0..36) is one of them.
public class ExternalEnemyXMLManager
{
	public enum ExternalEnemyType
	{
		/// <summary>
		/// Members hold -4..-1, below every enemy ID of this game.
		/// </summary>
		METEXTERMINATOR = -4,
		CENTRIFUGETURRETAIMSTEP,
		PARIDLESHOOTER,
		GENERATORTURRETAIMSTEP
	}
}
