/// <summary>
/// Categories of placeable items, with codes starting at one rather than zero.
/// </summary>
public enum BuildingCategory {
  Toy = 1,
  Furniture = 2,
  Interior = 3,
}
