/*
 * A placed object on the city's tile grid. It keeps a grid origin (UnitX, UnitY), a rotation in
 * quarter turns that swaps width and depth, and a resource pool. Its visual flags (hidden,
 * highlighted, disabled, selected) all go through UpdateMaterialAndAnimation, which picks one
 * material for each renderer and turns animation on or off. InitializeUnit must run after
 * placement. Only in a simulated, non-editor game does it create the problem indicator and start
 * the GameBehaviour components. Destroy ends those behaviours before removing the object, and the
 * problem methods do nothing when no indicator exists.
 */
using System.Collections.Generic;
using JetBrains.Annotations;
using UnityEngine;

[SelectionBase]
public class Unit : MonoBehaviour
{
    [SerializeField]
    public bool AutoBulldozable = false;

    [HideInInspector]
    public string PrefabName;

    public int Price = 0;

    [SerializeField]
    private int Depth = 1;

    [SerializeField]
    private float Height = 1f;

    [SerializeField]
    public Sprite Thumbnail;

    [SerializeField]
    private int Width = 1;

    /// <summary>
    /// When false, InitializeUnitProblems creates no indicator, so every problem call on this unit
    /// does nothing.
    /// </summary>
    [SerializeField]
    private bool canHaveProblems = true;

    public string UnitName;

    [HideInInspector]
    public int UnitRotation;

    [HideInInspector]
    public int UnitX;

    [HideInInspector]
    public int UnitY;

    private bool disabled;

    private bool hidden;
    private bool highlighted;
    private bool isDestroyed;
    /// <summary>
    /// One entry for each active MeshRenderer found under this object in Awake; renderers added
    /// later are not updated.
    /// </summary>
    private List<MaterialUpdater> materialUpdaters = new List<MaterialUpdater>();
    /// <summary>
    /// Shift added to the base position so that the rotated model still covers tiles from (UnitX,
    /// UnitY) upward; set by SetRotation.
    /// </summary>
    private Vector3 objectOffset;
    /// <summary>
    /// Base position without the rotation offset, kept so that SetRotation can reapply the position
    /// with a new offset.
    /// </summary>
    private Vector3 objectPosition;
    private bool selected;
    private UnitAnimation unitAnimation;

    private UnitProblem unitProblem;

    [SerializeField]
    private CityResourcePool resources = new CityResourcePool();

    public IEnumerable<TileIndex> AroundFootprint
    {
        get {
            return TileRegion.SelectAroundRectangle(new TileIndex(UnitX, UnitY),
                new TileIndex(UnitX + SizeX - 1, UnitY + SizeY - 1), true);
        }
    }

    public int BonusCount
    {
        get { return unitProblem != null ? unitProblem.BonusCount : 0; }
    }

    public Vector3 Center
    {
        // Adds half the footprint to the transform position; a 2 by 3 unit at rotation 0 placed at
        // (10, 0, 4) gives (11, 0, 5.5).
        get { return new Vector3(transform.position.x + SizeX / 2f, transform.position.y, transform.position.z + SizeY / 2f); }
    }

    public City City { get; private set; }

    public bool Disabled
    {
        get { return disabled; }
        set {
            disabled = value;
            UpdateMaterialAndAnimation();
        }
    }

    public IEnumerable<TileIndex> Footprint
    {
        get {
            // Inclusive rectangle; a 2 by 3 unit at (5, 7) covers x from 5 to 6 and y from 7 to 9.
            return TileRegion.SelectRectangleNoLimit(new TileIndex(UnitX, UnitY),
                new TileIndex(UnitX + SizeX - 1, UnitY + SizeY - 1));
        }
    }

    public bool HasCriticalProblems
    {
        // False when the unit has no problem indicator.
        get { return Problems != null && Problems.CriticalCount != 0; }
    }

    public bool Hidden
    {
        get { return hidden; }
        set {
            hidden = value;
            UpdateMaterialAndAnimation();
        }
    }

