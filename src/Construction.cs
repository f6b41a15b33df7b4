/*
 * Stores a unit's construction stage in its "Construction" resource bin, so Durability can read it
 * as a fraction of the last stage.
 */
using UnityEngine;

[RequireComponent(typeof(Unit))]
public class Construction : GameBehaviour
{
    [SerializeField]
    private ConstructionType constructionType;

    private CityResourceBin constructionBin;

    public float Durability
    {
        get
        {
            // Max is the count of ConstructionType values minus one, so with four values a type
            // whose integer value is 2 gives 2/3.
            return (float)this.constructionBin.Value / (float)this.constructionBin.Max;
        }
    }

    public override bool IsTrait
    {
        get
        {
            return true;
        }
    }

    public override void OnBehaviourStart(bool isLoading)
    {
        this.constructionBin = this.Unit.Resources.GetBin("Construction");
        this.constructionBin.Max = System.Enum.GetValues(typeof(ConstructionType)).Length - 1;
        this.constructionBin.Value = (int)this.constructionType;
    }
}
