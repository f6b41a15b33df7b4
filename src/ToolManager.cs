/*
 * Drives the active tool every frame. It reads mouse input, raycasts to find the hovered terrain
 * tile, builds a tile region for the tool's shape and filters it with ValidateSelection. It then
 * gives the resulting tiles, their validity, the price and a tooltip to the game's Selection
 * object. On release, or while a painting tool's button is held, it applies the tool to
 * Selection.CurrentSelection and charges any nonzero price. The apply step runs before the
 * selection is rebuilt, so a click acts on the selection built in the previous frame. SetTool
 * switches tools and manages the placement ghost for AddUnitTool.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using System.Collections.Generic;
using System.Text;
using System.Linq;

public class ToolManager : MonoBehaviour
{
	Tool currentTool;
	TerrainLayer terrainLayer;
	GraphLayer roadsLayer;

	/// <summary>
	/// Tile last hit by the terrain raycast. It is kept between frames, so the apply step uses the
	/// previous frame's tile for OnClick and the money popup.
	/// </summary>
	TileIndex currentIndex;

	/// <summary>
	/// Drag state for Line and Rectangle shapes: start is fixed on the pressing click and end
	/// follows the hovered tile. The next apply ends the drag.
	/// </summary>
	bool isDragging;
	TileIndex start;
	TileIndex end;
	/// <summary>
	/// True while an AddUnitTool ghost is shown, so that Update moves the ghost to the hovered
	/// tile.
	/// </summary>
	bool hasGhost;
	Texture2D previewTexture;

	public int autoincrement;

	string save;

	/// <summary>
	/// Mouse position at the last click or apply. It is not last frame's position, so slow drags
	/// still add up past the threshold.
	/// </summary>
	Vector2 previousMouse;
	float moveThreshold = 5f;
	/// <summary>
	/// Gates repeated painting: it becomes true once the mouse is more than moveThreshold pixels
	/// from previousMouse, or when a new click happens.
	/// </summary>
	bool canPaintAgain;

	public void SetTool(Tool tool)
	{
		// Selecting the tool that is already active does nothing, so its ghost and state are kept.
		bool isToolChange = currentTool != tool;

		if(isToolChange && currentTool != null) {
			currentTool.OnToolDeselect();
			MonoSingleton<Game>.Instance.Selection.SetGhost(null);
			hasGhost = false;
		}

		currentTool = tool;

		if(isToolChange && currentTool != null) {
			currentTool.OnToolSelect();

			var unitTool = currentTool as AddUnitTool;
			if(unitTool != null) {
				// The ghost is built from the first unit's GameObject, which assumes the
				// AddUnitTool has at least one unit.
				MonoSingleton<Game>.Instance.Selection.SetGhost(unitTool.units[0].gameObject);
				MonoSingleton<Game>.Instance.Selection.SetGhostRotation(unitTool.Rotation);
				hasGhost = true;
			}
		}
	}

	void DoDestroyLayers(IEnumerable<TileIndex> tiles, string[] destroyLayers)
	{
		MonoSingleton<Game>.Instance.City.DestroyLayers(tiles, destroyLayers);
	}

	/// <summary>
	/// Builds the tooltip from a tool-name line followed by cost and error lines. If there are no
	/// cost or error lines it returns an empty string, so a free, valid selection (price 0, no
	/// flags) shows no tooltip.
	/// </summary>
	string GetLabel(int price, bool notEnoughMoney, bool occupied, bool invalidTerrain, string customMessage = null)
	{
		string line1 = "> " + MonoSingleton<StringTable>.Instance.Localize(currentTool.Name);

		StringBuilder sb = new StringBuilder();
		if(price != 0) {
			sb.AppendLine(string.Format(MonoSingleton<StringTable>.Instance.Localize("@tooltip_will_cost"), price));
		}

		if(notEnoughMoney) {
			sb.AppendLine("<color=#CC4545><i>" + MonoSingleton<StringTable>.Instance.Localize("@tooltip_not_enough_money") + "</i></color>");
		}

		// A terrain problem takes precedence over the occupied message, so only one of the two is
		// shown.
		if(invalidTerrain) {
			sb.AppendLine("<color=#CC4545><i>" + MonoSingleton<StringTable>.Instance.Localize("@tooltip_terrain_steep") + "</i></color>");
		} else if(occupied) {
			sb.AppendLine("<color=#CC4545><i>" + MonoSingleton<StringTable>.Instance.Localize("@tooltip_tile_occupied") + "</i></color>");
		}

		if(customMessage != null) {
			sb.AppendLine("<color=#CC4545><i>" + MonoSingleton<StringTable>.Instance.Localize(customMessage) + "</i></color>");
		}

		string line2 = sb.ToString();

		return string.IsNullOrEmpty(line2) ? string.Empty : line1 + "\n" + line2;
	}

	bool IsInRange(TileIndex index)
	{
		// The city is square, so both coordinates must lie in 0..Size-1.
		return index.X >= 0 && index.Y >= 0 && index.X < MonoSingleton<Game>.Instance.City.Size && index.Y < MonoSingleton<Game>.Instance.City.Size;
	}

	// ------------- Unity event funcs below

	void Start()
	{
		// Cached once here; ValidateSelection and the bus-stop check depend on these layers.
		terrainLayer = MonoSingleton<Game>.Instance.City.GetLayer<TerrainLayer>("Terrain");
		roadsLayer = MonoSingleton<Game>.Instance.City.GetLayer<GraphLayer>("Roads");
	}

	void Update()
	{

		// Check if mouse is over UI, might still pick up stuff?
		if(EventSystem.current.IsPointerOverGameObject()) {
			// Each early exit hides the selection, so no stale highlight stays visible while input
			// is ignored.
			MonoSingleton<Game>.Instance.Selection.gameObject.SetActive(false);
			return;
		}

		// Do we have a tool?
		if(currentTool == null) {
			MonoSingleton<Game>.Instance.Selection.gameObject.SetActive(false);
			return;
		}

		// Interaction is disabled
		if(MonoSingleton<Game>.Instance.IsInteractionDisabled) {
			MonoSingleton<Game>.Instance.Selection.gameObject.SetActive(false);
			return;
		}

		// Only handle inputs if we are allowed to
		if((currentTool.View & MonoSingleton<Game>.Instance.View) == CityView.None) {
			MonoSingleton<Game>.Instance.Selection.gameObject.SetActive(false);
			return;
		}

		// Only really useful for data or bulldoze tools
		if(Input.GetKeyDown(KeyCode.KeypadPlus)) {
			// The tool's Radius setter may clamp the value; DataTool keeps it within 1..32.
			currentTool.Radius++;
		}

		if(Input.GetKeyDown(KeyCode.KeypadMinus)) {
			currentTool.Radius--;
		}

		Vector3 mouse = Input.mousePosition;

		// These return -1 when no button is involved, which the checks below depend on.
		int click = InputHelper.GetMouseButtonDown();
		int mouseup = InputHelper.GetMouseButtonUp();
		int mousedown = InputHelper.GetMouseButton();

		// Use a threshold so accidental mouse moves don't stop painting
		canPaintAgain = Vector2.Distance(mouse, previousMouse) > moveThreshold;

		// Path tool is handled in it's own script
		if(currentTool.Shape == ToolShape.Path) {
			// Path tools return before clicks are recorded or anything is applied here.
			return;
		}

		if(click != -1) {
			previousMouse = mouse;
			// A new click resets the anchor and allows an immediate paint even without any mouse
			// movement.
			canPaintAgain = true;
		}

		// Rotating the ghost around the Y axis
		if((currentTool as AddUnitTool) != null && Input.GetMouseButtonDown(1)) {
			var add = currentTool as AddUnitTool;
			// Each press of button 1 turns the ghost one step. For an AddUnitTool, that press also
			// becomes LastClickButton.
			add.Rotation++;
			MonoSingleton<Game>.Instance.Selection.SetGhostRotation(add.Rotation);
		}

		// This matters for bulldoze
		if(click != -1) {
			currentTool.LastClickButton = click;
		}

		// Painting, also only clicking
		if((!currentTool.CanPaint && mouseup != -1) ||
		   (currentTool.CanPaint && canPaintAgain && mousedown != -1)) {

			// Reached when a non-painting tool sees a button released, or when a painting tool has
			// a button held and canPaintAgain is set. Every apply ends any drag.
			isDragging = false;

			// Applies only if last frame's selection was shown and marked good.
			if(MonoSingleton<Game>.Instance.Selection.gameObject.activeInHierarchy && MonoSingleton<Game>.Instance.Selection.IsGood) {
				// OnClick only fires on the frame the button went down, with the tile hovered in
				// the previous frame.
				if(click != -1)
					currentTool.OnClick(currentIndex);

				// The price is recomputed for the selection being applied rather than taken from
				// the tooltip.
				int price = currentTool.CalculatePrice(MonoSingleton<Game>.Instance.Selection.CurrentSelection);

				if(price == 0) {
					if(currentTool.CanApply(MonoSingleton<Game>.Instance.Selection.CurrentSelection)) {
						if(currentTool.ApplyAutoBulldoze) {
							// AutoBulldoze and the removal of the tool's DestroyLayers both run
							// before Apply, so Apply sees the tiles after both.
							MonoSingleton<Game>.Instance.City.AutoBulldoze(MonoSingleton<Game>.Instance.Selection.CurrentSelection);
							DoDestroyLayers(MonoSingleton<Game>.Instance.Selection.CurrentSelection, currentTool.DestroyLayers);
						}
						currentTool.Apply(MonoSingleton<Game>.Instance.Selection.CurrentSelection);
					}
				} else {
					// Check our money
					int money = MonoSingleton<Game>.Instance.City.Money;

					// We can afford it
					if(price <= money) {
						// If CanApply fails, no money is taken, because the deduction sits inside
						// this branch.
						if(currentTool.CanApply(MonoSingleton<Game>.Instance.Selection.CurrentSelection)) {

							if(currentTool.ApplyAutoBulldoze) {
								MonoSingleton<Game>.Instance.City.AutoBulldoze(MonoSingleton<Game>.Instance.Selection.CurrentSelection);
								DoDestroyLayers(MonoSingleton<Game>.Instance.Selection.CurrentSelection, currentTool.DestroyLayers);
							}

							currentTool.Apply(MonoSingleton<Game>.Instance.Selection.CurrentSelection);

							TileIndex tileIndex = currentIndex;

							// The popup appears at the tile hovered last frame, at height 0.
							MonoSingleton<MoneySpawner>.Instance.SpawnAt(-price, new Vector3(tileIndex.X, 0f, tileIndex.Y));
							// Money is deducted after Apply: a price of 120 with 500 money leaves
							// 380.
							MonoSingleton<Game>.Instance.City.Money = money - price;
						}
					} else {
						Debug.Log("Not enough money");
					}
				}
			}

			// Resetting the anchor means a painting tool must move past the threshold again before
			// it applies again.
			previousMouse = mouse;
			canPaintAgain = false;
			// Clear empties the selection that was just applied; a new one is built below in the
			// same frame.
			MonoSingleton<Game>.Instance.Selection.Clear();
		}

		// Handle selection UI
		MonoSingleton<Game>.Instance.Selection.gameObject.SetActive(false);
		MonoSingleton<Game>.Instance.Selection.SetPrice(null, 0f);

		RaycastHit hit;
		if(Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out hit, float.MaxValue)) {

			// Only react to hits on the terrain
			TerrainLayer layer = hit.transform.GetComponentInParent<TerrainLayer>();
			if(layer != null) {
				MonoSingleton<Game>.Instance.Selection.gameObject.SetActive(true);

				// Get the current tile
				currentIndex = layer.GetTileAt(hit.point);

				if(hasGhost) {
					// The ghost sits on the tile's corner height so it follows the terrain.
					MonoSingleton<Game>.Instance.Selection.SetGhostPosition(new Vector3(currentIndex.X, layer.GetCornerHeight(currentIndex), currentIndex.Y));
				}

				// Start line tool
				if(currentTool.Shape == ToolShape.Line || currentTool.Shape == ToolShape.Rectangle) {

					// A drag starts only on the frame of the press. Later frames only move end.
					if(click != -1 && !isDragging) {
						start = end = currentIndex;
						isDragging = true;
					}
				}

				if(isDragging) {
					end = currentIndex;
				}

				// Display
				bool notEnoughMoney = false;
				bool problemTileOccupied = false;
				bool problemInvalidTerrain = false;
				int price = 0;
				string customMessage = null;

				// Line tool
				if(isDragging) {
					if(currentTool.Shape == ToolShape.Line) {
						var region = TileRegion.SelectLine(start, end);

						bool isGood;
						var tiles = ValidateSelection(region, currentTool, out isGood, out problemTileOccupied, out problemInvalidTerrain);

						// Check if we have money
						price = currentTool.CalculatePrice(tiles);
						// Only a price above the money makes the selection bad. A zero or negative
						// price never does, so price 0 with money -10 stays good.
						if(price > MonoSingleton<Game>.Instance.City.Money && price > 0) {
							isGood = false;
							notEnoughMoney = true;
						}

						MonoSingleton<Game>.Instance.Selection.SetSelection(tiles, isGood, null);
						// The price label is anchored at the drag's end tile.
						MonoSingleton<Game>.Instance.Selection.SetPricePosition(new Vector3(end.X, layer.GetCornerHeight(end), end.Y));
					} else if(currentTool.Shape == ToolShape.Rectangle) {
						var region = TileRegion.SelectRectangle(start, end);

						bool isGood;
						var tiles = ValidateSelection(region, currentTool, out isGood, out problemTileOccupied, out problemInvalidTerrain);

						// Check if we have money
						price = currentTool.CalculatePrice(tiles);
						if(price > MonoSingleton<Game>.Instance.City.Money && price > 0) {
							isGood = false;
							notEnoughMoney = true;
						}

						MonoSingleton<Game>.Instance.Selection.SetSelection(tiles, isGood, null);
						MonoSingleton<Game>.Instance.Selection.SetPricePosition(new Vector3(end.X, layer.GetCornerHeight(end), end.Y));
					}
				} else if(currentTool.Shape == ToolShape.FixedRectangle) {
					// Anchored at the hovered tile and extended SizeX by SizeY toward higher X and
					// Y: hovering (10,4) with a 3x2 tool covers (10,4) to (12,5).
					var region = TileRegion.SelectRectangle(currentIndex, new TileIndex(currentIndex.X + currentTool.SizeX - 1, currentIndex.Y + currentTool.SizeY - 1));

					bool isGood;
					var tiles = ValidateSelection(region, currentTool, out isGood, out problemTileOccupied, out problemInvalidTerrain);

					// Check if we have money
					price = currentTool.CalculatePrice(tiles);
					if(price > MonoSingleton<Game>.Instance.City.Money && price > 0) {
						isGood = false;
						notEnoughMoney = true;
					}

					MonoSingleton<Game>.Instance.Selection.SetSelection(tiles, isGood, null);
					MonoSingleton<Game>.Instance.Selection.SetPricePosition(new Vector3(currentIndex.X, layer.GetCornerHeight(currentIndex), currentIndex.Y));
				} else if(currentTool.Shape == ToolShape.Brush) {
					// The brush size comes from Radius, which the keypad keys change.
					var region = TileRegion.SelectBrush(currentIndex, currentTool.Radius);

					bool isGood;
					var tiles = ValidateSelection(region, currentTool, out isGood, out problemTileOccupied, out problemInvalidTerrain);

					// Check if we have money
					price = currentTool.CalculatePrice(tiles);
					if(price > MonoSingleton<Game>.Instance.City.Money && price > 0) {
						isGood = false;
						notEnoughMoney = true;
					}

					MonoSingleton<Game>.Instance.Selection.SetSelection(tiles, isGood, null);
					MonoSingleton<Game>.Instance.Selection.SetPricePosition(new Vector3(currentIndex.X, layer.GetCornerHeight(currentIndex), currentIndex.Y));
				}else if(currentTool.Shape == ToolShape.FixedRectangleWithCircle) {
					// Same footprint as FixedRectangle. The circle below only goes through
					// TileRegion.Validate against the city and is passed to SetSelection
					// separately.
					var region = TileRegion.SelectRectangle(currentIndex, new TileIndex(currentIndex.X + currentTool.SizeX - 1, currentIndex.Y + currentTool.SizeY - 1));

					bool isGood;
					var tiles = ValidateSelection(region, currentTool, out isGood, out problemTileOccupied, out problemInvalidTerrain);

					MonoSingleton<Game>.Instance.Selection.SetGhostColor(currentTool.RadiusColor);

					var circleTiles = TileRegion.Validate(TileRegion.SelectCircle(currentIndex, currentTool.Radius), MonoSingleton<Game>.Instance.City);

					// Check if we have money
					price = currentTool.CalculatePrice(tiles);
					if(price > MonoSingleton<Game>.Instance.City.Money && price > 0) {
						isGood = false;
						notEnoughMoney = true;
					}

					// A bus stop must sit on a road tile whose autotile maps to a rotation. The
					// ghost is then turned to that rotation, which overrides any manual rotation.
					if(currentTool as AddBusStopTool != null) {
						// Checks the first tile of the raw region, not the validated tiles.
						var firstTile = region.FirstOrDefault();
						if(!roadsLayer.IsOccupied(firstTile)) {
							isGood = false;
							customMessage = "@tooltip_build_on_road";
						} else {
							int autoTile = roadsLayer.GetAutoTile(firstTile);
							int rotation = TransportSource.GetRotationForAutoTile(autoTile);
							// A rotation of -1 from GetRotationForAutoTile counts as not
							// placeable.
							if(rotation == -1) {
								isGood = false;
								customMessage = "@tooltip_build_on_road";
							} else {
								var addUnit = currentTool as AddUnitTool;
								addUnit.Rotation = rotation;
								MonoSingleton<Game>.Instance.Selection.SetGhostRotation(addUnit.Rotation);
							}
						}
					}

					MonoSingleton<Game>.Instance.Selection.SetSelection(tiles, isGood, circleTiles);
					MonoSingleton<Game>.Instance.Selection.SetPricePosition(new Vector3(currentIndex.X, layer.GetCornerHeight(currentIndex), currentIndex.Y));
				} else {
					// Normal tool
					var region = TileRegion.SelectTile(currentIndex);

					bool isGood;
					var tiles = ValidateSelection(region, currentTool, out isGood, out problemTileOccupied, out problemInvalidTerrain);

					// Check if we have money
					price = currentTool.CalculatePrice(tiles);
					if(price > MonoSingleton<Game>.Instance.City.Money && price > 0) {
						isGood = false;
						notEnoughMoney = true;
					}

					MonoSingleton<Game>.Instance.Selection.SetSelection(tiles, isGood, null);
					MonoSingleton<Game>.Instance.Selection.SetPricePosition(new Vector3(currentIndex.X, layer.GetCornerHeight(currentIndex), currentIndex.Y));
				}

				// An empty label from GetLabel leaves the tooltip blank.
				MonoSingleton<Game>.Instance.Selection.SetPrice(GetLabel(price, notEnoughMoney, problemTileOccupied, problemInvalidTerrain, customMessage), currentTool.Height);
			}
		}
	}

	/// <summary>
	/// Filters a region by the tool's range, slope and occupancy rules and reports why it failed.
	/// OnInvalid decides the result. Cancel rejects the whole region on the first out-of-range,
	/// bad-terrain or occupied tile. Prune returns only in-range tiles with valid terrain that are
	/// not occupied. None keeps every in-range tile, though the slope check can still set isGood to
	/// false.
	/// </summary>
	IEnumerable<TileIndex> ValidateSelection(IEnumerable<TileIndex> region, Tool tool, out bool isGood, out bool problemTileOccupied, out bool problemInvalidTerrain)
	{
		var slope = tool.Slope;
		var onInvalid = tool.OnInvalid;
		var ignoreLayers = tool.IgnoreLayers;
		var underwater = tool.CanBuildUnderwater;

		problemTileOccupied = false;
		problemInvalidTerrain = false;

		List<TileIndex> tiles = region.ToList();
		HashSet<TileIndex> selectedTiles = new HashSet<TileIndex>();

		// Check if we can fit the tool
		if(onInvalid == ToolOnInvalid.Cancel) {

			// Stop if any of the tiles are out of range
			if(tiles.Any(index => !IsInRange(index))) {
				isGood = false;
				// Out-of-range tiles are reported as occupied, so the tooltip shows the occupied
				// message.
				problemTileOccupied = true;
				return Enumerable.Empty<TileIndex>();
			}
		} else {
			// Tools that do not cancel silently drop tiles outside the city.
			tiles.RemoveAll(index => !IsInRange(index));
		}

		isGood = true;
		HashSet<TileIndex> invalidTerrianTiles = new HashSet<TileIndex>();
		// Slope values other than Slight and Flat, such as Any, skip the terrain checks.
		switch(slope) {
		case ToolSlope.Slight:
			foreach(TileIndex index in tiles) {
				// not flat and not slightly sloped
				// or (underwater not supported and is water)
				if(!terrainLayer.IsFlatOrSlope(index, 2) || (!underwater && terrainLayer.IsWater(index))) {
					// Slight accepts flat tiles or slopes up to 2 as judged by IsFlatOrSlope.
					invalidTerrianTiles.Add(index);

					isGood = false;
					problemInvalidTerrain = true;
				}
			}
			break;
		case ToolSlope.Flat:
			// Flat is checked for the whole set at once; under Prune, tiles that are sloped or
			// water themselves are dropped below.
			isGood &= terrainLayer.IsFlat(tiles);
			foreach(TileIndex index in tiles) {
				if(!terrainLayer.IsFlat(index) || (!underwater && terrainLayer.IsWater(index))) {
					invalidTerrianTiles.Add(index);
				}
			}

			if(!isGood) {
				problemInvalidTerrain = true;
			}

			if(!underwater) {
				foreach(TileIndex index in tiles) {
					// Once a water tile clears isGood, it stays false for the remaining tiles.
					isGood &= !terrainLayer.IsWater(index);
					if(!isGood) {
						problemInvalidTerrain = true;
					}
				}
			}
			break;
		}

		// stop on any invalid tile
		if(onInvalid == ToolOnInvalid.Cancel && !isGood) {
			problemInvalidTerrain = true;
			// The full list is returned with isGood false, so the caller still receives the
			// rejected region.
			return tiles;
		}

		foreach(TileIndex tile in tiles) {
			// Occupancy is tested against every layer except the tool's ignore list.
			bool occupied = MonoSingleton<Game>.Instance.City.IsOccupied(tile, ignoreLayers);

			switch(onInvalid) {
			case ToolOnInvalid.None:
				break;
			case ToolOnInvalid.Prune:
				if(!occupied && !invalidTerrianTiles.Contains(tile)) {
					selectedTiles.Add(tile);
				}
				break;
			case ToolOnInvalid.Cancel:
				// stop on any occupied tiles
				if(occupied) {
					isGood = false;
					problemTileOccupied = true;
					// The region is returned rather than an empty list, together with the occupied
					// flag.
					return tiles;
				}
				break;
			}
		}

		if(onInvalid == ToolOnInvalid.Prune) {
			// Good only if at least one tile survives. Earlier terrain flags are then cleared,
			// because the bad tiles were removed.
			isGood = selectedTiles.Count > 0;
			if(isGood) {
				problemInvalidTerrain = false;
			} else {
				// An empty result sets occupied, but a terrain flag set earlier stays, and
				// GetLabel shows the terrain message first.
				problemTileOccupied = true;
			}
			return selectedTiles;
		}

		// None returns every in-range tile. Cancel only gets here when every tile has passed.
		return tiles;
	}
}
