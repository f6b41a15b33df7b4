using System;
using System.Linq;
using UnityEngine;

/// <summary>
/// City, Unit and UnitsLayer stay null until RunOnBehaviourStart finds a City and its Time layer,
/// so RunOnBehaviourEnd depends on that start having succeeded.
/// </summary>
public abstract class GameBehaviour : MonoBehaviour
{

    // Backing field for the Priority property
    [SerializeField]
    private int priority;

    // Backing field for the IsEnabled property
    [SerializeField]
    private bool isEnabled = true;

    /// <summary>
    /// City this behaviour belongs to
    /// </summary>
    public City City { get; private set; }

    // Returns null by default
    // Override and return something if
    // you want to assign a custom trait name
    public virtual string CustomTrait
    {
        get { return null; }
    }

    /// <summary>
    /// How often the behaviour should run
    /// </summary>
    public virtual int Frequency
    {
        get { return 0; }
    }

    /// <summary>
    /// How much variation there is in the frequency
    /// </summary>
    protected virtual int FrequencyVariation
    {
        get { return 0; }
    }

    public int FrequencyWithVariation
    {
        get
        {
            // With no variation the plain Frequency is returned and no random number is drawn.
            if (FrequencyVariation == 0)
            {
                return Frequency;
            }
            else
            {
                // Unity's integer Random.Range excludes its upper bound, so the +1 makes the
                // result run from Frequency to Frequency + FrequencyVariation inclusive. For
                // example, Frequency 10 and variation 3 give 10 to 13, and each read draws a new
                // value.
                return Frequency + UnityEngine.Random.Range(0, FrequencyVariation + 1);
            }
        }
    }

    /// <summary>
    /// Whether this behaviour represents a trait or not
    /// </summary>
    public virtual bool IsTrait
    {
        get { return false; }
    }

    /// <summary>
    /// Whether this behaviour is affected by updates or not
    /// </summary>
    public bool IsEnabled {
        get { return this.isEnabled; }
        set { this.isEnabled = value; }
    }

    /// <summary>
    ///  Behaviour priority. Higher values get called first
    /// </summary>
    public int Priority {
		get { return this.priority; }
		set { this.priority = value; }
	}

    /// <summary>
    /// The name of the trait this behaviour represents
    /// This defaults to the name of the implementing class,
    /// provided that CustomTrait has not been overridden
    /// </summary>
    public string TraitName
    {
        // Any non-null CustomTrait replaces the class name; only null falls back to it.
        get { return CustomTrait ?? this.GetType().Name; }
    }

    /// <summary>
    /// If the behaviour is attached to a unit
    /// Unit refers to this unit
    /// </summary>
    public Unit Unit { get; private set; }

    /// <summary>
    /// Fast acces to the City's UnitsLayer
    /// </summary>
    public UnitsLayer UnitsLayer { get; private set; }

    /// <summary>
    /// Called every update cycle, if IsEnabled is true
    /// </summary>
    public virtual void OnBehaviourUpdate()
    {
        return;
    }

    /// <summary>
    /// Called when the behaviour is removed
    /// </summary>
    /// <param name="isBulldozer">
    /// Whether the behaviour was removed by the bulldoze tool
    /// </param>
    public void RunOnBehaviourEnd(bool isBulldozer)
    {
        // Run the behaviour's own hook
        this.OnBehaviourEnd(isBulldozer);

        // Unregister the behaviour from the
        // TimeLayer if applicable
        if (this.City != null && this.Frequency != 0)
        {
            TimeLayer tLayer = this.City.GetLayer<TimeLayer>("Time");
            if (tLayer != null)
            {
                tLayer.Unregister(this);
            }
        }

        // Unregister the behaviour from the
        // UnitLayer if applicable
        if (this.City != null && this.Unit != null && this.IsTrait)
        {
            this.UnitsLayer.UnregisterTrait(this);
        }
    }

    /// <summary>
    ///  Called whenever the behavior is instanced
    /// </summary>
    /// <param name="isLoading">
    /// If the game is being loaded or not
    /// </param>
    public void RunOnBehaviourStart(bool isLoading)
    {
        // Save a reference back to its City
        this.City = this.GetComponentInParent<City>();
        // Returning here leaves City null, so RunOnBehaviourEnd later skips both unregister steps
        // for this behaviour.
        if (this.City == null)
        {
            Debug.Log("City not found");
            return;
        }

        // And it's TimeLayer
        TimeLayer tLayer = this.City.GetLayer<TimeLayer>("Time");
        // Returning here leaves UnitsLayer and Unit unset, so the behaviour is neither time- nor
        // trait-registered, and the end hook skips trait unregistering because Unit stays null.
        if (tLayer == null)
        {
            Debug.Log("Time layer not found");
            return;
        }

        // Fast access to the UnitsLayer
        this.UnitsLayer = this.City.GetLayer<UnitsLayer>("Units");

        // Try to save a reference to the Unit
        // the behaviour is attached to, if it exists
        this.Unit = this.GetComponent<Unit>();

        // Register the behaviour in the TimeLayer
        tLayer.Register(this, isLoading);

        // If we're attached to a unit, 
        // and we represent a trait,
        // tell the unit layer to register us
        if (this.Unit != null && this.IsTrait)
        {
            // This only runs after the TimeLayer registration above, so a trait is never
            // registered without time registration.
            this.UnitsLayer.RegisterTrait(this);
        }
    }

    /// <summary>
    /// Called when the behaviour is removed
    /// </summary>
    /// <param name="isBulldozer">
    /// Whether the behaviour was removed by the bulldoze tool
    /// </param>
    protected virtual void OnBehaviourEnd(bool isBulldozer)
    {
        return;
    }

    /// <summary>
    /// Called whenever the behavior is instanced
    /// </summary>
    /// <param name="isLoading">
    /// If the game is being loaded or not
    /// </param>
    public virtual void OnBehaviourStart(bool isLoading)
    {
        return;
    }
    
}