    public bool Highlighted
    {
        get { return highlighted; }
        set {
            highlighted = value;
            UpdateMaterialAndAnimation();
        }
    }

    public bool NoCriticalProblems
    {
        get { return !HasCriticalProblems; }
    }

    public UnitProblem Problems
    {
        get { return unitProblem; }
    }

    public CityResourcePool Resources
    {
        get { return resources; }
    }

    public bool Selected
    {
        get { return selected; }
        set {
            selected = value;
            UpdateMaterialAndAnimation();
        }
    }

    public int SizeX
    {
        get {
            // Odd rotations swap the sides; Width 3 and Depth 1 at rotation 1 give SizeX 1 and
            // SizeY 3.
            return UnitRotation % 2 != 0 ? Depth : Width;
        }
    }

    public int SizeY
    {
        get {
            return UnitRotation % 2 != 0 ? Width : Depth;
        }
    }

    public TileIndex Tile
    {
        get { return new TileIndex(UnitX, UnitY); }
    }

    public float UnitHeight
    {
        get { return Height; }
    }

    public void AddProblem(string name)
    {
        if (Problems == null) {
            return;
        }

        Problems.Add(name);
    }

    public void ChangeAnimation(float value)
    {
        if (unitAnimation != null) {
            unitAnimation.ChangeAnimation(value);
        }
    }

    public void Destroy(bool isBulldozer)
    {
        // In the editor, behaviours never started, so they are not given an end callback either.
        if (MonoSingleton<Game>.Instance.Setup.SetupType != GameSetupType.Editor) {
            var behaviours = GetComponents<GameBehaviour>();
            foreach (var b in behaviours) {
                b.RunOnBehaviourEnd(isBulldozer);
            }
        }

        UnityEngine.Object.Destroy(gameObject);
    }

    public bool HasProblem(string id)
    {
        if (Problems == null) {
            return false;
        }

        return Problems.HasProblem(id);
    }

