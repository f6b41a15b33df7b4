/*
 * Periodically resizes the traffic agent layer to match the city population.
 */
using UnityEngine;

public class TrafficSimulator : GameBehaviour
{
	private AgentLayer traffic;

	public int peoplePerCar = 100;

	public override int Frequency
	{
		get { return 7; }
	}

	protected override int FrequencyVariation
	{
		get { return 3; }
	}

	public override void OnBehaviourStart (bool isLoading)
	{
		traffic = this.City.GetLayer<AgentLayer>("Traffic");
	}

	public override void OnBehaviourUpdate ()
	{
		// Integer division, so a population of 250 with 100 people per car gives 2 cars.
		int cars = this.City.Population / peoplePerCar;
		traffic.Resize(cars);
	}
}
