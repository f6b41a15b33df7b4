/// <summary>
/// Base for one-shot start scripts. OnGameStart runs on the first update, and the behaviour then
/// unregisters itself from the Time layer. If the city says start scripts should not run, the
/// behaviour is marked done and unregistered at start instead.
/// </summary>
public class GameStartBehaviour : GameBehaviour
{
	private bool hasBeenExecuted;

	private TimeLayer timeLayer;

	public override int Frequency
	{
		get
		{
			return 1;
		}
	}

	public override void OnBehaviourUpdate()
	{
		if (!hasBeenExecuted)
		{
			OnGameStart();
			hasBeenExecuted = true;
			timeLayer.Unregister(this);
		}
	}

	public override void OnBehaviourStart(bool isLoading)
	{
		base.OnBehaviourStart(isLoading);
		timeLayer = City.GetLayer<TimeLayer>("Time");
		if (!City.ShouldExecuteGameStartScripts)
		{
			hasBeenExecuted = true;
			timeLayer.Unregister(this);
		}
	}

	protected virtual void OnGameStart()
	{
	}
}
