/// <summary>
/// Sits on the friend-ranking grid and makes its height fit the grid's active children, as
/// GetPrefabActive does for the nickname grid.
/// </summary>
public class CountChildActive : GetPrefabActive {
}
