/// <summary>
/// Immutable pairing of a character's ID with its unlock price.
/// </summary>
public class Character
{
	public int ID { get; private set; }
	public int CostInUnits { get; private set; }

	public Character(int id, int costInUnits)
	{
		ID = id;
		CostInUnits = costInUnits;
	}
}
