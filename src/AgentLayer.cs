using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The cars: each drives along the roads from one random road tile to another, then picks the
/// next. There are no cars while the "Roads" layer has no tile.
/// </summary>
public class AgentLayer : CityLayer
{
    /// <summary>
    /// Tiles a second.
    /// </summary>
    public float speed = 2f;

    private readonly List<Car> cars = new List<Car>();
    private GraphLayer roads;
    private TerrainLayer terrain;

    public override void InitializeLayer(City city, Dictionary<string, object> data)
    {
        base.InitializeLayer(city, data);
        this.roads = city.GetLayer<GraphLayer>("Roads");
        this.terrain = city.GetLayer<TerrainLayer>("Terrain");
    }

    /// <summary>
    /// Adds or removes cars until there are count of them, or none when there are no roads.
    /// </summary>
    public void Resize(int count)
    {
        if (this.roads == null || this.roads.GetRandomNode() == null)
        {
            count = 0;
        }

        while (this.cars.Count > count)
        {
            this.RemoveCar(this.cars[this.cars.Count - 1]);
        }

        while (this.cars.Count < count)
        {
            var start = this.roads.GetRandomNode();
            var car = new Car();
            car.Body = new GameObject("Car");
            car.Body.transform.parent = this.transform;
            car.Path = new List<TileIndex> { start.Tile };
            this.cars.Add(car);
            this.Place(car, start.Tile, start.Tile, 0f);
        }
    }

    private Vector3 GetPoint(TileIndex tile)
    {
        var height = this.terrain != null ? this.terrain.GetMinHeight(tile) : 0f;
        return new Vector3(tile.X + 0.5f, height, tile.Y + 0.5f);
    }

    private void Place(Car car, TileIndex from, TileIndex to, float progress)
    {
        var start = this.GetPoint(from);
        var end = this.GetPoint(to);
        car.Body.transform.position = start + (end - start) * progress;
    }

    private void RemoveCar(Car car)
    {
        this.cars.Remove(car);
        Destroy(car.Body);
    }

    /// <summary>
    /// A car whose next tile has lost its road looks for a new path from a random road tile.
    /// </summary>
    private void Update()
    {
        if (this.cars.Count == 0)
        {
            return;
        }

        if (this.roads.GetRandomNode() == null)
        {
            this.Resize(0);
            return;
        }

        foreach (var car in this.cars)
        {
            car.Progress += this.speed * Time.deltaTime;
            while (car.Progress >= 1f)
            {
                car.Progress -= 1f;
                car.Step++;
                if (car.Step >= car.Path.Count - 1)
                {
                    this.NewPath(car, car.Path[car.Path.Count - 1]);
                }
            }

            var from = car.Path[car.Step];
            var to = car.Path[Mathf.Min(car.Step + 1, car.Path.Count - 1)];
            if (!this.roads.HasNode(from.X, from.Y) || !this.roads.HasNode(to.X, to.Y))
            {
                this.NewPath(car, this.roads.GetRandomNode().Tile);
                from = to = car.Path[0];
            }
            this.Place(car, from, to, car.Progress);
        }
    }

    private void NewPath(Car car, TileIndex from)
    {
        var destination = this.roads.GetRandomNode();
        var path = this.roads.GetPath(from, destination.Tile);
        car.Path = path.Count > 0 ? path : new List<TileIndex> { destination.Tile };
        car.Step = 0;
    }

    private class Car
    {
        public GameObject Body;
        public List<TileIndex> Path;
        public float Progress;
        public int Step;
    }
}
