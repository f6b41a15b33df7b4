/// <summary>
/// Trait with no logic of its own; units are told apart by whether they have it.
/// </summary>
public class Tree : GameBehaviour
{
	public override bool IsTrait
	{
		get
		{
			return true;
		}
	}
}