    public bool HasProblems(string[] ids)
    {
        foreach (var id in ids) {
            if (HasProblem(id)) {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Resources are loaded even in the editor or when the city does not simulate, so saved
    /// resource data is kept; problems and behaviours start only in a simulated game outside the
    /// editor.
    /// </summary>
    public void InitializeUnit(City city, bool isLoad = false, Dictionary<string, object> resourcesData = null)
    {
        City = city;

        if (resourcesData != null) {
            Resources.Load(resourcesData);
        }

        if (!City.RunSimulation) {
            return;
        }

        if (MonoSingleton<Game>.Instance.Setup.SetupType == GameSetupType.Editor) {
            return;
        }

        // The indicator exists before any behaviour starts, so behaviours started below can
        // already use the problem methods.
        InitializeUnitProblems();

        var behaviours = GetComponents<GameBehaviour>();
        foreach (var b in behaviours) {
            b.RunOnBehaviourStart(isLoad);
        }
    }

    public void RegisterProblem(string name, bool isCritical)
    {
        if (Problems == null) {
            return;
        }

        Problems.Register(name, isCritical);
    }

    public void RemoveProblem(string name)
    {
        if (Problems == null) {
            return;
        }

        Problems.Remove(name);
    }

    public void SetForcedProblem(string id)
    {
        if (Problems == null) {
            return;
        }

        Problems.SetForcedProblem(id);
    }

    public void SetPosition(Vector3 position)
    {
        objectPosition = position;
        transform.position = position + objectOffset;
    }

    public void SetRotation(int rotation)
    {
        // Set before the switch, because SizeX and SizeY below read it.
        UnitRotation = rotation;
        // Rotating about the model's corner pivot swings it out of its tiles; each offset moves it
        // back. Example: rotation 2 with SizeX 2 and SizeY 3 gives offset (2, 0, 3). Values other
        // than 0 to 3 keep the previous angles and offset.
        switch (rotation) {
            case 0:
                transform.localEulerAngles = new Vector3(0, 0, 0);
                objectOffset = Vector3.zero;
                break;
            case 1:
                transform.localEulerAngles = new Vector3(0, 90, 0);
                objectOffset = new Vector3(0, 0, SizeY);
                break;
            case 2:
                transform.localEulerAngles = new Vector3(0, 180, 0);
                objectOffset = new Vector3(SizeX, 0, SizeY);
                break;
            case 3:
                transform.localEulerAngles = new Vector3(0, 270, 0);
                objectOffset = new Vector3(SizeX, 0, 0);
                break;
        }

        // Reapplies the stored base position, so the new offset replaces the old one instead of
        // adding to it.
        SetPosition(objectPosition);
    }

    public void UnitProblemTick()
    {
        if (Problems == null) {
            return;
        }

        Problems.Tick();
    }

    [UsedImplicitly]
    private void Awake()
    {
        // Runs before InitializeUnit can load saved data into the pool.
        resources.Initialize();

        foreach (var meshRenderer in GetComponentsInChildren<MeshRenderer>()) {
            materialUpdaters.Add(new MaterialUpdater(meshRenderer));
        }

        unitAnimation = GetComponent<UnitAnimation>();
    }

    private void InitializeUnitProblems()
    {
        if (!canHaveProblems) {
            return;
        }

        unitProblem =
            Instantiate(MonoSingleton<GamePrefabs>.Instance.UnitProblem);
        Problems.transform.parent = transform;
        // Placed above the middle of the unrotated Width by Depth rectangle, a quarter unit above
        // the unit's height.
        Problems.transform.localPosition = new Vector3(Width / 2f, UnitHeight + 0.25f, Depth / 2f);
        Problems.Initialize(this);
    }

    [UsedImplicitly]
    private void OnDestroy()
    {
        // Later flag changes then skip the materials and animation of a destroyed object.
        isDestroyed = true;
    }

    private void UpdateMaterialAndAnimation()
    {
        if (isDestroyed) {
            return;
        }

        foreach (var updater in materialUpdaters) {
            updater.UpdateMaterial(hidden, highlighted, disabled, selected);
        }

        if (unitAnimation != null) {
            // Either disabled or hidden stops animation, whatever the highlight or selection
            // state.
            if (disabled || hidden) {
                unitAnimation.DisableAnimations();
            } else {
                unitAnimation.EnableAnimations();
            }
        }
    }

    /// <summary>
    /// Keeps one renderer's original shared material together with its four variants, which come
    /// from MaterialManager at construction. It switches between them by assigning the shared
    /// material.
    /// </summary>
    private class MaterialUpdater
    {
        private Material disabledMaterial;
        private Material hiddenMaterial;
        private Material highlightedMaterial;
        private Material regularMaterial;
        private MeshRenderer renderer;

        private Material selectedMaterial;

        public MaterialUpdater(MeshRenderer renderer)
        {
            this.renderer = renderer;
            regularMaterial = this.renderer.sharedMaterial;
            disabledMaterial = MonoSingleton<MaterialManager>.Instance.GetDisabledMaterial(regularMaterial);
            selectedMaterial = MonoSingleton<MaterialManager>.Instance.GetSelectedMaterial(regularMaterial);
            highlightedMaterial =
                MonoSingleton<MaterialManager>.Instance.GetHighlightedMaterial(regularMaterial);
            hiddenMaterial = MonoSingleton<MaterialManager>.Instance.GetHiddenMaterial(regularMaterial);
        }

        public void UpdateMaterial(bool hidden, bool highlighted, bool disabled, bool selected)
        {
            // Priority is selected, then highlighted, then hidden; disabled only shows when none
            // of these is set.
            if (selected) {
                renderer.sharedMaterial = selectedMaterial;
            } else if (highlighted) {
                renderer.sharedMaterial = highlightedMaterial;
            } else if (hidden) {
                renderer.sharedMaterial = hiddenMaterial;
            } else {
                renderer.sharedMaterial = disabled ? disabledMaterial : regularMaterial;
            }
        }
    }
}
