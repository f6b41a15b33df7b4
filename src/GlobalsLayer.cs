using System.Collections.Generic;

/// <summary>
/// Holds the city-wide simulators as GameBehaviours on its own object and starts them once every
/// layer is initialised; nothing else starts them.
/// </summary>
public class GlobalsLayer : CityLayer
{
    private bool isLoading;

    public override void InitializeLayer(City city, Dictionary<string, object> data)
    {
        base.InitializeLayer(city, data);
        this.isLoading = data != null;
    }

    /// <summary>
    /// Started here rather than in InitializeLayer because they register with the Time layer and
    /// look up other layers.
    /// </summary>
    public override void PostInitializeLayer()
    {
        foreach (var behaviour in this.GetComponents<GameBehaviour>())
        {
            behaviour.RunOnBehaviourStart(this.isLoading);
        }
    }

    /// <summary>
    /// Saves an empty part so that a loaded city starts its simulators as loading.
    /// </summary>
    public override Dictionary<string, object> SaveLayer()
    {
        return new Dictionary<string, object>();
    }
}
